/*
 * Lets the user pick an application and turns that choice into a configuration file path. The
 * view's ApplicationSelected event carries an XML element whose FileName attribute is appended to
 * the Data\ApplicationConfigurations folder under the application base directory. What happens
 * next depends on the shared flag MelvadexConstants.IsBaseViewLoaded. If it is set, the path is
 * published as an OpenConfiguration event. If not, the file is loaded directly and its path is
 * stored in MelvadexConstants.ApplicationConfigurationPath. LoadApplications fills the view's list
 * from CommonService and then shows the view.
 */
namespace VersaCountXPProgramming.Views
{
    using System;
    using System.Reflection;
    using System.Xml.Linq;
    using Infrastructure.Constants;
    using Infrastructure.Services;
    using Microsoft.Practices.Composite.Events;
    using VersaCountXPProgramming.Services;
    using MelvadexException = Infrastructure.Services.MelvadexException;

    /// <summary>
    /// Provides a presentation for General Application View.
    /// </summary>
   public class GeneralApplicationsPresenter
    {
        #region Constructor

        /// <summary>
        ///  Initializes a new instance of the GeneralApplicationsPresenter class
        /// </summary>
        /// <param name="view">View reference</param>
        /// <param name="commonService">CommonService Reference</param>
        /// <param name="eventAggregator">Event Aggregator reference</param>
        public GeneralApplicationsPresenter(IGeneralApplications view, ICommonService commonService, IEventAggregator eventAggregator)
        {
            this.View = view;
            this.CommonService = commonService;
            this.EventAggregator = eventAggregator;
            // The lambda stays attached to the view for as long as the view lives; nothing in this
            // class detaches it.
            this.View.ApplicationSelected += (sender, e) => this.View_ApplicationSelected(sender, e);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the View
        /// </summary>
        public IGeneralApplications View { get; set; }

        /// <summary>
        /// Gets or sets the Common Service
        /// </summary>
        public ICommonService CommonService { get; set; }

        /// <summary>
        /// Gets or sets the Event Aggregator
        /// </summary>
        public IEventAggregator EventAggregator { get; set; }

        #endregion

        #region Public Method

        /// <summary>
        /// On Application Selected
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Argument</param>
        private void View_ApplicationSelected(object sender, DataEventArgs<XElement> e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
           
            try
            {
                // The path is built by plain concatenation: a FileName of "A.xml" gives
                // BaseDirectory + Data\ApplicationConfigurations\A.xml. A missing FileName
                // attribute makes Attribute return null, and the resulting NullReferenceException
                // is only logged by the generic catch.
                string configurationFile = AppDomain.CurrentDomain.BaseDirectory + @"Data\ApplicationConfigurations\" + e.Value.Attribute("FileName").Value;
                // When the base view is already up, the file is only announced here and is not
                // read by this presenter.
                if (MelvadexConstants.IsBaseViewLoaded)
                {
                    this.EventAggregator.GetEvent<EventNames.OpenConfiguration>().Publish(configurationFile);
                }
                else
                {
                    // The path is stored only after this load returns, so if loading throws,
                    // ApplicationConfigurationPath keeps its previous value.
                    XElement userConfiguration = XmlHandler.LoadXmlConfiguration(configurationFile);
                    MelvadexConstants.ApplicationConfigurationPath = configurationFile;
                    // RemoveAll empties the loaded element's attributes and children; from this
                    // load, only the stored path is kept.
                    userConfiguration.RemoveAll();
                }
             
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEx)
            {
                // MelvadexException is logged and rethrown to the view's event raiser, while any
                // other exception is only logged; in both cases EndMethod is not logged.
                Logging.LogMessages(this, tEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This method loads the Applications from the configuration file
        /// </summary>
        public void LoadApplications()
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                XElement applicationList = this.CommonService.LoadGeneralApplications();
                // The list is filled before ShowView, so the view appears already populated; if
                // either step throws, the error is only logged and the view may stay hidden.
                this.View.LoadApplicationList(applicationList);
                this.View.ShowView();
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEx)
            {
                Logging.LogMessages(this, tEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        } 
        #endregion
    }
}

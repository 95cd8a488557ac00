using System;
using System.Xml.Linq;
using System.Reflection;
using Infrastructure.Constants;
using Infrastructure.Services;
using CybeLio.Services;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Wpf.Events;
using Infrastructure.Constants.EventNames;

namespace CybeLio.Views
{
    /// <summary>
    /// This is tha class to load and handle controls of General applications view and functionality
    /// </summary>
    public class GeneralApplicationsPresenter
    {
        #region Properties

        /// <summary>
        /// The view for General applications
        /// </summary>
        public IGeneralApplications View
        {
            get { return this._view; }
            set { this._view = value; }
        }
        private IGeneralApplications _view;

        /// <summary>
        /// The common service of the Melvadex772 project
        /// </summary>
        public ICommonService CommonService
        {
            get { return this._commonService; }
            set { this._commonService = value; }
        }
        private ICommonService _commonService;

        /// <summary>
        /// Event aggregator for publishing and subscribing events between the view and presenters
        /// </summary>
        public IEventAggregator EventAggregator
        {
            get { return this._eventAggregator; }
            set { this._eventAggregator = value; }
        }
        private IEventAggregator _eventAggregator;

        #endregion

        #region Initialize

        public GeneralApplicationsPresenter(IGeneralApplications view, ICommonService commonService, IEventAggregator eventAggregator)
        {
            View = view;
            CommonService = commonService;
            EventAggregator = eventAggregator;
            View.ApplicationSelected += (sender, e) => { View_ApplicationSelected(sender, e); };
        }

        #endregion

        #region Events

        /// <summary>
        /// Resolves the chosen row's FileName attribute to a file under the application's
        /// Data\ApplicationConfigurations folder. A row without FileName throws a
        /// NullReferenceException, which is logged and swallowed. A MelvadexException is rethrown.
        /// </summary>
        private void View_ApplicationSelected(object sender, DataEventArgs<XElement> e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // BaseDirectory ends with a separator, so a base of C:\App\ and a FileName of
                // Mix.xml give C:\App\Data\ApplicationConfigurations\Mix.xml.
                string file = AppDomain.CurrentDomain.BaseDirectory + "Data\\ApplicationConfigurations\\" + e.Value.Attribute("FileName").Value;
                // When the base view is loaded, opening the file is left to the OpenConfiguration
                // subscribers. Otherwise only the path is stored.
                if (MelvadexConstants.IsBaseViewLoaded)
                    EventAggregator.GetEvent<OpenConfiguration>().Publish(file);
                else
                {
                    // The file is loaded before the path is stored, so a file that fails to load
                    // leaves ApplicationConfigurationPath unchanged. The loaded content is then
                    // cleared and only the path is kept.
                    XElement xml = XmlHandler.LoadXmlConfiguration(file);
                    MelvadexConstants.ApplicationConfigurationPath = file;
                    xml.RemoveAll();
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Infrastructure.Services.MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (System.Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// This method is used to load general applications
        /// </summary>
        public void LoadApplications()
        {
            // ShowView blocks until the dialog closes. If loading the list throws, the error is
            // logged and the dialog is not shown.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                XElement applications = CommonService.LoadGeneralApplications();
                View.LoadApplicationList(applications);
                View.ShowView();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Infrastructure.Services.MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (System.Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        #endregion
    }
}

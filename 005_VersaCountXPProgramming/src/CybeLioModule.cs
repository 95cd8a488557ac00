using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using Infrastructure.Constants;
using Infrastructure.Services;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using VersaCountXPProgramming.Controller;
using VersaCountXPProgramming.Services;
using VersaCountXPProgramming.Views;

namespace VersaCountXPProgramming
{
    /// <summary>
    /// This class will be used to initialize View components to main window
    /// </summary>
    [Module(ModuleName = "VersaCountXPProgramming")]
    public class CybeLioModule : IModule
    {
        /// <summary>
        /// gets the region manager object 
        /// </summary>
        private readonly IRegionManager regionManager;

        /// <summary>
        /// gets the instance of unity container.
        /// </summary>
        private readonly IUnityContainer container;

        /// <summary>
        /// gets the instance of Event Aggregator.
        /// </summary>   
        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// initializes a new instance of constructor
        /// </summary>
        /// <param name="unityContainer">unit container</param>
        /// <param name="regionManager">region manager</param>
        /// <param name="eventAggregator">event aggregator </param>        
        public CybeLioModule(IUnityContainer unityContainer, IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            this.container = unityContainer;
            this.regionManager = regionManager;
            this.eventAggregator = eventAggregator;
        }

        #region IModule Members

        /// <summary>
        /// register all the views and services
        /// </summary>
        private void RegisterViewsAndServices()
        {
            // No lifetime manager is given, so Unity creates a new instance on every Resolve.
            this.container.RegisterType<ICommonService, CommonService>();
            this.container.RegisterType<IFunctionService, FunctionService>();            
            this.container.RegisterType<IConfigurationService, ConfigurationService>();

            this.container.RegisterType<IProgrammingController, ProgrammingController>();

            this.container.RegisterType<IAbout, About>();
            this.container.RegisterType<IBaseView, BaseView>();          
            this.container.RegisterType<IGeneralApplications, GeneralApplications>();
            this.container.RegisterType<IOptions, Options>();
            this.container.RegisterType<IProgramming, ProgrammingView>();
            this.container.RegisterType<IQuickStartView, QuickStartView>();
            this.container.RegisterType<ISummaryReport, SummaryReport>();
            this.container.RegisterType<ITransfer, Transfer>();
            this.container.RegisterType<ITransferLog, TransferLog>();
        }

        /// <summary>
        /// This method will be used to initialize the components
        /// </summary>
        public void Initialize()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            try
            {
                //Register views, services and controller into the Unity container
                this.RegisterViewsAndServices();

                //Show start up dialog
                if (Convert.ToBoolean(ApplicationSettings.ShowQuickStart, CultureInfo.InvariantCulture) && string.IsNullOrEmpty(MelvadexConstants.CurrentConfigurationPath))
                {
                    var controller = this.container.Resolve<IProgrammingController>();
                    controller.ShowQuickStart();
                }

                //Update flag for 'Show Validation Message' in Options window
                ApplicationSettings.ShowValidationMessage = Convert.ToString(true);

                //Setting the flag Is Show Message Validation
                MelvadexConstants.IsShowMessageValidation = Convert.ToBoolean(ApplicationSettings.ShowValidationMessage, CultureInfo.InvariantCulture);                

                // BasePresenter is resolved as a concrete type. IsBaseViewLoaded is set only after
                // its view is in MainRegion and active.
                var presenter = this.container.Resolve<BasePresenter>();
                this.regionManager.Regions["MainRegion"].Add(presenter.View);
                this.regionManager.Regions["MainRegion"].Activate(presenter.View);
                MelvadexConstants.IsBaseViewLoaded = true;

                //Code to open the existing valid configuration from where prog has been closed last time
                string fileName = null;
                // The last saved configuration wins over ApplicationConfigurationPath. Each path
                // is cleared once taken, so it is used for only one open request.
                if (!string.IsNullOrEmpty(MelvadexConstants.CurrentConfigurationPath))
                {
                    fileName = MelvadexConstants.CurrentConfigurationPath;
                    MelvadexConstants.CurrentConfigurationPath = string.Empty;
                }
                else if (!string.IsNullOrEmpty(MelvadexConstants.ApplicationConfigurationPath))
                {
                    fileName = MelvadexConstants.ApplicationConfigurationPath;
                    MelvadexConstants.ApplicationConfigurationPath = string.Empty;
                }

                if (!string.IsNullOrEmpty(fileName))
                {
                    // This is published after the base view is loaded, so handlers run with it in
                    // place.
                    this.eventAggregator.GetEvent<EventNames.OpenConfiguration>().Publish(fileName);
                }

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                // Only a MelvadexException is shown to the user; any other exception is logged alone.
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                MessageBox.Show(melvadexException.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }
        #endregion
    }
}

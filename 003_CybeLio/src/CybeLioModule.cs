/*
 * Registers services, the controller, the views and a singleton BasePresenter in the Unity
 * container during module initialization. It then may show the quick start, places the base view
 * in MainRegion and publishes an OpenConfiguration event for a pending configuration path.
 * Registration runs first because every later Resolve depends on it. Shared state lives in the
 * static MelvadexConstants and ApplicationSettings, and the configuration path that is used is
 * cleared so it is opened only once. A MelvadexException is logged and shown in a message box, and
 * any other exception is only logged.
 */
#region References
using System;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using Infrastructure.Services;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Unity;
using CybeLio.Controller;
using CybeLio.Services;
using CybeLio.Views;
using Microsoft.Practices.Composite.Events;
using System.Globalization;
using Infrastructure;
using Infrastructure.Constants;
#endregion

namespace CybeLio
{
    [Module(ModuleName = "CybeLio")]
    public class CybeLioModule : IModule
    {
        #region Class Variables
        private readonly IRegionManager regionManager;
        private readonly IUnityContainer container;
        private readonly IEventAggregator eventAggregator;
        #endregion
        #region Constructor
        /// <summary>
        /// Constructor for the class
        /// </summary>
        /// <param name="unityContainer"></param>
        /// <param name="regionManager"></param>
        /// <param name="eventAggregator"></param>
        public CybeLioModule(IUnityContainer unityContainer, IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            container = unityContainer;
            this.regionManager = regionManager;
            this.eventAggregator = eventAggregator;
        }
        #endregion


        #region Methods
        /// <summary>
        /// Used to register the views and services 
        /// </summary>
        private void RegisterViewsAndServices()
        {
            // Services & controllers
            container.RegisterType<ICommonService, CommonService>();
            // RegisterType with no lifetime manager makes each Resolve create a new instance of
            // the mapped type.
            container.RegisterType<IFunctionService, FunctionService>();
            container.RegisterType<IConfigurationService, ConfigurationService>();
            container.RegisterType<IProgrammingController, ProgrammingController>();
            // One base presenter, and so one base view, for the module's life: the controller
            // resolves it again to enable the menus of the view shown in MainRegion.
            container.RegisterSingleton<BasePresenter>();

            // Views
            container.RegisterType<IAbout, About>();

            // Each view interface maps to its concrete window or control, and a new one is created
            // on every Resolve.
            container.RegisterType<IBaseView, BaseView>();

            container.RegisterType<IGeneralApplications, GeneralApplications>();

            container.RegisterType<IOptions, Options>();

            container.RegisterType<IProgramming, ProgrammingView>();

            container.RegisterType<IQuickStartView, QuickStartView>();

            container.RegisterType<ISummaryReport, SummaryReport>();

            container.RegisterType<ITransfer, Transfer>();

            container.RegisterType<ITransferLog, TransferLog>();
        }

        /// <summary>
        /// Defines the ones to run when initializing melvadex module
        /// </summary>
        public void Initialize()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                RegisterViewsAndServices();
                // The quick start is shown only when the setting parses as true and no
                // configuration path is pending. For example, "True" with an empty
                // CurrentConfigurationPath shows it, and any stored path skips it. A null setting
                // counts as false. Text other than true or false makes Convert.ToBoolean throw a
                // FormatException, which the general catch logs, so the base view is never added.
                if (Convert.ToBoolean(ApplicationSettings.ShowQuickStart, System.Globalization.CultureInfo.InvariantCulture) && string.IsNullOrEmpty(MelvadexConstants.CurrentConfigurationPath))
                {
                    var controller = container.Resolve<IProgrammingController>();
                    controller.ShowQuickStart();
                }
                // Validation messages are turned on at every start: the setting is written as
                // "True" and read back, so IsShowMessageValidation becomes true.
                ApplicationSettings.ShowValidationMessage = Convert.ToString(true);
                MelvadexConstants.IsShowMessageValidation = Convert.ToBoolean(ApplicationSettings.ShowValidationMessage, CultureInfo.InvariantCulture);
                var presenter = container.Resolve<BasePresenter>();

                // The view is added and then activated, so it becomes the active view of
                // MainRegion.
                this.regionManager.Regions["MainRegion"].Add(presenter.View);
                this.regionManager.Regions["MainRegion"].Activate(presenter.View);
                // The flag is set only after the base view is in MainRegion.
                MelvadexConstants.IsBaseViewLoaded = true;
                string configName = null;


                // CurrentConfigurationPath takes precedence. If both paths are set, the current
                // path is published and cleared, and ApplicationConfigurationPath is left
                // unchanged for later. The path that is used is reset to empty so a later
                // initialization does not open it again.
                if (!string.IsNullOrEmpty(MelvadexConstants.CurrentConfigurationPath))
                {
                    configName = MelvadexConstants.CurrentConfigurationPath;
                    MelvadexConstants.CurrentConfigurationPath = string.Empty;
                }
                else if (!string.IsNullOrEmpty(MelvadexConstants.ApplicationConfigurationPath))
                {
                    configName = MelvadexConstants.ApplicationConfigurationPath;
                    MelvadexConstants.ApplicationConfigurationPath = string.Empty;
                }

                // The event is published only when a path was found, and it carries that path
                // string to its subscribers.
                if (!string.IsNullOrEmpty(configName))
                    this.eventAggregator.GetEvent<Infrastructure.Constants.EventNames.OpenConfiguration>().Publish(configName);


                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                // Only a MelvadexException is shown to the user; any other exception is just logged.
                MessageBox.Show(melvadexEx.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"),
                                MessageBoxButton.OK, MessageBoxImage.Stop);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }
        #endregion
    }
}

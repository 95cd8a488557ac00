namespace VersaCountXPProgramming.Views
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Infrastructure.Services;
    using Microsoft.Practices.Unity;
    using VersaCountXPProgramming.Controller;
    using VersaCountXPProgramming.Services;

    /// <summary>
    /// Presenter class for quick start page
    /// Here it will handles requests and updates from the view via events. Event subscriber will be done view subscribing to the presenter events.
    /// Operations will be taken place here and after that update the view.
    /// </summary>
    public class QuickStartPresenter
    {
        /// <summary>
        /// Initializes a new instance of the QuickStartPresenter class
        /// This is class constructor where all properties initialization done for this class.
        /// Also raise required event for events handlers from view
        /// </summary>
        /// <param name="unityContainer"> Unity container object</param>
        /// <param name="view">Quick Start Page view object</param>
        public QuickStartPresenter(IUnityContainer unityContainer, IQuickStartView view)
        {
            // View must not be null. Unlike in the other methods, a failure at the subscriptions
            // below is not caught, so the constructor throws.
            this.View = view;
            this.Container = unityContainer;

            // The coding help event ends in ShowGeneralInformation on the common service, not in
            // the programming controller.
            this.View.GeneralCodingHelp += (sender, e) => this.ShowGeneralCodingHelp();
            this.View.GeneralApplicationHelp += (sender, e) => this.ShowGeneralApplicationHelp();
        }

        /// <summary>
        /// Gets or sets quick start page view object
        /// </summary>
        public IQuickStartView View { get; set; }

        /// <summary>
        /// Gets or sets unity container object. 
        /// This will register all controller objects, services and views and fetch those when required
        /// </summary>
        public IUnityContainer Container { get; set; }

        /// <summary>
        /// Launch general applications help through the programming controller
        /// </summary>
        private void ShowGeneralApplicationHelp()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            try
            {
                // Services are resolved from the container on each click instead of being kept, so
                // the registrations in place at that moment decide which instance is used.
                IProgrammingController controller = this.Container.Resolve<IProgrammingController>();
                controller.ShowGeneralApplications();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Launch general information about product
        /// </summary>
        private void ShowGeneralCodingHelp()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            try
            {
                ICommonService commonService = this.Container.Resolve<ICommonService>();
                commonService.ShowGeneralInformation();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                // A MelvadexException is logged and then rethrown to the code that raised the view
                // event, while any other exception is only logged. ShowGeneralApplicationHelp only
                // logs both kinds.
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This will populate the quick start page with the available languages and show the view
        /// </summary>
        internal void LoadQuickStartOptions()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                ICommonService commonService = this.Container.Resolve<ICommonService>();

                Dictionary<string, string> languages = commonService.LoadLanguages();

                this.View.LoadLanguages(languages);
                this.View.ShowView();

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                // After logging, a MelvadexException is rethrown to the caller with the view left
                // unshown. Other exceptions are only logged, and the caller carries on.
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }
    }
}

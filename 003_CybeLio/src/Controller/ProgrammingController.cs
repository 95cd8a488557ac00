/*
 * Resolves presenters from the Unity container and either calls their load or show method or
 * places their view in the region named BaseRegion. LoadProgramming, OpenConfiguration and
 * ReadConfiguration share one order: resolve a ProgrammingPresenter, let it load, empty
 * BaseRegion, then add and activate the new view. The container and the region manager are the
 * only state kept between calls. ShowTransferLog closes any window named TransferLogWindow before
 * it resolves a new log presenter, so an earlier log window does not stay open beside the new one.
 */
#region References
using System.Collections.Generic;
using System.Windows;
using Microsoft.Practices.Composite.Regions;
using Unity;
using CybeLio.Services;
using CybeLio.Views;
using Infrastructure.Services;
using System.Windows.Documents;
using System.Xml.Linq;
using System;
using System.Linq;
using System.Reflection;
#endregion
namespace CybeLio.Controller
{
    /// <summary>
    /// Class is used to show the selected views
    /// </summary>
    public class ProgrammingController : IProgrammingController
    {

        #region Class Variables

        /// <summary>
        /// Concrete presenters that the module does not register resolve to a new instance on every
        /// call, while BasePresenter is registered as a singleton, so every Resolve of it returns
        /// the same object.
        /// </summary>
        private IUnityContainer container;
        /// <summary>
        /// This class reaches only the region named BaseRegion through this manager.
        /// </summary>
        private IRegionManager regionManager;

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="container">Unity container variable</param>
        /// <param name="regionManager">Region manager variable</param>
        public ProgrammingController(IUnityContainer container, IRegionManager regionManager)
        {
            this.container = container;
            this.regionManager = regionManager;
        }
        #endregion

        #region Interface implementation

        #region IProgrammingController Members

        public void ShowOptions()
        {
            var presenter = container.Resolve<OptionsPresenter>();
            presenter.LoadOptions();
        }

        public void ShowGeneralApplications()
        {
            var presenter = container.Resolve<GeneralApplicationsPresenter>();
            presenter.LoadApplications();
        }

        public void ShowAbout()
        {
            var presenter = container.Resolve<AboutPresenter>();
            // The About presenter has no load step, so its view is shown directly.
            presenter.View.ShowView();
        }

        public void ShowTransferLog()
        {
            foreach (Window objWindow in Application.Current.Windows)
            {
                // Windows are matched by their Name property, so a log window with any other Name
                // is left open.
                if (objWindow.Name == "TransferLogWindow")
                { objWindow.Close(); }

            }
            // A fresh TransferLog reads MelvadexConstants.TransferLog in its constructor, so resolving
            // a new one each time shows the latest log.
            var presenter = container.Resolve<TransferLogPresenter>();
            presenter.View.ShowView();
        }

        public void LoadProgramming(int counterId)
        {
            // Functions are loaded for counterId before the region is cleared, so if LoadFunctions
            // throws, the exception reaches the caller and the current view stays in BaseRegion.
            var presenter = container.Resolve<ProgrammingPresenter>();
            presenter.LoadFunctions(counterId);
            ClearBaseRegionViews();
            regionManager.Regions["BaseRegion"].Add(presenter.View);
            regionManager.Regions["BaseRegion"].Activate(presenter.View);
        }

        private void ClearBaseRegionViews()
        {
            // The views are copied into a list first, because removing views while enumerating the
            // region's own Views collection would change that collection mid-loop. Each removed
            // view is cast to ProgrammingView so it can drop its subscriptions, which requires
            // that only ProgrammingView objects are placed in BaseRegion.
            var views = new List<object>(regionManager.Regions["BaseRegion"].Views);

            foreach (object objectToRemove in views)
            {
                regionManager.Regions["BaseRegion"].Remove(objectToRemove);
                ((ProgrammingView)objectToRemove).OnRemoveSubscriptions();

            }
        }



        public void ShowQuickStart()
        {
            var presenter = container.Resolve<QuickStartPresenter>();
            presenter.LoadQuickStartOptions();
        }



        public void ShowSummaryReport(FixedDocument reportDocument)
        {
            var presenter = container.Resolve<SummaryReportPresenter>();
            // The document is set before ShowView so that the view already holds the report when
            // it appears.
            presenter.View.Document = reportDocument;
            presenter.View.ShowView();
        }

        public void ShowTransfer(XElement functionCodePresetPrescaler)
        {
            var presenter = container.Resolve<TransferPresenter>();
            // A null element leaves FunctionCodePresetPrescaler at the value the presenter was
            // resolved with, and LoadOptions runs in both cases.
            if (functionCodePresetPrescaler != null)
            {
                presenter.FunctionCodePresetPrescaler = functionCodePresetPrescaler;
            }
            presenter.LoadOptions();
        }

        /// <summary>
        /// Method to show the programming screen along with the preset and prescaler values 
        /// and the unit labels from the configuration file
        /// </summary>
        public void OpenConfiguration(string configurationName)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                var presenter = container.Resolve<ProgrammingPresenter>();
                // The configuration is opened before the region is cleared, so if opening throws,
                // the current view stays in place. A MelvadexException is rethrown to the caller;
                // other exceptions are only logged.
                presenter.OpenConfiguration(configurationName);
                ClearBaseRegionViews();
                regionManager.Regions["BaseRegion"].Add(presenter.View);
                regionManager.Regions["BaseRegion"].Activate(presenter.View);
                // The end of the method is logged only on success, because either catch skips this
                // line.
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Method to read the configuration from the device and open the Programming view
        /// </summary>
        public void ReadConfiguration(int counterId)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                var presenter = container.Resolve<ProgrammingPresenter>();
                // The configuration is read from the device before the region is cleared, so a
                // failed read leaves the current view in place. A MelvadexException propagates to
                // the caller, and any other exception is logged and swallowed, as in
                // OpenConfiguration.
                presenter.ReadConfiguration(counterId);
                ClearBaseRegionViews();
                regionManager.Regions["BaseRegion"].Add(presenter.View);
                regionManager.Regions["BaseRegion"].Activate(presenter.View);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        public void EnablemenuItems()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // This acts on the same BasePresenter whose view the module placed in MainRegion,
                // because that type is registered as a singleton.
                var presenter = container.Resolve<BasePresenter>();
                presenter.EnableMenuItems();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        #endregion
        #endregion
    }
}

/*
 * Connects an options view to the application-wide event aggregator. The constructor subscribes to
 * the view's language, skin and status events. Each handler republishes the change as an
 * aggregator event, so other modules can react without referencing the view. LoadOptions fills the
 * view with data from the common service and then shows it. Every method catches and logs its own
 * exceptions, so nothing thrown here reaches the caller or the view.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Infrastructure.Services;
using Microsoft.Practices.Composite.Events;
using Unity;
using Microsoft.Practices.Composite.Wpf.Events;
using Infrastructure.Constants.EventNames;

namespace CybeLio.Views
{
    /// <summary>
    /// The view's handlers are attached once, in the constructor, so a view assigned later through
    /// the View setter gets no subscriptions.
    /// </summary>
    public class OptionsPresenter
    {
        #region Declarations
        IOptions view;
        IEventAggregator eventAggregator;
        Services.ICommonService commonService;
        #endregion

        #region Constructor
        /// <summary>
        /// All collaborators are assigned before SetEventHandlers because it reads View. If view is
        /// null, the first subscription throws, the error is logged, and the presenter is left
        /// without handlers.
        /// </summary>
        public OptionsPresenter(IOptions view, IEventAggregator eventAggregator, Services.ICommonService commonService)
        {
            this.View               = view;
            this.EventAggregator    = eventAggregator;
            this.CommonService      = commonService;
            SetEventHandlers();
        }

        #endregion

        #region Public Methods

        #region Properties

        public IOptions View
        {
            get { return view; }
            set { view = value; }
        }

        public IEventAggregator EventAggregator
        {
            get { return eventAggregator; }
            set { eventAggregator = value; }
        }

        public Services.ICommonService CommonService
        {
            get { return commonService; }
            set { commonService = value; }
        }

        #endregion

        #endregion

        #region Private Methods

        private void SetEventHandlers()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            // The Melvadex-specific catch has to come before the general one, so its own error
            // message is logged instead of Message. EndMethod is logged only when nothing threw.
            try
            {
                // The handlers read EventAggregator only when an event fires, so they use whatever
                // aggregator the property holds at that moment, not the one from construction.
                View.LanguageUpdate += (sender, language) =>
                {
                    // Only the argument's Value string is passed on; the sender is ignored.
                    OnLanguageUpdate(language.Value);

                };

                View.SkinUpdate += (sender, skin) =>
                {
                    OnSkinUpdate(skin.Value);

                };

                // The event argument is ignored, and the same resource-keyed text is published
                // every time.
                View.StatusUpdate += (sender, e) =>
                {
                    OnStatusUpdate();

                };

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEx)
            {
                Logging.LogMessages(this, tEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Update the Event to change the status of the status bar
        /// </summary>
        private void OnStatusUpdate()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            try
            {
                // Publishes the text stored under a fixed resource key. If the lookup or the
                // publish throws, the error is logged and the status bar event is not raised.
                EventAggregator.GetEvent<StatusBarUpdate>().Publish(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG20"));
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEX)
            {
                Logging.LogMessages(this, tEX.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }

        }

        /// <summary>
        /// Update the Event with the skin choosen by the user
        /// </summary>
        private void OnSkinUpdate(string skin)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            try
            {
                // Republishes the skin string unchanged, so SkinChange subscribers receive exactly
                // what the view supplied, including null or empty values.
                EventAggregator.GetEvent<SkinChange>().Publish(skin);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEX)
            {
                Logging.LogMessages(this, tEX.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Update the Event with the language choosen by the user
        /// </summary>
        private void OnLanguageUpdate(string language)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            try
            {
                
                // Follows the same pattern as the skin handler, but on the LanguageChange event,
                // with the view's string passed through as is.
                EventAggregator.GetEvent<LanguageChange>().Publish(language);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEX)
            {
                Logging.LogMessages(this, tEX.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Fills and displays the view. The event handlers are attached in the constructor, so they
        /// are already active by the time the view is shown here.
        /// </summary>
        public void LoadOptions()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            try
            {
                // Both lists are fetched before the view is touched, so a failure in either
                // service call leaves the view unfilled and unshown.
                Dictionary<string, string> languages = CommonService.LoadLanguages();
                Dictionary<string, string> skins = CommonService.LoadSkins();
                
                View.LoadLanguages(languages);
                View.LoadSkins(skins);
                // Defaults are applied only after both lists are loaded, and ShowView runs last,
                // so an exception in any earlier step means the view is never shown.
                View.LoadDefaultOptions();
                View.ShowView();

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEx)
            {
                Logging.LogMessages(this, tEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        #endregion

    }
}

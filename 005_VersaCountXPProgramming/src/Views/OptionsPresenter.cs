namespace VersaCountXPProgramming.Views
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Infrastructure.Constants.EventNames;
    using Infrastructure.Services;
    using Microsoft.Practices.Composite.Events;
    using VersaCountXPProgramming.Services;

    /// <summary>
    /// Options presenter class for the options view
    /// Here it will holds the event for communication, common service library object and options class view object
    /// </summary>
    public class OptionsPresenter
    {
        /// <summary>
        /// Gets or sets the view object for options
        /// </summary>
        public IOptions View { get; set; }

        /// <summary>
        /// Gets or sets Event Aggregator object for communication to and from other views
        /// </summary>
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Gets or sets common service library object view which contains all common services of the application
        /// </summary>
        public ICommonService CommonService { get; set; }

        /// <summary>
        /// Initializes a new instance of the OptionsPresenter class.
        /// This is class constructor where all properties initialization done for this class.
        /// Also set all event handlers
        /// </summary>
        /// <param name="view">Options view object</param>
        /// <param name="eventAggregator">Event aggregator object  library</param>
        /// <param name="commonService">Common service object library</param>
        public OptionsPresenter(IOptions view, IEventAggregator eventAggregator, ICommonService commonService)
        {
            // No argument is checked here. A null view does not make the constructor throw,
            // because the failure happens inside SetEventHandlers and is only logged, leaving a
            // presenter with no handlers.
            this.View = view;
            this.EventAggregator = eventAggregator;
            this.CommonService = commonService;

            //// This will holds all events to be raised in this class
            this.SetEventHandlers();
        }

        /// <summary>
        /// This function set the whole event handlers for options class.
        /// It will contain languages updation, skin and status bar update
        /// </summary>
        private void SetEventHandlers()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // The lambdas capture this presenter, so the view keeps it alive while it holds
                // the handlers. If one subscription fails, the ones after it are skipped, and
                // EndMethod is logged only when all three succeed.
                this.View.LanguageUpdate += (sender, language) => this.OnLanguageUpdate(language.Value);
                this.View.SkinUpdate += (sender, skin) => this.OnSkinUpdate(skin.Value);
                this.View.StatusUpdate += (sender, e) => this.OnStatusUpdate();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                // Every method in this class logs errors instead of rethrowing them, so callers
                // never see a failure from here.
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This will update the status bar message when the view raises a status update
        /// Status Bar update messages are Defined in resource file so kindly refer the resource file about the message
        /// </summary>
        private void OnStatusUpdate()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // The published message is always the same resource text, whatever the view passes
                // in its event arguments.
                this.EventAggregator.GetEvent<StatusBarUpdate>().Publish(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG20"));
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
        /// This will update the application skin based on the selection from the options screen.
        /// </summary>
        /// <param name="skin">Skin name for view</param>
        private void OnSkinUpdate(string skin)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // The skin name is passed on unchanged, including null or empty values, and any
                // check is left to SkinChange subscribers.
                this.EventAggregator.GetEvent<SkinChange>().Publish(skin);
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
        /// This will update the language based on the user selection of language
        /// </summary>
        /// <param name="language">languages name for application language options</param>
        private void OnLanguageUpdate(string language)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // The language name is passed on unchanged, including null or empty values, and
                // any check is left to LanguageChange subscribers.
                this.EventAggregator.GetEvent<LanguageChange>().Publish(language);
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
        /// This will first populate all options collections like languages, skins and then it will show the options screen with default values.
        /// </summary>
        public void LoadOptions()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Both collections are fetched before the view is touched, so a failure in either
                // one leaves the view unfilled and unshown.
                Dictionary<string, string> languages = this.CommonService.LoadLanguages();
                Dictionary<string, string> skins = this.CommonService.LoadSkins();

                this.View.LoadLanguages(languages);
                this.View.LoadSkins(skins);
                // Defaults are applied only after both lists are filled, and ShowView runs last,
                // so the view is never shown after an earlier step has failed.
                this.View.LoadDefaultOptions();
                this.View.ShowView();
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
    }
}

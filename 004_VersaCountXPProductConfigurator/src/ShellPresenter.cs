/*
 * Connects the shell window to the rest of the application. The constructor subscribes to the
 * view's three events, and each handler calls a private method that publishes a matching event on
 * the shared event aggregator, passing the save path through as payload. Shell.Window_Closing
 * raises the check event first, then validate and save, and acts on the shared MelvadexConstants
 * flags in between.
 */
using System;
using Microsoft.Practices.Composite.Events;
using Infrastructure.Constants.EventNames;
using Infrastructure;
using Infrastructure.Services;
using System.Reflection;

namespace VersaCountXPProductConfigurator
{
    public class ShellPresenter
    {
        #region Constructor
        /// <summary>
        /// The container builds this presenter with the Shell registered for IShellView. The
        /// handlers are attached here, before CreateShell calls ShowView, so they are in place
        /// before the window can close.
        /// </summary>
        public ShellPresenter(IShellView view, IEventAggregator eventAggregator)
        {
            View = view;
            EventAggregator = eventAggregator;
            View.SaveConfigurationExecuted += (sender, e) =>
            {
                SaveConfiguration(e.Value);
            };
            View.CheckConfigurationSaved += (sender, e) =>
            {
                CheckConfiguration();
            };
            View.ValidatePresetPrescalerUserTimes += (sender, e) =>
            {
                ValidatePresetPrescalerUserTimes();
            };
        }
        #endregion

        #region Properties
        public IShellView View
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike View, the aggregator has a public setter. Each method reads it at call time, so
        /// replacing it redirects later publishes.
        /// </summary>
        public IEventAggregator EventAggregator
        {
            get;
            set;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Each method here logs and rethrows, so Shell.Window_Closing sees the failure; for a
        /// MelvadexException that cancels the close.
        /// </summary>
        private void ValidatePresetPrescalerUserTimes()
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                EventAggregator.GetEvent<ValidatePresetPrescalerUserTimes>().Publish(new EventArgs());
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexExp)
            {
                Logging.LogMessages(this, melvadexExp.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }
        private void CheckConfiguration()
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // Shell reads MelvadexConstants.IsProgramming and IsConfigurationModified as soon
                // as this publish returns, and uses them to decide whether to ask about unsaved
                // changes.
                EventAggregator.GetEvent<CheckConfigurationModified>().Publish(new EventArgs());
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexExp)
            {
                Logging.LogMessages(this, melvadexExp.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }
        private void SaveConfiguration(string configurationName)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // The name arrives unchanged: it is either the currently opened configuration path
                // or the file picked in the save dialog.
                EventAggregator.GetEvent<SaveConfiguration>().Publish(configurationName);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexExp)
            {
                Logging.LogMessages(this, melvadexExp.Melvadex772ErrorMessage,Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }
        
        #endregion
    }
}

/*
 * Presents the main window: the constructor subscribes handlers to aggregator events and view
 * commands, and each handler then calls the programming controller, republishes an aggregator
 * event for other subscribers to act on, or resolves the common service for help and manuals.
 * Opening a configuration and loading a programming view share one flow: publish a modified check,
 * offer to save pending changes in place or through Save As, then load and update the static
 * MelvadexConstants flags that later calls read. Some handlers rethrow MelvadexException to the
 * raiser, while others log and swallow all errors.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;
using VersaCountXPProgramming.Controller;
using Infrastructure.Constants;
using Infrastructure.Services;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using VersaCountXPProgramming.Services;


namespace VersaCountXPProgramming.Views
{
	/// <summary>
	/// Main-window presenter. It wires view commands and aggregator events to the controller and
	/// services, and keeps the shared MelvadexConstants flags in step with what is loaded.
	/// </summary>
	public class BasePresenter
	{
		/// <summary>
		/// Used only when a help or manual command runs, so ICommonService is resolved at call time
		/// rather than held.
		/// </summary>
		public IUnityContainer Container { get; set; }
		public IEventAggregator EventAggregator { get; set; }
		public IBaseView View { get; set; }
		public IProgrammingController Controller { get; set; }
		/// <summary>
		/// All four dependencies must be set before SetEventHandlers runs, because the handlers it
		/// registers dereference View, Controller and EventAggregator as soon as an event fires.
		/// </summary>
		public BasePresenter(IUnityContainer unityContainer, IEventAggregator eventAggregator, IBaseView view, IProgrammingController controller)
		{
			Container = unityContainer;
			EventAggregator = eventAggregator;
			View = view;
			Controller = controller;
			SetEventHandlers();
		}

		private void SetEventHandlers()
		{
			// These subscriptions let code that holds only the aggregator drive the status bar,
			// language, skin, counter highlight and configuration opening.
			EventAggregator.GetEvent<EventNames.StatusBarUpdate>().Subscribe(OnStatusbarUpdate);
			EventAggregator.GetEvent<EventNames.LanguageChange>().Subscribe(OnLanguageChange);
			EventAggregator.GetEvent<EventNames.SkinChange>().Subscribe(OnSkinChange);
			// OpenConfiguration is registered here and again for the view command below, so a
			// request from either source goes through the same save prompt.
			EventAggregator.GetEvent<EventNames.OpenConfiguration>().Subscribe(OpenConfiguration);
			EventAggregator.GetEvent<EventNames.Counterchange>().Subscribe(OnCounterChange);

			View.AboutExecuted += (sender, e) => LoadAboutWindow();
			View.OptionExecuted += (sender, e) => LoadOptionWindow();
			View.CodingHelpExecuted += (sender, e) => LoadCodingHelp();
			View.GeneralApplicationExecuted += (sender, e) => LoadGeneralApplicationWindow();
			View.TransferExecuted += (sender, e) => LoadTransferWindow();
			View.ProgrammingExecuted += (sender, e) => LoadProgrammingView(e.Value);
			View.ReportExecuted += (sender, e) => LoadReportWindow();
			View.PrintExecuted += (sender, e) => LoadPrintWindow();
			View.OpenConfigurationExecuted += (sender, e) => OpenConfiguration(e.Value);
			View.SaveConfigurationExecuted += (sender, e) => SaveConfiguration(e.Value);
			// These three pass the view's EventArgs unchanged to the matching aggregator event.
			View.ValidatePresetPrescalerUserTimes += (sender, e) => ValidatePresetPrescalerUserTimes(e);
			View.SaveUsbFileExecuted += (sender, e) => SaveUsbFile(e);
			View.CheckMultipleDevicesConnected += (sender, e) => CheckMultipleDevicesConnected(e);
			View.UserManualExecuted += (sender, e) => LoadUserManual();
			View.SupplementaryUserManualExecuted += (sender, e) => LoadSupplementaryUserManual();
		}

		/// <summary>
		/// A MelvadexException is logged and rethrown to whatever raised the view event; any other
		/// exception is only logged, so the end-of-method log entry is skipped.
		/// </summary>
		private void LoadUserManual()
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{
				var commonServiceref = Container.Resolve<ICommonService>();
				commonServiceref.ShowUserManual();
				Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
			}
			catch (MelvadexException ex)
			{
				Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
			}
		}

		/// <summary>
		/// Same pattern as LoadUserManual, showing the supplementary manual instead.
		/// </summary>
		private void LoadSupplementaryUserManual()
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{
				var commonServiceref = Container.Resolve<ICommonService>();
				commonServiceref.ShowSupplementaryUserManual();
				Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
			}
			catch (MelvadexException ex)
			{
				Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
			}
		}


		/// <summary>
		/// Saving to USB is left to SaveGlobalFile subscribers; the wait cursor covers their work,
		/// and the status bar then shows the same MSG1 text that SaveConfiguration uses.
		/// </summary>
		private void SaveUsbFile(EventArgs e)
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{

				// Only MelvadexException is caught here. Other exceptions propagate to the code
				// that raised the view event.
				Cursor.Current = Cursors.WaitCursor;
				EventAggregator.GetEvent<EventNames.SaveGlobalFile>().Publish(e);
				Cursor.Current = Cursors.Default;
				OnStatusbarUpdate(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG1"));
				Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
			}
			catch (MelvadexException ex)
			{
				Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
				throw;
			}
		}

		/// <summary>
		/// Also called with fresh EventArgs before each save that OpenConfiguration or
		/// LoadProgrammingView prompts; a MelvadexException thrown there propagates out and stops
		/// that open or load.
		/// </summary>
		private void ValidatePresetPrescalerUserTimes(EventArgs e)
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{
				EventAggregator.GetEvent<EventNames.ValidatePresetPrescalerUserTimes>().Publish(e);
				Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
			}
			catch (MelvadexException ex)
			{
				Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
				throw;
			}
		}

		/// <summary>
		/// Forwards the request unchanged; the device check itself is done by subscribers.
		/// </summary>
		private void CheckMultipleDevicesConnected(EventArgs e)
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{
				EventAggregator.GetEvent<EventNames.CheckMultipleDevicesConnected>().Publish(e);
				Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
			}
			catch (MelvadexException ex)
			{
				Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
				throw;
			}
		}

		public XElement FunctionCodePresetPrescaler { get; set; }
		/// <summary>
		/// Coding help is served by the common service's general-information display; errors follow
		/// the LoadUserManual pattern.
		/// </summary>
		private void LoadCodingHelp()
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{
				var commonServiceref = Container.Resolve<ICommonService>();
				commonServiceref.ShowGeneralInformation();
				Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
			}
			catch (MelvadexException ex)
			{
				Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
			}
		}

		/// <summary>
		/// This handler has no logging or try block, so an exception from HighlightCounter reaches
		/// the publisher of Counterchange.
		/// </summary>
		private void OnCounterChange(int counter)
		{
			View.HighlightCounter(counter);
		}

		/// <summary>
		/// Called by the aggregator and by this class's own save and open paths. Every exception is
		/// logged and swallowed, so a failed status update cannot turn a finished save or open into
		/// a failure.
		/// </summary>
		private void OnStatusbarUpdate(string text)
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{
				View.OnStatusBarUpdate(text);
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
		/// The view reloads its localized strings; errors are logged and swallowed.
		/// </summary>
		private void OnLanguageChange(string language)
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{
				View.LoadLocalizationStrings();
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
		/// Hands the skin name straight to the view; errors are logged and swallowed.
		/// </summary>
		private void OnSkinChange(string skin)
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{
				View.LoadSkin(skin);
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
		/// Yes validates and saves, No discards the changes, and Cancel returns with nothing
		/// changed. After Controller.OpenConfiguration succeeds, IsProgramming becomes true so
		/// later opens prompt, and the path decides where later saves go: a file under the
		/// application's Data\ApplicationConfigurations folder leaves IsFileOpened false, so the
		/// next save uses Save As, while any other path becomes CurrentConfigurationPath with
		/// IsFileOpened true.
		/// </summary>
		private void OpenConfiguration(string configurationName)
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{
				// The check below relies on subscribers having refreshed IsConfigurationModified
				// by the time this publish returns; a failure inside it is swallowed, so the
				// prompt goes by whatever value the flag then holds.
				CheckConfigurationModified();
				if (MelvadexConstants.IsProgramming && MelvadexConstants.IsConfigurationModified)
				{
					MessageBoxResult result = System.Windows.MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG24", "Do you want to save the changes ?"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);

					if (result == MessageBoxResult.Yes)
					{
						// Processes pending window messages after the dialog closes, before
						// validation and save run.
						System.Windows.Forms.Application.DoEvents();
						System.EventArgs eventArgs = new System.EventArgs();
						ValidatePresetPrescalerUserTimes(eventArgs);
						// IsFileOpened false means the loaded configuration has no file of its
						// own, so Save As is offered; if the user does not save (View.IsSave
						// false), the open is abandoned and the current configuration stays
						// loaded.
						if (!MelvadexConstants.IsFileOpened)
						{
							View.SaveAsConfiguration();
							if (!View.IsSave)
							{
								return;
							}
						}
						else
						{
							// SaveConfiguration rethrows every failure, so a failed save jumps to
							// the catch blocks below and the new configuration is never opened.
							SaveConfiguration(MelvadexConstants.CurrentConfigurationPath);
						}
					}
					else if (result == MessageBoxResult.Cancel)
					{
						return;
					}
				}

				Cursor.Current = Cursors.WaitCursor;
				Controller.OpenConfiguration(configurationName);
				MelvadexConstants.IsProgramming = true;
				// Reset first so a built-in configuration does not inherit save-in-place from the
				// previous file; the branch below sets it back only for files outside the
				// application folder.
				MelvadexConstants.IsFileOpened = false;
				View.EnableMenuItems();
				// Example: a path that starts with BaseDirectory plus
				// Data\ApplicationConfigurations\ contains this prefix, so the block is skipped
				// and no status message appears; a file elsewhere is recorded and reported.
				if (!configurationName.Contains(AppDomain.CurrentDomain.BaseDirectory + @"Data\ApplicationConfigurations\"))
				{
					MelvadexConstants.CurrentConfigurationPath = configurationName;
					MelvadexConstants.IsFileOpened = true;
					OnStatusbarUpdate(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG25") + " " + configurationName);
				}
				Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
			}
			catch (MelvadexException ex)
			{
				Cursor.Current = Cursors.Default;
				Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				// Other failures, a failed save among them, are logged and swallowed here, so the
				// caller sees the open end without an error.
				Cursor.Current = Cursors.Default;
				Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);

			}
		}

		/// <summary>
		/// The write itself is done by SaveConfiguration subscribers given the path; this method
		/// manages the cursor and shows the success message.
		/// </summary>
		private void SaveConfiguration(string configurationName)
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				EventAggregator.GetEvent<EventNames.SaveConfiguration>().Publish(configurationName);
				Cursor.Current = Cursors.Default;
				OnStatusbarUpdate(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG1"));
				Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
			}
			catch (MelvadexException ex)
			{
				Cursor.Current = Cursors.Default;
				Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
				// Rethrown, so a caller that asked to save first does not go on as if it had.
				throw;
			}
		}

		/// <summary>
		/// Report output is produced by SaveXpsDocument subscribers; all errors are logged and
		/// swallowed.
		/// </summary>
		private void LoadReportWindow()
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				EventAggregator.GetEvent<EventNames.SaveXpsDocument>().Publish(new System.EventArgs());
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

		private void LoadPrintWindow()
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{
				EventAggregator.GetEvent<EventNames.PrintSummaryDocument>().Publish(new System.EventArgs());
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
		/// Follows the same save prompt as OpenConfiguration, but sets the wait cursor before it.
		/// After loading, IsFileOpened is always false and CurrentConfigurationPath is left as it
		/// was, so the next prompted save goes through Save As.
		/// </summary>
		private void LoadProgrammingView(int CounterID)
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				CheckConfigurationModified();
				if (MelvadexConstants.IsProgramming && MelvadexConstants.IsConfigurationModified)
				{
					MessageBoxResult result = System.Windows.MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG24", "Do you want to save the changes ?"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);

					if (result == MessageBoxResult.Yes)
					{
						System.Windows.Forms.Application.DoEvents();
						System.EventArgs eventArgs = new System.EventArgs();
						//Call Validating Prescaler user times before saving the configuration
						ValidatePresetPrescalerUserTimes(eventArgs);
						if (!MelvadexConstants.IsFileOpened)
						{
							View.SaveAsConfiguration();
							if (!View.IsSave)
							{
								return;
							}
						}
						else
						{
							SaveConfiguration(MelvadexConstants.CurrentConfigurationPath);
						}
					}
					else if (result == MessageBoxResult.Cancel)
					{
						return;
					}
				}
				Controller.LoadProgramming(CounterID);
				MelvadexConstants.IsProgramming = true;
				MelvadexConstants.IsFileOpened = false;
				View.EnableMenuItems();
				OnStatusbarUpdate(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG23"));
				Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
			}
			catch (MelvadexException ex)
			{
				Cursor.Current = Cursors.Default;
				Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);

			}
		}

		/// <summary>
		/// Public so other code can refresh the main menu through the presenter; failures reset the
		/// cursor and are swallowed.
		/// </summary>
		public void EnableMenuItems()
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{
				View.EnableMenuItems();
				Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
			}
			catch (MelvadexException ex)
			{
				Cursor.Current = Cursors.Default;
				Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);

			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);

			}
		}

		/// <summary>
		/// Outside read mode, the transfer is left to TransferFunctionCodePresetPrescaler
		/// subscribers; in read mode a read request is built and handed to the controller's
		/// transfer window. Both branches log and swallow errors.
		/// </summary>
		private void LoadTransferWindow()
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{
				if (!MelvadexConstants.IsReadMode)
				{
					Cursor.Current = Cursors.WaitCursor;
					EventAggregator.GetEvent<EventNames.TransferFunctionCodePresetPrescaler>().Publish(new System.EventArgs());
					Cursor.Current = Cursors.Default;
				}
				else
				{
					// The request has the shape <Device Id=current device id><CounterMode
					// ReadCommand="BFN R"/></Device>, with exactly one CounterMode child.
					var element = new XElement("Device", new XAttribute("Id", MelvadexConstants.CurrentDeviceID));
					XElement counterModeElement = new XElement("CounterMode", new XAttribute("ReadCommand", "BFN R"));
					element.Add(counterModeElement);
					Controller.ShowTransfer(element);
					View.EnableMenuItems();
					MelvadexConstants.IsReadMode = true;
				}

				Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
			}
			catch (MelvadexException ex)
			{
				Cursor.Current = Cursors.Default;
				Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
			}
			catch (Exception ex)
			{
				Cursor.Current = Cursors.Default;
				Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
			}
		}

		/// <summary>
		/// The general applications, options and about windows are opened by the controller; these
		/// three handlers log and swallow every error.
		/// </summary>
		private void LoadGeneralApplicationWindow()
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{
				Controller.ShowGeneralApplications();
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

		private void LoadOptionWindow()
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{
				Controller.ShowOptions();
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

		private void LoadAboutWindow()
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{

				Controller.ShowAbout();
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
		/// Publishes the check with empty arguments and swallows every error, so a failing check
		/// never blocks an open or programming load; callers read IsConfigurationModified right
		/// afterwards.
		/// </summary>
		private void CheckConfigurationModified()
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			try
			{
				EventAggregator.GetEvent<EventNames.CheckConfigurationModified>().Publish(new System.EventArgs());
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

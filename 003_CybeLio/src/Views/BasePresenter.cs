/*
 * Connects the main window to the rest of the program. The constructor subscribes to aggregator
 * events and hooks every view command to a private handler. Most handlers follow one pattern: log
 * the start, make one call on the controller, a freshly resolved common service, the view or the
 * aggregator, log the end, and log any failure. Opening a configuration and loading a programming
 * view share a guard that first publishes a modified check and may then offer to save before going
 * on. Shared state lives in static MelvadexConstants flags, which these handlers read and set.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Xml.Linq;
using System.ComponentModel;
using System.Reflection;
using Infrastructure.Services;
using Infrastructure.Constants;
using EventNames = Infrastructure.Constants.EventNames;
using CybeLio.Services;
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Wpf.Events;
using CybeLio.Controller;
namespace CybeLio.Views
{
    /// <summary>
    /// Presenter for the main window. It turns view commands and aggregator events into controller
    /// calls, published events and view updates, and tracks the open, modified and read-mode flags
    /// in MelvadexConstants.
    /// </summary>
    public class BasePresenter
    {
        #region Declaration            
        /// <summary>
        /// Used only to resolve ICommonService when a manual or coding-help command arrives; no
        /// service instance is kept between calls.
        /// </summary>
        public IUnityContainer Container
        {
            get;
            set;
        }
        /// <summary>
        /// Works in both directions: the presenter subscribes here for status, language, skin, open
        /// and counter events, and publishes save, validate, device-check, modified-check, report,
        /// print and transfer requests.
        /// </summary>
        public IEventAggregator EventAggregator
        {
            get;
            set;
        }
        /// <summary>
        /// Read by SetEventHandlers in the constructor, so every command handler is attached to the
        /// view passed in there; assigning a different view later does not move those handlers.
        /// </summary>
        public IBaseView View
        {
            get;
            set;
        }
        /// <summary>
        /// Receives the open, load, show and transfer requests this presenter passes on after its
        /// own checks.
        /// </summary>
        public IProgrammingController Controller
        {
            get;
            set;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The properties are assigned before SetEventHandlers runs because it reads
        /// EventAggregator and View; a null for either makes the constructor throw.
        /// </summary>
        public BasePresenter(IUnityContainer unityContainer, IEventAggregator eventAggregator, IBaseView view, IProgrammingController controller)
        {
            Container = unityContainer;
            EventAggregator = eventAggregator;
            View = view;
            Controller = controller;
            SetEventHandlers();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs once, from the constructor, and nothing here detaches a handler. Each view delegate
        /// ignores the sender and forwards only its argument, or nothing at all.
        /// </summary>
        private void SetEventHandlers()
        {
            EventAggregator.GetEvent<EventNames.StatusBarUpdate>().Subscribe(OnStatusbarUpdate);
            EventAggregator.GetEvent<EventNames.LanguageChange>().Subscribe(OnLanguageChange);
            EventAggregator.GetEvent<EventNames.SkinChange>().Subscribe(OnSkinChange);
            // This is the same OpenConfiguration that handles the view's open command, so an open
            // published from elsewhere goes through the same save prompt.
            EventAggregator.GetEvent<EventNames.OpenConfiguration>().Subscribe(OpenConfiguration);          
            EventAggregator.GetEvent<EventNames.Counterchange>().Subscribe(OnCounterChange);
            View.AboutExecuted += delegate(object sender, EventArgs e)
            {
                LoadAboutWindow();
            };
            View.OptionExecuted += delegate(object sender, EventArgs e)
            {
                LoadOptionWindow();
            };            
            View.CodingHelpExecuted += delegate(object sender, EventArgs e)
            {
                LoadCodingHelp();
            }; 
            View.GeneralApplicationExecuted += delegate(object sender, EventArgs e)
            {
                LoadGeneralApplicationWindow();
            };
            View.TransferExecuted += delegate(object sender, EventArgs e)
            {
                LoadTransferWindow();
            };
            // The counter id carried by the view's event goes unchanged to LoadProgrammingView.
            View.ProgrammingExecuted += delegate(object sender, DataEventArgs<int> e)
            {
                LoadProgrammingView(e.Value);
            };
            View.ReportExecuted += delegate(object sender, EventArgs e)
            {
                LoadReportWindow();
            };           
            View.PrintExecuted += delegate(object sender, EventArgs e)
            {
                LoadPrintWindow();
            };
            // The configuration name chosen in the view is passed as is.
            View.OpenConfigurationExecuted += delegate(object sender, DataEventArgs<string> e)
            {
                OpenConfiguration(e.Value);
            };
            View.SaveConfigurationExecuted += delegate(object sender, DataEventArgs<string> e)
            {
                SaveConfiguration(e.Value);
            };
            // The view's EventArgs object is forwarded unchanged to the aggregator's subscribers.
            View.ValidatePresetPrescalerUserTimes += delegate(object sender, EventArgs e)
            {
                ValidatePresetPrescalerUserTimes(e);
            };
            View.SaveUsbFileExecuted += delegate(object sender, EventArgs e)
            {
                SaveUsbFile(e);
            };
            View.CheckMultipleDevicesConnected += delegate(object sender, EventArgs e)
            {
                CheckMultipleDevicesConnected(e);
            };
            View.UserManualExecuted += delegate(object sender, EventArgs e)
            {
                LoadUserManual();
            };
            View.SupplementaryUserManualExecuted += delegate(object sender, EventArgs e)
            {
                LoadSupplementaryUserManual();
            };
        }
        /// <summary>
        /// A MelvadexException is logged and rethrown. Any other exception is only logged and
        /// swallowed. EndMethod is logged only on success.
        /// </summary>
        void LoadUserManual()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Resolved on each call rather than stored, so the container is asked for the
                // service every time the command runs.
                ICommonService commonService = Container.Resolve<ICommonService>();
                commonService.ShowUserManual();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                // For this exception type Melvadex772ErrorMessage is logged, not Message.
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                // A bare throw keeps the original stack trace while the exception goes back to
                // whoever raised the view's event.
                throw;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }
        /// <summary>
        /// Handles errors the same way as LoadUserManual but calls ShowSupplementaryUserManual on
        /// the resolved service.
        /// </summary>
        void LoadSupplementaryUserManual()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                ICommonService commonService = Container.Resolve<ICommonService>();
                commonService.ShowSupplementaryUserManual();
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

      
        public XElement FunctionCodePresetPrescaler
        {
            get;
            set;
        }
        /// <summary>
        /// Only MelvadexException is caught here, so other exceptions reach the view unlogged. The
        /// status message is shown after Publish returns.
        /// </summary>
        void SaveUsbFile(EventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // The wait cursor is set before the publish and set back to the default after it
                // returns.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                EventAggregator.GetEvent<EventNames.SaveGlobalFile>().Publish(e);
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                // This is the same status text that SaveConfiguration shows after a save.
                OnStatusbarUpdate(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG1"));
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
        }       
        /// <summary>
        /// Only publishes the request; the checking itself is left to the subscribers. It is called
        /// from the view command and, with a new EventArgs, before a save in OpenConfiguration and
        /// LoadProgrammingView. A MelvadexException is logged and rethrown, and other exceptions
        /// pass up unlogged.
        /// </summary>
        void ValidatePresetPrescalerUserTimes(EventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                EventAggregator.GetEvent<EventNames.ValidatePresetPrescalerUserTimes>().Publish(e);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);

            }
            catch (MelvadexException melvadexEx)
            {
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
        }        
        /// <summary>
        /// Returns nothing to the view, so the outcome of the check rests with the subscribers.
        /// Exception handling matches ValidatePresetPrescalerUserTimes: only MelvadexException is
        /// caught, logged and rethrown.
        /// </summary>
        void CheckMultipleDevicesConnected(EventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                EventAggregator.GetEvent<EventNames.CheckMultipleDevicesConnected>().Publish(e);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);

            }
            catch (MelvadexException melvadexEx)
            {
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
        }
        /// <summary>
        /// The coding-help command is served by ShowGeneralInformation on a freshly resolved common
        /// service. Errors are split the same way as for the manual commands: MelvadexException is
        /// rethrown, and anything else is logged and dropped.
        /// </summary>
        void LoadCodingHelp()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                var commonService = Container.Resolve<ICommonService>();
                  commonService.ShowGeneralInformation();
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
        #region Event Handler Methods

        /// <summary>
        /// Has no logging or try block, unlike the other handlers, so an exception from
        /// HighlightCounter goes back to whoever published Counterchange.
        /// </summary>
        void OnCounterChange(int counter)
        {
            View.HighlightCounter(counter);
        }
        /// <summary>
        /// Both kinds of failure inside the try are logged and swallowed. So when SaveUsbFile,
        /// SaveConfiguration, OpenConfiguration or LoadProgrammingView report their result here, a
        /// failing view update does not undo or interrupt that work.
        /// </summary>
        void OnStatusbarUpdate(string text)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                View.OnStatusBarUpdate(text);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// The language argument is not used; the view reloads its localized strings by itself.
        /// </summary>
        void OnLanguageChange(string language)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                View.LoadLocalizationStrings();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }
        /// <summary>
        /// Unlike OnLanguageChange, this passes the skin name through to the view.
        /// </summary>
        void OnSkinChange(string skin)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                View.LoadSkin(skin);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }
        /// <summary>
        /// Refreshes the modified flag, offers to save unsaved programming work, then opens through
        /// the controller and updates the flags. Yes saves first (through Save As when no file is
        /// open), No discards the changes, and Cancel abandons the open. A name under the
        /// application's Data\ApplicationConfigurations folder is opened without becoming the
        /// current file.
        /// </summary>
        void OpenConfiguration(string configurationName)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                CheckConfigurationModified();
                // The prompt appears only when a programming session is active and reported as
                // modified; otherwise the open goes ahead at once.
                if ( MelvadexConstants.IsProgramming && MelvadexConstants.IsConfigurationModified)
                {
                    MessageBoxResult saveResult = MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG24", "Do you want to save the changes ?"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation);
                    if (saveResult == MessageBoxResult.Yes)
                    {
                        // Lets pending window messages be processed after the message box closes
                        // and before validation runs.
                        System.Windows.Forms.Application.DoEvents();
                        // Any exception from validation reaches the catch blocks below, so the
                        // configuration is not saved or opened.
                        ValidatePresetPrescalerUserTimes(new EventArgs());                        
                        if (!MelvadexConstants.IsFileOpened)
                        {
                            View.SaveAsConfiguration();
                            // A Save As dialog that was not confirmed stops the open and leaves
                            // the current session loaded.
                            if (View.IsSave != true)
                                return;
                        }
                        else
                            SaveConfiguration(MelvadexConstants.CurrentConfigurationPath);

                    }
                    else if (saveResult == MessageBoxResult.Cancel)
                    {
                        return;
                    }

                }
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // The flags below are set only after the controller returns, so a failed open
                // leaves IsProgramming, IsFileOpened and CurrentConfigurationPath as they were.
                Controller.OpenConfiguration(configurationName);
                MelvadexConstants.IsProgramming = true;
                // Cleared here and set again only for a file outside the application's
                // configuration folder. After opening a configuration from that folder, a later
                // Yes at the save prompt therefore goes through Save As instead of overwriting it.
                MelvadexConstants.IsFileOpened = false;
                View.EnableMenuItems();
                // Uses Contains, which is ordinal and case-sensitive, on the base directory joined
                // with Data\ApplicationConfigurations\. A path that differs from that folder only
                // in letter case is therefore treated as a user file and becomes
                // CurrentConfigurationPath.
                if (!(configurationName.Contains(AppDomain.CurrentDomain.BaseDirectory + "Data\\ApplicationConfigurations\\")))
                {                    
                    MelvadexConstants.CurrentConfigurationPath = configurationName;
                    MelvadexConstants.IsFileOpened = true;
                    // The status text is the localized message, a space, then the full
                    // configuration name.
                    OnStatusbarUpdate(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG25")+ " "+ configurationName);
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                // The default cursor is restored only on these failure paths. A MelvadexException
                // then continues to the view's event raiser or the aggregator publisher, while
                // other exceptions stop at this method.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// The saving itself is done by the SaveConfiguration subscribers, which receive the target
        /// path; this method adds the cursor, the status message and logging. Unlike most handlers
        /// here, it rethrows both kinds of exception after restoring the cursor.
        /// </summary>
        void SaveConfiguration(string configurationName)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                EventAggregator.GetEvent<EventNames.SaveConfiguration>().Publish(configurationName);
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                OnStatusbarUpdate(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG1"));
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                // Rethrown, so a caller that asked to save first does not go on as if it had.
                throw;
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// The report command publishes SaveXpsDocument with an empty EventArgs and leaves the
        /// document work to its subscribers. Failures of either kind are logged and not rethrown.
        /// </summary>
        void LoadReportWindow()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                EventAggregator.GetEvent<EventNames.SaveXpsDocument>().Publish(new EventArgs());
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);

            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Publishes PrintSummaryDocument with an empty EventArgs; a failure in the subscribers is
        /// logged and goes no further.
        /// </summary>
        void LoadPrintWindow()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                EventAggregator.GetEvent<EventNames.PrintSummaryDocument>().Publish(new EventArgs());
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }
        /// <summary>
        /// Applies the same save guard as OpenConfiguration, then has the controller load
        /// programming for CounterID. After a successful load IsFileOpened is false, so a later Yes
        /// at the save prompt for this session goes through Save As rather than
        /// CurrentConfigurationPath.
        /// </summary>
        void LoadProgrammingView(int CounterID)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Unlike OpenConfiguration, the wait cursor is set before the modified check and
                // the save prompt.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                CheckConfigurationModified();
                if (MelvadexConstants.IsProgramming && MelvadexConstants.IsConfigurationModified)
                {
                    MessageBoxResult saveResult = MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG24", "Do you want to save the changes ?"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation);
                    if (saveResult == MessageBoxResult.Yes)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        ValidatePresetPrescalerUserTimes(new EventArgs());
                        if (!MelvadexConstants.IsFileOpened)
                        {
                            View.SaveAsConfiguration();
                            if (View.IsSave != true)
                                return;
                        }
                        else
                            SaveConfiguration(MelvadexConstants.CurrentConfigurationPath);
                    }
                    else if (saveResult == MessageBoxResult.Cancel)
                    {
                        return;
                    }

                }
                // The flags change only after LoadProgramming returns, so a failure leaves the
                // previous session's state in place.
                Controller.LoadProgramming(CounterID);
                MelvadexConstants.IsProgramming = true;
                MelvadexConstants.IsFileOpened = false;
                View.EnableMenuItems();
                OnStatusbarUpdate(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG23"));
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);

            }
            catch (MelvadexException melvadexEx)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// The one public method besides the constructor. It wraps View.EnableMenuItems with
        /// logging and swallows both kinds of failure, while the handlers in this class call
        /// View.EnableMenuItems directly.
        /// </summary>
        public void EnableMenuItems()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                View.EnableMenuItems();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }
        /// <summary>
        /// Branches on IsReadMode. When it is false, a transfer request is published to the
        /// aggregator; when it is true, a read request is built for the controller and the menus
        /// are refreshed.
        /// </summary>
        void LoadTransferWindow()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                if (!MelvadexConstants.IsReadMode)
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    EventAggregator.GetEvent<EventNames.TransferFunctionCodePresetPrescaler>().Publish(new EventArgs());
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
                else
                {
                    // The request has the shape <Device Id="current device"><CounterMode
                    // ReadCommand="BFN R"/></Device>. The device id is taken from
                    // MelvadexConstants.CurrentDeviceID at the moment of the call.
                    XElement RootElement = new XElement("Device",
                                                  new XAttribute("Id", MelvadexConstants.CurrentDeviceID)
                                                   );

                    XElement CounterElement = new XElement("CounterMode",
                                              new XAttribute("ReadCommand", "BFN R")
                                                );                  
                    RootElement.Add(CounterElement);
                    // The controller receives the element tree itself, not its text.
                    Controller.ShowTransfer(RootElement);
                    View.EnableMenuItems();
                    MelvadexConstants.IsReadMode = true;
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Hands the request to the controller. Failures are logged and not rethrown, so they do
        /// not reach the view's event raiser.
        /// </summary>
        void LoadGeneralApplicationWindow()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                Controller.ShowGeneralApplications();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);

            }
        }

        /// <summary>
        /// Same handling as LoadGeneralApplicationWindow, for the controller's ShowOptions.
        /// </summary>
        void LoadOptionWindow()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                Controller.ShowOptions();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);

            }
        }

        /// <summary>
        /// Same handling as LoadGeneralApplicationWindow, for the controller's ShowAbout.
        /// </summary>
        void LoadAboutWindow()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                Controller.ShowAbout();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);

            }
        }
        /// <summary>
        /// Asks the CheckConfigurationModified subscribers to check for changes. Callers read
        /// MelvadexConstants.IsConfigurationModified straight after. Exceptions are swallowed, so the
        /// callers then see the flag's previous value.
        /// </summary>
        void CheckConfigurationModified()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // An empty EventArgs is sent, because the subscribers need no input to check for
                // changes.
                EventAggregator.GetEvent<EventNames.CheckConfigurationModified>().Publish(new EventArgs());
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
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

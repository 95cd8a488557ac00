/*
 * A modal WPF dialog where the user picks a communication mode, COM port and baud rate, then sends
 * configuration to a device or reads it back. It never talks to the device itself: it raises
 * events for a subscriber and learns the outcome only through UpdateStatus and UpdateProgress,
 * which that subscriber calls. The status label is the shared state. After CheckDeviceStatus
 * raises its event, the Read and Transfer handlers compare the label's text with a localized ready
 * string to decide whether to go on. The three Load methods and LoadDefaultOptions must fill the
 * combo boxes before ShowView, because ShowView blocks in ShowDialog and Window_Loaded reads the
 * selected mode straight away.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Infrastructure.Services;
using System.Globalization;
using Microsoft.Practices.Composite.Events;
using System.Xml.Linq;
using Infrastructure.Constants;
using System.Drawing;
using System.IO;
using System.Windows.Interop;

namespace VersaCountXPProgramming.Views
{
    public partial class Transfer : Window, ITransfer
    {
        #region Events

        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check even
        /// when nothing subscribes. This one is raised by btnTransfer_Click only after the device
        /// reports ready; an exception thrown by a subscriber aborts the rest of that click.
        /// </summary>
        public event EventHandler<EventArgs> TransferConfigurationExecuted = delegate { };

        /// <summary>
        /// Raised by btnViewLog_Click only when MelvadexConstants.TransferLog is not null.
        /// </summary>
        public event EventHandler<EventArgs> TransferLogExecuted = delegate { };

        /// <summary>
        /// Carries a three-element array: the mode at index 0, and the COM port and baud rate at 1
        /// and 2. The last two stay null when the RS232 group is disabled. The result reaches this
        /// view only if a subscriber updates the status label before returning.
        /// </summary>
        public event EventHandler<DataEventArgs<string[]>> CheckDeviceStatusExecuted = delegate { };

        /// <summary>
        /// Raised by btnRead_Click after the chosen settings are stored as defaults; the window
        /// then closes.
        /// </summary>
        public event EventHandler<EventArgs> ReadConfigurationExecuted = delegate { };

        /// <summary>
        /// Raised only on the read path, directly after ReadConfigurationExecuted returns.
        /// </summary>
        public event EventHandler<EventArgs> EnableBaseviewMenus = delegate { };

        #endregion

        #region Constructor

        public Transfer()
        {
            InitializeComponent();

            // Runs after InitializeComponent, so the skin is applied to a window whose XAML
            // content already exists.
            Infrastructure.Services.Skins.LoadSkin(this);

        }

        #endregion

        #region ITransfer Members

        /// <summary>
        /// ShowDialog blocks until the window closes, so the end-of-method log entry is written
        /// only after the dialog has been dismissed.
        /// </summary>
        public void ShowView()
        {
            try
            {
                Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

                // Set owner of current window for modal functioning
                this.Owner = Application.Current.MainWindow;

                this.LoadLocalizationStrings();

                // The Transfer button follows read mode here. A later selection of RS232 sets it
                // enabled again, so btnTransfer_Click checks IsReadMode on its own as well.
                if (MelvadexConstants.IsReadMode)
                {
                    this.btnTransfer.IsEnabled = false;
                }
                else
                {
                    this.btnTransfer.IsEnabled = true;
                }
                // Show View as a modal window

                this.ShowDialog();

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);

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
        /// Entries are compared with the name of MelvadexConstants.CommunicationMode.RS232, trimmed
        /// in some checks and untrimmed in others. An RS232 entry must equal that name exactly for
        /// every branch to treat it as RS232.
        /// </summary>
        public void LoadCommunicationMode(string[] communicationMode)
        {
            try
            {
                Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

                this.cmbCommunicationMode.ItemsSource = communicationMode;

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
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
        /// The selected port name is sent in the device check array and stored as the default port
        /// after a successful read or transfer.
        /// </summary>
        public void LoadComports(string[] comports)
        {
            try
            {
                Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

                this.cmbCOMPorts.ItemsSource = comports;

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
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
        /// LoadDefaultOptions selects by value, so ApplicationSettings.DefaultBaudRate has to be
        /// one of these exact strings to be preselected.
        /// </summary>
        public void LoadBaudRates(string[] baudRates)
        {
            try
            {
                Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

                this.cmbBaudRates.ItemsSource = baudRates;

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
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
        /// Must run after the three Load methods, since it selects items within the lists they set.
        /// </summary>
        public void LoadDefaultOptions()
        {
            try
            {
                Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
                // Convert takes a missing selection as empty instead of throwing.
                Convert.ToString(this.cmbCOMPorts.SelectedValue, CultureInfo.InvariantCulture);
                // The stored default is an index, not a value, so it depends on the mode list
                // keeping the same order between runs.
                this.cmbCommunicationMode.SelectedIndex = ApplicationSettings.DefaultCommunicationMode;
                // An empty stored port leaves the current port selection as it is.
                if (!String.IsNullOrEmpty(MelvadexConstants.DefaultComport))
                {
                    this.cmbCOMPorts.SelectedValue = MelvadexConstants.DefaultComport;    
                }
                this.cmbBaudRates.SelectedValue = ApplicationSettings.DefaultBaudRate;
                // Copies the selected list value back into MelvadexConstants, so later readers see
                // the rate the list actually holds.
                MelvadexConstants.DefaultBaudRate = this.cmbBaudRates.SelectedValue.ToString();
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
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
        /// Returns a Communication element only when RS232 is selected; any other mode, or any
        /// exception, returns null. Example result: &lt;Communication CommunicationMode="RS232"
        /// ComPort="COM3" BaudRate="9600" /&gt;.
        /// </summary>
        public XElement CommunicationInformation()
        {
            XElement comInfo = null;

            try
            {
                Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

                // The mode is trimmed before the comparison, so padded entries still match.
                if (this.cmbCommunicationMode.SelectedValue.ToString().Trim() == MelvadexConstants.CommunicationMode.RS232.ToString().ToUpper(CultureInfo.InvariantCulture))
                {
                    comInfo = new XElement("Communication",
                                                new XAttribute("CommunicationMode", this.cmbCommunicationMode.SelectedValue.ToString().Trim()),
                                                new XAttribute("ComPort", this.cmbCOMPorts.SelectedValue.ToString()),
                                                new XAttribute("BaudRate", this.cmbBaudRates.SelectedValue.ToString()));
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }

            return comInfo;
        }

        /// <summary>
        /// Only values above 100 are clamped. The bar width is a share of the background width:
        /// with a 300-wide background and 50 percent, the foreground becomes 150 wide and the text
        /// reads "50%".
        /// </summary>
        public void UpdateProgress(int completePercentage)
        {
            try
            {
                Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

                if (completePercentage >= 100)
                    completePercentage = 100;

                ProgressBarForeground.SetValue(FrameworkElement.WidthProperty, completePercentage * (ProgressBarBackground.Width / 100));
                ProgressText.SetValue(TextBlock.TextProperty, (completePercentage.ToString(CultureInfo.InvariantCulture)) + "%");
                ProgressBarForeground.Refresh();
                ProgressText.Refresh();
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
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
        /// The argument is a resource key, not display text. The label shows the localized string
        /// for it, and the Read and Transfer handlers compare that text with the string for
        /// IDS_Melvadex_LBL145 to decide whether the device is ready.
        /// </summary>
        public void UpdateStatus(string status)
        {
            try
            {
                Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
                lblStatus.Content = LocalizedStrings.GetResourceValues(status);
                lblStatus.Refresh();
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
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

        #endregion

        #region Private Variables
  
        /// <summary>
        /// These are the Win32 system menu Close command and the menu item flags that gray it out
        /// or enable it again.
        /// </summary>
        private const int SC_CLOSE = 0xF060;
        private const int MF_GRAYED = 0x1;
        private const int MF_ENABLED = 0x0;

        #endregion

        #region Load Strings

        /// <summary>
        /// Enables or Disables the X Close Button in Title bar
        /// </summary>
        /// <param name="enabled">0 for disable and 1 for enable</param>
        private void EnableDisableCloseButton(int enabled)
        {
            try
            {
                Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

                // The handle is read from the live window, so this is only meaningful once the
                // window has been shown. The click handlers call it while the dialog is open.
                WindowInteropHelper iop = new WindowInteropHelper(this);
                IntPtr hWnd = iop.Handle;

                // Any non-zero value enables the button, not only 1.
                if (enabled == 0)
                {
                    // GetSystemMenu with 0 returns the window's own system menu for changes.
                    // Graying its Close item also disables the title bar X.
                    NativeMethods.EnableMenuItem(NativeMethods.GetSystemMenu(hWnd, 0), SC_CLOSE, MF_GRAYED); // Disable button
                }
                else
                {
                    NativeMethods.EnableMenuItem(NativeMethods.GetSystemMenu(hWnd, 0), SC_CLOSE, MF_ENABLED); // Enable button
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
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
        /// Sets the window icon as well as the localized texts. Both happen in one try block, so a
        /// failure leaves any later labels with their XAML text.
        /// </summary>
        private void LoadLocalizationStrings()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                try
                {
                    Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

                    Icon progIcon = VersaCountXPProgramming.Properties.Resources.Melvadex7Segment;
                    // The icon is written into memory and rewound so that WPF can decode it as an
                    // image source.
                    progIcon.Save(ms);
                    progIcon.Dispose();
                    ms.Seek(0, System.IO.SeekOrigin.Begin);
                    // OnLoad makes the decoder read the whole stream now, so the frame stays valid
                    // after the using block disposes the stream.
                    this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(ms, System.Windows.Media.Imaging.BitmapCreateOptions.None, System.Windows.Media.Imaging.BitmapCacheOption.OnLoad);     

                    // Each text is replaced by the string for its resource key, with the XAML text
                    // passed as the second argument.
                    this.Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL23", this.Title.ToString());
                    lblBaudRates.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL54", lblBaudRates.Content.ToString());
                    lblCommunicationMode.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL33", lblCommunicationMode.Content.ToString());
                    lblComPort.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL56", lblComPort.Content.ToString());
                    btnTransfer.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL34", btnTransfer.Content.ToString());
                    btnCancel.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL116", btnCancel.Content.ToString());
                    btnViewLog.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL138", btnViewLog.Content.ToString());
                    btnRead.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL182", btnRead.Content.ToString());
                    lblMessage.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL183", lblMessage.Content.ToString());
                    Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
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

        #endregion

        #region Events Handlers

        /// <summary>
        /// Enables the COM port options only when RS232
        /// communication is selected
        /// </summary>
        private void cmbCommunicationMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

                // Selecting RS232 enables the port settings and runs a device check at once. Any
                // other mode clears the status and disables both Transfer and the port settings.
                if (this.cmbCommunicationMode.SelectedValue.ToString().Trim() == MelvadexConstants.CommunicationMode.RS232.ToString().ToUpper(CultureInfo.InvariantCulture))
                {
                    this.btnTransfer.IsEnabled = true;
                    this.grpRS232.IsEnabled = true;

                    this.CheckDeviceStatus();
                }
                else
                {
                    this.lblStatus.Content = null;
                    this.btnTransfer.IsEnabled = false;
                    this.grpRS232.IsEnabled = false;
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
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

        private void btnTransfer_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

                // In read mode nothing happens except the finally block, which resets the progress
                // display.
                if (!MelvadexConstants.IsReadMode)
                {
                    // The warning is shown before every transfer attempt, and the device is then
                    // checked afresh, so the readiness test below uses current data.
                    MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG69"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    this.CheckDeviceStatus();
                    // Readiness is judged only by the label text matching the localized
                    // IDS_Melvadex_LBL145. A subscriber that sets any other status stops the
                    // transfer silently.
                    if (lblStatus.Content.ToString() == LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL145"))
                    {
                        // An empty port selection raises IDS_Melvadex_MSG28, which the catch below
                        // shows in a message box and writes to the status label.
                        if (string.IsNullOrEmpty(this.cmbCOMPorts.SelectedValue.ToString()))
                        {
                            throw new MelvadexException("IDS_Melvadex_MSG28");
                        }
                        // Shows progress, grays the Close button and disables the whole window
                        // before the handlers run, so the user cannot start another action during
                        // the transfer.
                        this.canvasProgress.Visibility = Visibility.Visible;
                        this.EnableDisableCloseButton(0);
                        this.UpdateProgress(0);

                        this.IsEnabled = false;
                        this.TransferConfigurationExecuted(this, new EventArgs());
                        // Defaults are stored only after the transfer handlers return without
                        // throwing. A MelvadexException from a handler skips this and ends in the
                        // catch below.
                        ApplicationSettings.DefaultCommunicationMode = this.cmbCommunicationMode.SelectedIndex;
                        // This comparison is not trimmed, unlike the selection-changed check.
                        if (this.cmbCommunicationMode.SelectedValue.ToString() == MelvadexConstants.CommunicationMode.RS232.ToString())
                        {
                            ApplicationSettings.DefaultComPort = this.cmbCOMPorts.SelectedValue.ToString();
                            ApplicationSettings.DefaultBaudRate = this.cmbBaudRates.SelectedValue.ToString();
                            MelvadexConstants.DefaultComport = this.cmbCOMPorts.SelectedValue.ToString();
                            MelvadexConstants.DefaultBaudRate = this.cmbBaudRates.SelectedValue.ToString();
                        }
                        // The success text is set only when the transfer handler returns normally.
                        lblStatus.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG8");
                    }
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);

                MessageBox.Show(ex.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
                this.lblStatus.Content = ex.Melvadex772ErrorMessage;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
            finally
            {
                // Runs on every exit path, including read mode and not-ready results, restoring
                // the window to an idle, closable state.
                this.canvasProgress.Visibility = Visibility.Hidden;
                this.UpdateProgress(0);
                this.IsEnabled = true;
                this.EnableDisableCloseButton(1);
            }
        }

        /// <summary>
        /// Raises the log event only when a transfer log exists; otherwise IDS_Melvadex_MSG43 is
        /// shown as an information box.
        /// </summary>
        private void btnViewLog_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
                if (MelvadexConstants.TransferLog != null)
                {
                    this.TransferLogExecuted(this, new EventArgs());
                    // The current port is stored as the default only after the log handlers return
                    // without throwing.
                    MelvadexConstants.DefaultComport = this.cmbCOMPorts.SelectedValue.ToString();
                }
                else
                { 
                    throw new MelvadexException("IDS_Melvadex_MSG43");
                }
            }
            catch (MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);

                MessageBox.Show(ex.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Shared by window load, mode and port changes, and both action buttons.
        /// </summary>
        private void CheckDeviceStatus()
        {
            try
            {
                Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

                string[] communicationInformationToCheck = new string[3];

                // The status is first set to the checking text, so if no subscriber replaces it
                // the ready comparison in the callers fails.
                lblStatus.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL147");
                communicationInformationToCheck[0] = this.cmbCommunicationMode.SelectedValue.ToString();

                // The port and baud rate are sent only while the RS232 group is enabled; otherwise
                // indexes 1 and 2 stay null.
                if (this.grpRS232.IsEnabled)
                {
                    communicationInformationToCheck[1] = this.cmbCOMPorts.SelectedValue.ToString();
                    communicationInformationToCheck[2] = this.cmbBaudRates.SelectedValue.ToString();
                }

                this.CheckDeviceStatusExecuted(this, new DataEventArgs<string[]>(communicationInformationToCheck));
            }
            catch (MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);

                MessageBox.Show(ex.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

                // The status is cleared first so that the dialog never opens with a stale result.
                this.lblStatus.Content = null;
                this.CheckDeviceStatus();
            }
            catch (MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);

                MessageBox.Show(ex.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        #endregion

        #region Events Handlers

        private void cmbCOMPorts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

                // Each port change triggers a fresh device check, so the status always reflects
                // the selected port.
                this.CheckDeviceStatus();

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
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
        /// Unlike Transfer, this button has no read-mode check and no warning box. It stores the
        /// chosen settings as defaults before raising the read event.
        /// </summary>
        private void btnRead_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

                this.CheckDeviceStatus();
                // Uses the same label-text readiness test as btnTransfer_Click.
                if (lblStatus.Content.ToString() == LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL145"))
                {
                    if (string.IsNullOrEmpty(this.cmbCOMPorts.SelectedValue.ToString()))
                    {
                        throw new MelvadexException("IDS_Melvadex_MSG28");
                    }

                    this.canvasProgress.Visibility = Visibility.Visible;
                    this.EnableDisableCloseButton(0);
                    this.UpdateProgress(0);
                    this.IsEnabled = false;
                    ApplicationSettings.DefaultCommunicationMode = this.cmbCommunicationMode.SelectedIndex;
                    if (this.cmbCommunicationMode.SelectedValue.ToString() == MelvadexConstants.CommunicationMode.RS232.ToString())
                    {
                        ApplicationSettings.DefaultComPort = this.cmbCOMPorts.SelectedValue.ToString();
                        ApplicationSettings.DefaultBaudRate = this.cmbBaudRates.SelectedValue.ToString();
                        MelvadexConstants.DefaultComport = this.cmbCOMPorts.SelectedValue.ToString();
                        MelvadexConstants.DefaultBaudRate = this.cmbBaudRates.SelectedValue.ToString();   
                    }
                    this.ReadConfigurationExecuted(this, new EventArgs());
                    // The menu event is raised only if the read handlers return without throwing.
                    this.EnableBaseviewMenus(this, new EventArgs());
                    this.lblStatus.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG58");
                    // The window closes on success. The finally block still runs afterwards and
                    // resets the progress display.
                    this.Close();
                }
                else
                {
                    // When the device is not ready, the current status text is shown as the
                    // message and focus returns to Read so the user can retry.
                    MessageBox.Show(this.lblStatus.Content.ToString(), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    btnRead.Focus();
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);

                MessageBox.Show(ex.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
                this.lblStatus.Content = ex.Melvadex772ErrorMessage;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
            finally
            {
                this.canvasProgress.Visibility = Visibility.Hidden;
                this.UpdateProgress(0);
                this.IsEnabled = true;
                this.EnableDisableCloseButton(1);
            }
        }

        #endregion
    }
}

using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Infrastructure.Constants;
using Infrastructure.Services;
using Microsoft.Practices.Composite.Events;

namespace CybeLio.Views
{
    /// <summary>
    /// This class represents the View(XAML) for Transfer Function.
    /// </summary>
    public partial class Transfer : Window,ITransfer
    {
        #region CONSTANTS

        #region SC_CLOSE

        /// <summary>
        /// Win32 system-menu command for Close. Greying it disables the title-bar close button.
        /// </summary>
        private const int SC_CLOSE = 0xF060;

        #endregion

        #region MF_GRAYED

        /// <summary>
        /// Win32 menu flag passed to EnableMenuItem that greys the item and makes it unselectable.
        /// </summary>
        private const int MF_GRAYED = 0x00000001;

        #endregion

        #region MF_ENABLED

        /// <summary>
        /// Win32 menu flag that restores the Close item to a selectable state.
        /// </summary>
        private const int MF_ENABLED = 0x00000000;

        #endregion

        #endregion

        #region EVENT HANDLERS

        #region TransferConfigurationExecuted

        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check even
        /// when nobody has subscribed.
        /// </summary>
        public event EventHandler<EventArgs> TransferConfigurationExecuted = (e, i) => { };

        #endregion

        #region TransferLogExecuted

        public event EventHandler<EventArgs> TransferLogExecuted = (e, i) => { };

        #endregion

        #region CheckDeviceStatusExecuted

        public event EventHandler<DataEventArgs<string[]>> CheckDeviceStatusExecuted = (e, i) => { };

        #endregion

        #region ReadConfigurationExecuted

        public event EventHandler<EventArgs> ReadConfigurationExecuted = (e, i) => { };

        #endregion

        #region EnableBaseviewMenus

        public event EventHandler<EventArgs> EnableBaseviewMenus = (e, i) => { };

        #endregion

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Constructur for initialize components.
        /// </summary>
        public Transfer()
        {
            // The skin is loaded after InitializeComponent so the named controls exist when it is
            // applied.
            InitializeComponent();
            //Load Skin.
            Infrastructure.Services.Skins.LoadSkin(this);
        }


        #endregion

        #region METHODS

        /// <summary>
        /// Shows the Transfer view.
        /// </summary>
        public void ShowView()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Sets Owner to Mainwindow
                Owner = Application.Current.MainWindow;

                //Loads Localized string from resources file.
                LoadLocalizationStrings();

                //If Read or cancel Mode is Active trasnfer button will be disabled fro user to perform.
                if (MelvadexConstants.IsReadMode)
                    btnTransfer.IsEnabled = false;
                else
                    btnTransfer.IsEnabled = true;

                // ShowDialog blocks until the window closes, so the end-of-method log entry below
                // marks the dialog's closing. Owner must be set before this call for the
                // CenterOwner placement in the XAML to apply.
                ShowDialog();
                //Method End.
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            #region Method Level Exception Handling.

            catch (MelvadexException exc)
            {
                Logging.LogMessages(this, exc.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ERROR);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ERROR);
            }

            #endregion
        }

        /// <summary>
        /// This method loads CommunicationMode into CommunicationMode combobox.
        /// </summary>
        /// <param name="communicationMode"></param>
        public void LoadCommunicationMode(string[] communicationMode)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                cmbCommunicationMode.ItemsSource = communicationMode;

                //Method End.
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            #region Method Level Exception Handling.

            catch (MelvadexException exc)
            {
                Logging.LogMessages(this, exc.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ERROR);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ERROR);
            }

            #endregion
        }

        /// <summary>
        /// This method loads comports to cmbCOMPorts combobox.
        /// </summary>
        /// <param name="comports"></param>
        public void LoadComports(string[] comports)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                cmbCOMPorts.ItemsSource = comports;

                //Method End.
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            #region Method Level Exception Handling.

            catch (MelvadexException exc)
            {
                Logging.LogMessages(this, exc.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ERROR);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ERROR);
            }

            #endregion
        }

        /// <summary>
        /// LoadBaudRates
        /// </summary>
        /// <param name="baudRates"></param>
        public void LoadBaudRates(string[] baudRates)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                cmbBaudRates.ItemsSource = baudRates;

                //Method End.
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            #region Method Level Exception Handling.

            catch (MelvadexException exc)
            {
                Logging.LogMessages(this, exc.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ERROR);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ERROR);
            }

            #endregion
        }

        /// <summary>
        /// Load drefault Options
        /// </summary>
        public void LoadDefaultOptions()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                //Loads the default value for communication mode,comport and baudrate.
                // Setting the index raises cmbCommunicationMode_SelectionChanged straight away.
                // That handler enables or disables the RS232 group and may check the device with
                // whatever port and baud rate are selected at that moment.
                cmbCommunicationMode.SelectedIndex = ApplicationSettings.DefaultCommunicationMode;

                if (!String.IsNullOrEmpty(MelvadexConstants.DefaultComport))
                {
                    // A changed selection raises cmbCOMPorts_SelectionChanged, which checks the
                    // device again. With no stored default, the current port is kept.
                    cmbCOMPorts.SelectedValue = MelvadexConstants.DefaultComport;
                }

                cmbBaudRates.SelectedValue = ApplicationSettings.DefaultBaudRate;
                // Assigne the baudarate to global variable
                MelvadexConstants.DefaultBaudRate = cmbBaudRates.SelectedValue.ToString();
                //Method End.
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            #region Method Level Exception Handling.

            catch (MelvadexException exc)
            {
                Logging.LogMessages(this, exc.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ERROR);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ERROR);
            }

            #endregion
        }

        /// <summary>
        /// Gets the communication Information
        /// </summary>
        /// <returns></returns>
        public XElement CommunicationInformation()
        {
   
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            // This stays null when the mode is not RS232 or when a selection is missing (the
            // exception is caught and logged), so callers must handle null.
            XElement communicationInformation = null;
            try
            {
                //If ComminicationMode is RS232 the selected mode, comport and baudrate 
                //will be returned as communication data.
                if (cmbCommunicationMode.SelectedValue.ToString().Trim() == MelvadexConstants.CommunicationMode.RS232.ToString().ToUpper(CultureInfo.InvariantCulture))
                {
                    // For example, COM3 at 9600 gives <Communication CommunicationMode="RS232"
                    // ComPort="COM3" BaudRate="9600" />.
                    communicationInformation = new XElement("Communication",
                        new XAttribute("CommunicationMode", cmbCommunicationMode.SelectedValue.ToString().Trim()),
                        new XAttribute("ComPort", cmbCOMPorts.SelectedValue.ToString()),
                        new XAttribute("BaudRate", cmbBaudRates.SelectedValue.ToString()));
                }
                

                //Method End.
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            #region Method Level Exception Handling.

            catch (MelvadexException exc)
            {
                Logging.LogMessages(this, exc.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ERROR);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ERROR);
            }

            #endregion

            return communicationInformation;
        }

        #region UpdateProgress

        /// <summary>
        /// This method updates the ProgressBarForeground member of ProgressBarBackground showing the 
        /// current progress.
        /// </summary>
        /// <param name="completePercentage">Percentage of Progress</param>
        /// <returns>Void.</returns>
        public void UpdateProgress(int completePercentage)
        {

            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Anything at or above 100 is drawn as 100, so the bar never grows past the
                // background. For example, 120 gives 385 pixels and "100%".
                if (!(completePercentage < 100))
                {
                    completePercentage = 100;
                }
                // The width scales the 0 to 100 value onto the background rectangle. With the
                // 385-pixel background, 40 gives 40 * 3.85 = 154 pixels.
                ProgressBarForeground.SetValue(WidthProperty, completePercentage * (ProgressBarBackground.Width / 100));
                ProgressText.SetValue(TextBlock.TextProperty,
                                      completePercentage.ToString(CultureInfo.InvariantCulture) + "%");
                //Update the controls to execute pending commands.
                ProgressBarForeground.Refresh();
                ProgressText.Refresh();
                //Method End.
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            #region Method Level Exception Handling.

            catch (MelvadexException exc)
            {
                Logging.LogMessages(this, exc.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ERROR);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ERROR);
            }

            #endregion
        }

        #endregion

        #region UpdateStatus

        /// <summary>
        /// This method will updates the label control(lblStatus) for various success and fail message that user need to view.
        /// </summary>
        /// <param name="status">Message status</param>
        /// <returns>Void.</returns>
        public void UpdateStatus(string status)
        {
            // status is a resource key, not display text; the label shows its localized value.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                //Gets the status from resource file.
                lblStatus.Content = LocalizedStrings.GetResourceValues(status);
                //Update the controls to execute pending commands.
                lblStatus.Refresh();
                //Method End.
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            #region Method Level Exception Handling.

            catch (MelvadexException exc)
            {
                Logging.LogMessages(this, exc.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ERROR);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ERROR);
            }

            #endregion
        }

        #endregion

        #region EnableDisableCloseButton

        /// <summary>
        /// This methosd will enable or disable the close (X) button from Operation window. 
        /// if enabled = 0 it will disable if enabled != 0 it will enable.
        /// </summary>
        /// <param name="enabled">if 0 disable. if !0 enable</param>
        /// <returns>Void.</returns>
        private void EnableDisableCloseButton(int enabled)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // The handle is only non-zero once the window has a native window. This method is
                // only called from button handlers, which run after the dialog is shown.
                var hWindow = new WindowInteropHelper(this);
                var hWnd = hWindow.Handle;
                //If 0 disable else enable the close button.
                if (enabled == 0)
                    NativeMethods.EnableMenuItem(NativeMethods.GetSystemMenu(hWnd, 0), SC_CLOSE, MF_GRAYED);
                else
                    NativeMethods.EnableMenuItem(NativeMethods.GetSystemMenu(hWnd, 0), SC_CLOSE, MF_ENABLED);

                //Method End.
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);

            }
            #region Method Level Exception Handling.

            catch (MelvadexException exc)
            {
                Logging.LogMessages(this, exc.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ERROR);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ERROR);
            }

            #endregion
        }

        #endregion

        
        #region LoadLocalizationStrings

        /// <summary>
        /// Loads the localization strings from resource file.
        /// </summary>
        private void LoadLocalizationStrings()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            MemoryStream str = null;
            try
            {
                //Sets the form Icon.
                var bitmap = Properties.Resources.Melvadex7Segment;

                str = new MemoryStream();
                bitmap.Save(str);
                bitmap.Dispose();
                // Save leaves the stream position at the end. Without rewinding,
                // BitmapFrame.Create would start reading after the image data.
                str.Seek(0, SeekOrigin.Begin);
                Icon = BitmapFrame.Create(str, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                //Sets the form Title.
                Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL23", Title.ToString());
                lblBaudRates.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL54", lblBaudRates.Content.ToString());
                lblCommunicationMode.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL33", lblCommunicationMode.Content.ToString());
                lblComPort.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL56", lblComPort.Content.ToString());
                btnTransfer.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL34", btnTransfer.Content.ToString());
                btnCancel.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL116", btnCancel.Content.ToString());
                btnViewLog.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL138", btnViewLog.Content.ToString());
                btnRead.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL182", btnRead.Content.ToString());
                lblMessage.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL183", lblMessage.Content.ToString());

                //Method End.
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            #region Method Level Exception Handling.

            catch (MelvadexException exc)
            {
                Logging.LogMessages(this, exc.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ERROR);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ERROR);
            }

            #endregion

            finally
            {
                str.Dispose();
            }
        }

        #endregion

        #endregion
        #region EVENT PROCEDURE

        /// <summary>
        /// This procedure is called when the selected value in combobox changes.
        /// If the communications mode is RS232 only the comport combobox is enabled else diasbled.
        /// </summary>
        /// <param name="sender">source</param>
        /// <param name="e">event.</param>
        /// <returns>Void</returns>
        private void cmbCommunicationMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                if (cmbCommunicationMode.SelectedValue.ToString().Trim() == MelvadexConstants.CommunicationMode.RS232.ToString().ToUpper(CultureInfo.InvariantCulture))
                {
                    btnTransfer.IsEnabled = true;
                    grpRS232.IsEnabled = true;
                    // The group is enabled on the line above first because CheckDeviceStatus only
                    // sends the port and baud rate while grpRS232 is enabled.
                    CheckDeviceStatus();
                }
                else
                {
                    // For other modes the status is cleared and Transfer is disabled, so no
                    // connected text remains from an earlier RS232 check.
                    lblStatus.Content = null;
                    btnTransfer.IsEnabled = false;
                    grpRS232.IsEnabled = false;
                }

                //Method End.
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            #region Method Level Exception Handling.

            catch (MelvadexException exc)
            {
                Logging.LogMessages(this, exc.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ERROR);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ERROR);
            }

            #endregion
        }

        #region btnTransfer_Click

        /// <summary>
        /// Checks the device connection and raises the transfer of the configuration.
        /// </summary>
        /// <param name="sender">Source</param>
        /// <param name="e">Event.</param>
        /// <returns>Void.</returns>
        private void btnTransfer_Click(object sender, RoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Picking RS232 re-enables btnTransfer even in read mode, so read mode is checked
                // again here. In read mode a click does nothing.
                if (!MelvadexConstants.IsReadMode)
                {
                    //Displays warning messages regarding transfer. If user clicks OK button transfer will happen.
                    MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG69"),
                                    LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK,
                                    MessageBoxImage.Exclamation);

                    // The device is checked again after the warning box, so the decision below
                    // uses the connection state at this moment.
                    CheckDeviceStatus();

                    //If communication is established trasnfer will initate.
                    if (lblStatus.Content.ToString() == LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL145"))
                    {
                        //If Com post combobox is empty throw exception.
                        if (String.IsNullOrEmpty(cmbCOMPorts.SelectedValue.ToString()))
                            throw new MelvadexException("IDS_Melvadex_MSG28");

                        //Clears the data before transmission.
                        canvasProgress.Visibility = Visibility.Visible;
                        EnableDisableCloseButton(0);
                        UpdateProgress(0);
                        IsEnabled = false;

                        // Handlers run synchronously on the UI thread. The progress canvas, the
                        // greyed close button and the disabled window must therefore be set before
                        // this call so they are in effect while the handlers run. If a handler
                        // throws, saving the defaults and setting the success status below are
                        // skipped, and the catch block reports the error.
                        TransferConfigurationExecuted(this, new EventArgs());

                        //Saves the value if edited by user.
                        ApplicationSettings.DefaultCommunicationMode = cmbCommunicationMode.SelectedIndex;
                        if (cmbCommunicationMode.SelectedValue.ToString() == MelvadexConstants.CommunicationMode.RS232.ToString())
                        {
                            ApplicationSettings.DefaultComPort = cmbCOMPorts.SelectedValue.ToString();
                            ApplicationSettings.DefaultBaudRate = cmbBaudRates.SelectedValue.ToString();
                            MelvadexConstants.DefaultComport = cmbCOMPorts.SelectedValue.ToString();
                            MelvadexConstants.DefaultBaudRate = cmbBaudRates.SelectedValue.ToString();
                        }                        

                        //Once the transfer is complete, set the status message accordingly.
                        lblStatus.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG8");                        
                    }
                }
                //Method End.
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            #region Method Level Exception Handling.

            catch (MelvadexException exc)
            {
                Logging.LogMessages(this, exc.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ERROR);
                // A MelvadexException is shown to the user and also left in lblStatus. Other
                // exceptions are only logged.
                MessageBox.Show(exc.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"),
                                MessageBoxButton.OK, MessageBoxImage.Error);
                lblStatus.Content = exc.Melvadex772ErrorMessage;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ERROR);
            }

            #endregion
            finally
            {
                // This runs on success and failure alike, undoing the four steps taken before the
                // event so the dialog is usable and closable again.
                canvasProgress.Visibility = Visibility.Hidden;
                UpdateProgress(0);
                IsEnabled = true;
                EnableDisableCloseButton(1);
            }
        }

        #endregion

        #region btnViewLog_Click

        /// <summary>
        /// Shows the communication log data.
        /// </summary>
        /// <param name="sender">Source</param>
        /// <param name="e">Event.</param>
        /// <returns>Void.</returns>
        private void btnViewLog_Click(object sender, RoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                //if Translog contains value open select comport view and data log is loaded to the window.
                if (MelvadexConstants.TransferLog != null)
                {
                    if (TransferLogExecuted != null) TransferLogExecuted(this, new EventArgs());
                    // This is stored after the log handlers have run, so they still see the
                    // previous DefaultComport. If no COM port is selected, the handlers have
                    // already run and the exception is only logged.
                    MelvadexConstants.DefaultComport = cmbCOMPorts.SelectedValue.ToString();
                }
                else
                    throw new MelvadexException("IDS_Melvadex_MSG43");
            }
            #region Method Level Exception Handling.

            catch (MelvadexException exc)
            {
                Logging.LogMessages(this, exc.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ERROR);
                MessageBox.Show(exc.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"),
                                MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ERROR);
            }

            #endregion
        }

        #endregion

        #region CheckDeviceIsConnected

        /// <summary>
        /// Checks whether the device is connected to com port or not.
        /// </summary>
        /// <returns>Void.</returns>
        private void CheckDeviceStatus()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Slot 0 holds the mode, slot 1 the COM port and slot 2 the baud rate. Slots 1 and
                // 2 stay null when the RS232 group is disabled, so handlers must accept nulls
                // there.
                var information = new string[3];

                //Displays message that device is not connected.
                lblStatus.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL147");

                // The status was just reset to not-connected, so the callers' LBL145 comparison
                // fails unless a handler reports a connection. If the mode combobox has no
                // selection, this line throws before the event is raised, and the status stays
                // not-connected.
                information[0] = cmbCommunicationMode.SelectedValue.ToString();
                //If communication mode is RS232 comport and baudrate values wiil be passed to arguments.
                if (grpRS232.IsEnabled)
                {
                    information[1] = cmbCOMPorts.SelectedValue.ToString();
                    information[2] = cmbBaudRates.SelectedValue.ToString();
                }
                //If device is connected status message will display that it is CONNECTED.
                CheckDeviceStatusExecuted(this, new DataEventArgs<string[]>(information));
            }
            #region Method Level Exception Handling.

            catch (MelvadexException exc)
            {
                Logging.LogMessages(this, exc.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ERROR);
                MessageBox.Show(exc.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"),
                                MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ERROR);
            }

            #endregion
        }

        #endregion

        #region Window_Loaded

        /// <summary>
        /// Excutes when the form is loaded, checks device status.
        /// </summary>
        /// <param name="sender">source</param>
        /// <param name="e">Event.</param>
        /// <returns>Void.</returns>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires once the window is first shown, so the device is checked even if no
            // selection change has triggered a check.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                //Sets the values to lblStatus.
                lblStatus.Content = null;
                //Checks whehther device is connected or not and passess the appropriate has message status to lblStatus.
                CheckDeviceStatus();
            }
            #region Method Level Exception Handling.

            catch (MelvadexException exc)
            {
                Logging.LogMessages(this, exc.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ERROR);
                MessageBox.Show(exc.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ERROR);
            }

            #endregion
        }


        #endregion


        #region cmbCOMPorts_SelectionChanged

        /// <summary>
        /// This event will execute when there is a change in the  combobox.
        /// </summary>
        /// <param name="sender">Source</param>
        /// <param name="e">Event.</param>
        /// <returns>Void.</returns>
        private void cmbCOMPorts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Every COM port change, including ones made in code such as in
                // LoadDefaultOptions, reruns the device check.
                CheckDeviceStatus();
                //Method End.
                Logging.EndMethod(this, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            }
            #region Method Level Exception Handling.

            catch (MelvadexException exc)
            {
                Logging.LogMessages(this, exc.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ERROR);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ERROR);
            }

            #endregion
        }

        #endregion

        #region btnRead_Click

        /// <summary>
        /// Checks the device connection and raises the read of the configuration with the 
        /// settings selected by user.
        /// </summary>
        /// <param name="sender">Source</param>
        /// <param name="e">Event.</param>
        /// <returns>Void.</returns>
        private void btnRead_Click(object sender, RoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // The device is checked again on every read so the decision below uses the current
                // connection state.
                CheckDeviceStatus();
                //If communication established read operation proceds.
                if (lblStatus.Content.ToString() == LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL145"))
                {
                    //If Com post combobox is empty throw exception.
                    if (String.IsNullOrEmpty(cmbCOMPorts.SelectedValue.ToString()))
                        throw new MelvadexException("IDS_Melvadex_MSG28");

                    //Clears the data before transmission.
                    canvasProgress.Visibility = Visibility.Visible;
                    EnableDisableCloseButton(0);
                    UpdateProgress(0);
                    IsEnabled = false;

                    //Saves the value if edited by user.
                    ApplicationSettings.DefaultCommunicationMode = cmbCommunicationMode.SelectedIndex;
                    // Unlike the transfer path, the defaults are saved before the read event is
                    // raised, so they persist even if the read fails.
                    if (cmbCommunicationMode.SelectedValue.ToString() ==
                        MelvadexConstants.CommunicationMode.RS232.ToString())
                    {
                        ApplicationSettings.DefaultComPort = cmbCOMPorts.SelectedValue.ToString();
                        ApplicationSettings.DefaultBaudRate = cmbBaudRates.SelectedValue.ToString();
                        MelvadexConstants.DefaultComport = cmbCOMPorts.SelectedValue.ToString();
                        MelvadexConstants.DefaultBaudRate = cmbBaudRates.SelectedValue.ToString();
                    }

                    ReadConfigurationExecuted(this, new EventArgs());
                    // The base view menus are enabled only if the read handlers returned without
                    // throwing.
                    EnableBaseviewMenus(this, new EventArgs());

                    //Once the read is complete, set the status message accordingly.
                    lblStatus.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG58");
                    // The dialog closes only after a successful read, which lets ShowDialog in
                    // ShowView return. On failure it stays open for another attempt.
                    Close();
                }
                else
                {
                    // When not connected, the current status text is shown and focus returns to
                    // Read so the user can retry.
                    MessageBox.Show(lblStatus.Content.ToString(), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"),
                                    MessageBoxButton.OK, MessageBoxImage.Information);
                    btnRead.Focus();
                }


                //Method End.
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            #region Method Level Exception Handling.

            catch (MelvadexException exc)
            {
                Logging.LogMessages(this, exc.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ERROR);
                MessageBox.Show(exc.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"),
                                MessageBoxButton.OK, MessageBoxImage.Error);
                lblStatus.Content = exc.Melvadex772ErrorMessage;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ERROR);
            }

            #endregion
            finally
            {
                canvasProgress.Visibility = Visibility.Hidden;
                UpdateProgress(0);
                IsEnabled = true;
                EnableDisableCloseButton(1);
            }
        }

        #endregion

        #endregion


    }
}

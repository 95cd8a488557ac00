/*
 * Connects the programming view to the device and configuration services through aggregator
 * events. The constructor subscribes ten handlers and also hooks three view events. These handlers
 * pull data from the view and hand it to FunctionService, ConfigurationService or the controller.
 * The public methods load function codes, read a device configuration, or open a file. State is
 * shared through static MelvadexConstants fields, including CurrentCounter, CurrentTimeUnit,
 * CurrentDecimalPoint, IsConfigurationModified, DeviceSerialNo and TotalDevicesConnectedToSystem.
 * Aggregator subscriptions must be removed through OnRemoveSubscriptions, which runs when the view
 * raises RemoveSubscriptions or when OpenConfiguration, ReadConfiguration or
 * OnCheckConfigurationModified hits a MelvadexException.
 */
namespace VersaCountXPProgramming.Views
{
    using System;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Xml.Linq;
    using Infrastructure.Constants;
    using Infrastructure.Services;
    using Microsoft.Practices.Composite.Events;
    using VersaCountXPProgramming.Controller;
    using VersaCountXPProgramming.Services;
    using MelvadexException = Infrastructure.Services.MelvadexException;  

    /// <summary>
    /// Provides a presentation for programming View.
    /// </summary>
   public class ProgrammingPresenter
    {
        #region Constructor

        /// <summary>
        ///  Initializes a new instance of the ProgrammingPresenter class
        /// </summary>
        /// <param name="view">View</param>
        /// <param name="eventAggregator">Event Aggregator reference</param>
        /// <param name="configurationService">Configuration Service reference</param>
        /// <param name="functionService">Function Code Service reference</param>
        /// <param name="controller">The Controller reference</param>
        /// <param name="commonService">Common Service reference</param>
        public ProgrammingPresenter(
            IProgramming view,
            IEventAggregator eventAggregator,
            IConfigurationService configurationService,
            IFunctionService functionService,
            IProgrammingController controller,
            ICommonService commonService)
        {
            this.View = view;
            this.ConfigurationService = configurationService;
            this.FunctionService = functionService;
            this.EventAggregator = eventAggregator;
            this.Controller = controller;
            this.CommonService = commonService;

            // The true argument asks the aggregator to keep strong references to these handlers.
            // The presenter therefore stays reachable until each handler is unsubscribed in
            // OnRemoveSubscriptions, and every Subscribe here needs a matching Unsubscribe there.
            this.EventAggregator.GetEvent<EventNames.LanguageChange>().Subscribe(this.OnLanguageChange, true);
            this.EventAggregator.GetEvent<EventNames.SkinChange>().Subscribe(this.OnSkinChange, true);
            this.EventAggregator.GetEvent<EventNames.SaveXpsDocument>().Subscribe(this.OnSaveXpsDocument, true);
            this.EventAggregator.GetEvent<EventNames.PrintSummaryDocument>().Subscribe(this.OnPrintDocument, true);
            this.EventAggregator.GetEvent<EventNames.SaveConfiguration>().Subscribe(this.OnSaveConfiguration, true);
            this.EventAggregator.GetEvent<EventNames.TransferFunctionCodePresetPrescaler>().Subscribe(
                this.OnTransferFunctionCodePresetPrescaler, true);
            this.EventAggregator.GetEvent<EventNames.CheckConfigurationModified>().Subscribe(
                this.OnCheckConfigurationModified, true);
            this.EventAggregator.GetEvent<EventNames.ValidatePresetPrescalerUserTimes>().Subscribe(
                this.OnValidatePresetPrescalerUserTimes, true);
            this.EventAggregator.GetEvent<EventNames.SaveGlobalFile>().Subscribe(this.OnSaveGlobalFile, true);
            this.EventAggregator.GetEvent<EventNames.CheckMultipleDevicesConnected>().Subscribe(
                this.OnCheckMultipleDevicesConnected, true);
            // These three view events are wired through lambdas and are not detached by
            // OnRemoveSubscriptions.
            this.View.RemoveSubscriptions += (sender, e) => this.OnRemoveSubscriptions();
            this.View.Counterchange += (sender, e) => this.OnCounterChange(e);
            this.View.CheckDevicesConnected += (sender, e) => this.CheckMultipleDevicesConnected();
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the View
        /// </summary>
        public IProgramming View { get; set; }

        /// <summary>
        /// Gets or sets the Event Aggregator
        /// </summary>
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Gets or sets the ConfigurationService
        /// </summary>
        public IConfigurationService ConfigurationService { get; set; }

        /// <summary>
        /// Gets or sets the FunctionService
        /// </summary>
        public IFunctionService FunctionService { get; set; }

        /// <summary>
        /// Gets or sets the Controller
        /// </summary>
        public IProgrammingController Controller { get; set; }

        /// <summary>
        /// Gets or Sets the Common Service
        /// </summary>
        public ICommonService CommonService { get; set; }
        #endregion

        #region Protected Methods

        /// <summary>
        /// This method counts the devices connected on the available COM ports
        /// and reads the serial number when exactly one device is found
        /// </summary>
        private void CheckMultipleDevicesConnected()
        {
            // Probes every listed COM port with the same communication mode and baud rate and
            // counts the ports that answer. The result goes to TotalDevicesConnectedToSystem, and
            // the device serial number is read only when exactly one device is found.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                string[] comPorts = this.CommonService.LoadComports();
                // Only the first entry of the mode and baud-rate lists is used. An empty list
                // throws IndexOutOfRangeException, which the generic catch logs after clearing
                // DeviceSerialNo.
                string[] communicationMode = this.CommonService.LoadCommunicationMode();
                string[] baudRates = this.CommonService.LoadBaudRates();
                // The array is laid out as [mode, port, baud] and reused for every probe, with
                // only slot 1 overwritten per port.
                string[] deviceData = new string[3];
                string comPort = string.Empty;
                int totalDevicesConnected = 0;
                deviceData[0] = communicationMode[0];
                deviceData[2] = baudRates[0];
                // After the loop, comPort holds the last port that answered. For example, with
                // COM1, COM3 and COM4 listed and only COM3 answering, the total is 1 and comPort
                // is COM3.
                foreach (string portNo in comPorts)
                {
                    deviceData[1] = portNo;
                    if (this.ConfigurationService.CheckDeviceStatus(deviceData))
                    {
                        totalDevicesConnected++;
                        comPort = portNo;
                    }
                }

                // The count is published even when no serial number is read, so other code can
                // tell zero devices apart from several.
                MelvadexConstants.TotalDevicesConnectedToSystem = totalDevicesConnected;
                // With zero or two or more devices, or with the read flag off, DeviceSerialNo is
                // not touched on this path and keeps whatever it held before.
                if ((MelvadexConstants.IsReadDeviceSerialNumber) && (totalDevicesConnected == 1))
                {
                    // Slot 1 must be reset because after the loop it holds the last port probed
                    // (COM4 in the example above), not the one that answered.
                    deviceData[1] = comPort;
                    MelvadexConstants.DeviceSerialNo = this.ConfigurationService.ReadDeviceSerialNumber(deviceData);
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEx)
            {
                // A failed probe or read clears the serial number so a stale value is not
                // reported. MelvadexException is rethrown to the caller, while other exceptions
                // are only logged.
                MelvadexConstants.DeviceSerialNo = string.Empty;
                Logging.LogMessages(this, tEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                MelvadexConstants.DeviceSerialNo = string.Empty;
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Handle the counter change event
        /// </summary>
        /// <param name="e">data event arguments</param>
        private void OnCounterChange(DataEventArgs<int> e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // Forwards the counter number chosen in the view to the aggregator's Counterchange
                // event; this presenter does not subscribe to that event itself.
                this.EventAggregator.GetEvent<EventNames.Counterchange>().Publish(e.Value);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEx)
            {
                Logging.LogMessages(this, tEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Handles the save data in Global file event for common view model
        /// </summary>
        /// <param name="e">Event arguments</param>
        private void OnSaveGlobalFile(EventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // The global file gets the same element that the transfer handler builds from the
                // view.
                XElement globalFile = this.View.TransferFunctionCodePresetPrescaler();
                this.ConfigurationService.WriteToGlobalFile(globalFile);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEx)
            {
                Logging.LogMessages(this, tEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Handles the Validate PresetPrescaler and UserTimes event
        /// of the View
        /// </summary>
        /// <param name="e">EventArgs</param>
        private void OnValidatePresetPrescalerUserTimes(EventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // If validation fails, the modified flag is cleared and a MelvadexException
                // carrying a resource key is thrown. The catch below logs it and rethrows it to
                // the publisher, and UpdatePresetValues is skipped.
                if (!this.View.ValidatePresetPrescalerUserTimes())
                {
                    MelvadexConstants.IsConfigurationModified = false;
                    throw new MelvadexException(@"IDS_Melvadex_MSG44");
                }

                this.View.UpdatePresetValues();
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEx)
            {
                Logging.LogMessages(this, tEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Handles the Connect Device event
        /// </summary>
        /// <param name="e">EventArgs</param>
        private void OnCheckMultipleDevicesConnected(EventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // CheckMultipleDevicesConnected already logs its own errors. A MelvadexException
                // is therefore logged a second time here and rethrown, while other exceptions are
                // handled inside it and never reach this catch.
                this.CheckMultipleDevicesConnected();
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEx)
            {
                Logging.LogMessages(this, tEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This method changes the language of the window
        /// </summary>
        /// <param name="language">Language to change</param>
        private void OnLanguageChange(string language)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // The language argument is not passed on, because the view reloads its language
                // resources by itself.
                this.View.LoadLanguages();
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEx)
            {
                Logging.LogMessages(this, tEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This method removes the event subscriptions of the presenter
        /// </summary>
        private void OnRemoveSubscriptions()
        {
            // Each line undoes one Subscribe from the constructor and must use the same method
            // group so the aggregator can match the handler.
            this.EventAggregator.GetEvent<EventNames.LanguageChange>().Unsubscribe(this.OnLanguageChange);
            this.EventAggregator.GetEvent<EventNames.SkinChange>().Unsubscribe(this.OnSkinChange);
            this.EventAggregator.GetEvent<EventNames.SaveXpsDocument>().Unsubscribe(this.OnSaveXpsDocument);
            this.EventAggregator.GetEvent<EventNames.PrintSummaryDocument>().Unsubscribe(this.OnPrintDocument);
            this.EventAggregator.GetEvent<EventNames.SaveConfiguration>().Unsubscribe(this.OnSaveConfiguration);
            this.EventAggregator.GetEvent<EventNames.TransferFunctionCodePresetPrescaler>().Unsubscribe(
                this.OnTransferFunctionCodePresetPrescaler);
            this.EventAggregator.GetEvent<EventNames.CheckConfigurationModified>().Unsubscribe(
                this.OnCheckConfigurationModified);
            this.EventAggregator.GetEvent<EventNames.ValidatePresetPrescalerUserTimes>().Unsubscribe(
                this.OnValidatePresetPrescalerUserTimes);
            this.EventAggregator.GetEvent<EventNames.SaveGlobalFile>().Unsubscribe(this.OnSaveGlobalFile);
            this.EventAggregator.GetEvent<EventNames.CheckMultipleDevicesConnected>().Unsubscribe(
                this.OnCheckMultipleDevicesConnected);
        }

        /// <summary>
        /// Handles the save configuration event from the view
        /// </summary>
        /// <param name="fileName">File Name to save</param>
        private void OnSaveConfiguration(string fileName)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // The snapshot is taken before validation. If validation fails, nothing is written
                // and OpenedConfiguration keeps the previously saved state.
                XElement modifiedConfiguration = this.View.SaveConfiguration();
                if (!this.View.ValidatePresetPrescalerUserTimes())
                {
                    MelvadexConstants.IsConfigurationModified = false;
                    throw new MelvadexException(@"IDS_Melvadex_MSG44");
                }

                // OpenedConfiguration is updated only after a successful save, so
                // OnCheckConfigurationModified compares the view against what is on disk. Unlike
                // most handlers here, both catches below rethrow, so the publisher always sees a
                // failure.
                this.FunctionService.SaveConfiguration(fileName, modifiedConfiguration);
                this.View.OpenedConfiguration = modifiedConfiguration;
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEx)
            {
                Logging.LogMessages(this, tEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }

        /// <summary>
        /// Handles the Transfer Function code, Preset Prescaler event
        /// </summary>
        /// <param name="e">Event arguments</param>
        private void OnTransferFunctionCodePresetPrescaler(EventArgs e)
        {
            XElement userConfiguration = null;
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // Errors in building or transferring the configuration are only logged, never
                // rethrown, so the event publisher cannot tell the transfer failed.
                userConfiguration = this.View.TransferFunctionCodePresetPrescaler();
                this.Controller.ShowTransfer(userConfiguration);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEx)
            {
                Logging.LogMessages(this, tEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This method handles the summary report event from the view
        /// </summary>
        /// <param name="e">Event argument</param>
        private void OnSaveXpsDocument(EventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // A new PrintDialog is created and passed in without being shown.
                FixedDocument document = this.View.ProgrammingFixedDocument(new PrintDialog());
                // DoEvents processes pending Windows Forms messages before the summary report is
                // handed to the controller.
                System.Windows.Forms.Application.DoEvents();
                this.Controller.ShowSummaryReport(document);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEx)
            {
                Logging.LogMessages(this, tEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This method handles the summary report Print event 
        /// from the view
        /// </summary>
        /// <param name="e">Event argument</param>
        private void OnPrintDocument(EventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                PrintDialog printDialog = new PrintDialog();
                // WPF's PrintDialog.ShowDialog returns false on cancel, in which case nothing is
                // printed and no status message is posted.
                if (printDialog.ShowDialog().Value)
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    System.Windows.Forms.Application.DoEvents();
                    // The progress window gets its own STA thread because WPF windows require STA,
                    // and this thread stays busy inside PrintDocument until printing returns.
                    Thread progressingThread = new Thread(this.ShowProgress);
                    progressingThread.SetApartmentState(ApartmentState.STA);
                    // The argument is a resource key, which ShowProgress passes unchanged to
                    // ProgressWindow.
                    progressingThread.Start("IDS_Melvadex_LBL143");

                    try
                    {
                        DocumentViewer viewer = new DocumentViewer();
                        viewer.Document = this.View.ProgrammingFixedDocument(printDialog);
                        printDialog.PrintDocument(viewer.Document.DocumentPaginator, "XPS Printing Job");
                    }
                    finally
                    {
                        // The progress thread may already have ended if its window was closed.
                        // Otherwise it is aborted once printing has returned or failed.
                        if (progressingThread.IsAlive)
                        {
                            progressingThread.Abort();
                        }
                    }

                    // The cursor reset and the completion message run only after a successful
                    // print. If printing fails, the finally block stops the progress thread first,
                    // and then the catches below reset the cursor.
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    this.EventAggregator.GetEvent<EventNames.StatusBarUpdate>().Publish(LocalizedStrings.GetResourceValues(@"IDS_Melvadex_LBL144"));
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEx)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, tEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This Method Displays the progress window while Printing
        /// </summary>
        /// <param name="parameter">Parameter to display in progress window</param>
        public void ShowProgress(object parameter)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // A null parameter raises NullReferenceException here, which is only logged.
                // ShowDialog blocks this thread until the window closes or the thread is aborted.
                // An abort raises ThreadAbortException, which the generic catch logs before the
                // runtime raises it again at the end of that catch.
                string statusText = parameter.ToString();
                ProgressWindow progressWindow = new ProgressWindow(statusText);
                progressWindow.ShowDialog();
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEx)
            {
                Logging.LogMessages(this, tEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This method changes the skin of the windows
        /// </summary>
        /// <param name="skin">Skin to change</param>
        private void OnSkinChange(string skin)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // The skin name is passed to the view unchanged, and the view applies it.
                this.View.LoadSkin(skin);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEx)
            {
                Logging.LogMessages(this, tEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }  

        /// <summary>
        /// Open the selected configuration
        /// </summary>
        /// <param name="configurationFile"> configuration File</param>
        public void OpenConfiguration(string configurationFile)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // The service turns the file path into a configuration object that the view then
                // displays.
                var configuration = this.ConfigurationService.OpenConfiguration(configurationFile);
                this.View.OpenConfiguration(configuration);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEx)
            {
                // A MelvadexException detaches this presenter from all aggregator events before it
                // is rethrown. Other exceptions leave the subscriptions in place.
                this.OnRemoveSubscriptions();
                Logging.LogMessages(this, tEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This method reads the configuration from the XPCounter
        /// </summary>
        public void ReadConfiguration(int counterId)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
               
                // Builds a "Device" wrapper holding function codes, preset/prescaler values and
                // user times, in that order, as input for reading from the device.
                XElement tempElement = new XElement("Device");
                XElement functionElements = this.FunctionService.LoadFunctionsAndValues(counterId);
                XElement presetPrescalerElements =
                    this.FunctionService.LoadPresetPrescaler();
                XElement userTimesElements =
                    this.FunctionService.LoadUserTimes();
                tempElement.Add(functionElements);
                tempElement.Add(presetPrescalerElements);
                tempElement.Add(userTimesElements);
                
                // CurrentCounter is set before the view and configuration service are called, so
                // they run with the new counter. Unlike LoadFunctions, this path does not refresh
                // CurrentDecimalPoint or CurrentTimeUnit.
                MelvadexConstants.CurrentCounter = counterId;
                this.View.LoadFunctionCodes(functionElements);
                // The device read fills the service from the wrapper first; ReadConfiguration then
                // returns the configuration for this counter, which is pushed into the view.
                this.ConfigurationService.ReadConfigurationFromDevice(tempElement);
                var configuration = this.ConfigurationService.ReadConfiguration(counterId);
                this.View.UpdateConfiguration(configuration);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEx)
            {
                // As in OpenConfiguration, only a MelvadexException removes the subscriptions
                // before being rethrown.
                this.OnRemoveSubscriptions();
                Logging.LogMessages(this, tEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This method reads the functionsCodes and its values from XP counter
        /// </summary>
        public void LoadFunctions(int counterId)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                XElement functionCodes = this.FunctionService.LoadFunctionsAndValues(counterId);
                // CurrentCounter must be set before UpdateDecimalPointAndTimeUnit, because that
                // method branches on it; swapping these lines would apply the previous counter's
                // rules. Every exception, including MelvadexException, is logged and rethrown
                // without removing subscriptions.
                MelvadexConstants.CurrentCounter = counterId;
                this.UpdateDecimalPointAndTimeUnit(functionCodes);
                this.View.LoadFunctionCodes(functionCodes);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }

        /// <summary>
        /// Reads display settings from a Functions/Function list whose entries carry Code and
        /// CurrentValue attributes. For the timer counter, F1 sets the time unit and F2 the decimal
        /// point; for any other counter, F13 sets the decimal point and the time unit goes back to
        /// its default. Stored values are the parsed value plus one, so a CurrentValue of "0"
        /// becomes 1 and "2" becomes 3. When a code is absent, its setting keeps its previous
        /// value.
        /// </summary>
        private void UpdateDecimalPointAndTimeUnit(XElement FunctionCodes)
        {
            try
            {
                // A missing Functions element makes Element return null, so Elements throws
                // NullReferenceException. Missing attributes or non-numeric values fail the same
                // way, and all of these are logged and rethrown.
                var functions = FunctionCodes.Element("Functions").Elements("Function");

                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    foreach (XElement function in functions)
                    {
                        if (function.Attribute("Code").Value == "F1")
                        {
                            MelvadexConstants.CurrentTimeUnit =
                                Convert.ToInt32(function.Attribute("CurrentValue").Value, System.Globalization.CultureInfo.InvariantCulture) + 1;
                            // One element cannot hold both codes, so the F2 test is skipped for
                            // it.
                            continue;
                        }

                        if (function.Attribute("Code").Value == "F2")
                        {
                            MelvadexConstants.CurrentDecimalPoint =
                                Convert.ToInt32(function.Attribute("CurrentValue").Value, System.Globalization.CultureInfo.InvariantCulture) + 1;
                        }
                    }
                }
                else
                {
                    foreach (XElement function in functions)
                    {
                        if (function.Attribute("Code").Value == "F13")
                        {
                            MelvadexConstants.CurrentDecimalPoint =
                                Convert.ToInt32(function.Attribute("CurrentValue").Value, System.Globalization.CultureInfo.InvariantCulture) + 1;
                            // Only the first F13 entry is used.
                            break;
                        }
                    }

                    // For non-timer counters this reset runs whether or not F13 was found.
                    MelvadexConstants.CurrentTimeUnit = MelvadexConstants.DefaultTimeUnit;
                }
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }

        /// <summary>
        /// This method loads the given functionsCodes and their values into the view
        /// </summary>
        public void LoadReadFunctions(XElement functionCodeXml)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // Unlike LoadFunctions, this neither sets CurrentCounter nor refreshes the decimal
                // point or time unit; it only hands the given XML to the view.
                this.View.LoadFunctionCodes(functionCodeXml);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }

        /// <summary>
        /// Handles the check configuration modified event for the View
        /// </summary>
        /// <param name="e">Event arguments</param>
        public void OnCheckConfigurationModified(EventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // When nothing has been opened or saved yet, IsConfigurationModified is left as it
                // was.
                if (this.View.OpenedConfiguration != null)
                {
                    var modifiedConfiguration = this.View.SaveConfiguration();
                    ////Compares the saved config with current config 
                    ////if different says configuration modified 
                    if (String.Compare(this.View.OpenedConfiguration.ToString(), modifiedConfiguration.ToString(), StringComparison.Ordinal) == 0)
                    {
                        MelvadexConstants.IsConfigurationModified = false;
                    }
                    else
                    {
                        MelvadexConstants.IsConfigurationModified = true;
                    }
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tEx)
            {
                // A MelvadexException detaches this presenter from the aggregator but is not
                // rethrown, so the publisher gets no error.
                this.OnRemoveSubscriptions();
                Logging.LogMessages(this, tEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }
        #endregion
    }
}

/*
 * Connects an IProgramming view to the application's event aggregator and to the configuration,
 * function and common services, acting as the presenter between them. The constructor subscribes
 * ten aggregator events and wires three view events, and OnRemoveSubscriptions unsubscribes those
 * same ten handlers. State shared with other code lives in static MelvadexConstants fields: the
 * current counter, decimal point and time unit, the modified flag, the device count and the serial
 * number. View.OpenedConfiguration holds the baseline XML that OnCheckConfigurationModified
 * compares against, and OnSaveConfiguration moves that baseline. Handlers log on entry and exit,
 * and whether a failure is rethrown to the caller differs from handler to handler.
 */
namespace CybeLio.Views
{
    #region References

    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Forms;
    using System.Xml.Linq;
    using Infrastructure.Constants;
    using EventNames = Infrastructure.Constants.EventNames;
    using Infrastructure.Services;
    using Microsoft.Practices.Composite.Wpf.Events;
    using CybeLio.Controller;
    using CybeLio.Services;
    using Application = System.Windows.Forms.Application;
    using Cursors = System.Windows.Forms.Cursors;
    using PrintDialog = System.Windows.Controls.PrintDialog;

    #endregion

    /// <summary>
    /// ProgrammingPresenter class.
    /// </summary>
    public class ProgrammingPresenter
    {
        /// <summary>
        /// view class variable.
        /// </summary>
        private IProgramming view;

        /// <summary>
        /// eventAggregator class variable.
        /// </summary>
        private Microsoft.Practices.Composite.Events.IEventAggregator eventAggregator;

        /// <summary>
        /// configurationService class variable.
        /// </summary>
        private IConfigurationService configurationService;

        /// <summary>
        /// functionService class variable.
        /// </summary>
        private IFunctionService functionService;

        /// <summary>
        /// controller class variable.
        /// </summary>
        private IProgrammingController controller;

        /// <summary>
        /// commonService class variable.
        /// </summary>
        private ICommonService commonService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgrammingPresenter" /> class.
        /// </summary>
        /// <param name="view">IProgramming view as parameter.</param>
        /// <param name="eventAggregator">IEventAggregator as parameter.</param>
        /// <param name="configurationService">IConfigurationService as parameter. </param>
        /// <param name="functionService">IFunctionService as parameter.</param>
        /// <param name="controller">IProgrammingController as parameter.</param>
        /// <param name="commonService">ICommonService as parameter.</param>
        public ProgrammingPresenter(IProgramming view, Microsoft.Practices.Composite.Events.IEventAggregator eventAggregator, IConfigurationService configurationService, IFunctionService functionService, IProgrammingController controller, ICommonService commonService)
        {
            this.View = view;
            this.ConfigurationService = configurationService;
            this.FunctionService = functionService;
            // EventAggregator has to be assigned before the Subscribe calls below, because they
            // read it through this property.
            this.EventAggregator = eventAggregator;

            this.Controller = controller;
            this.CommonService = commonService;

            // The true argument asks Composite WPF to keep a strong reference to each handler. The
            // presenter therefore keeps receiving these ten events until OnRemoveSubscriptions
            // unsubscribes them.
            this.EventAggregator.GetEvent<EventNames.LanguageChange>().Subscribe(this.OnLanguageChange, true);
            this.EventAggregator.GetEvent<EventNames.SkinChange>().Subscribe(this.OnSkinChange, true);
            this.EventAggregator.GetEvent<EventNames.SaveXpsDocument>().Subscribe(this.OnSaveXpsDocument, true);
            this.EventAggregator.GetEvent<EventNames.PrintSummaryDocument>().Subscribe(this.OnPrintDocument, true);
            this.EventAggregator.GetEvent<EventNames.SaveConfiguration>().Subscribe(this.OnSaveConfiguration, true);
            this.EventAggregator.GetEvent<EventNames.TransferFunctionCodePresetPrescaler>().Subscribe(this.OnTransferFunctionCodePresetPrescaler, true);
            this.EventAggregator.GetEvent<EventNames.CheckConfigurationModified>().Subscribe(this.OnCheckConfigurationModified, true);
            this.EventAggregator.GetEvent<EventNames.ValidatePresetPrescalerUserTimes>().Subscribe(this.OnValidatePresetPrescalerUserTimes, true);
            this.EventAggregator.GetEvent<EventNames.SaveGlobalFile>().Subscribe(this.OnSaveGlobalFile, true);
            this.EventAggregator.GetEvent<EventNames.CheckMultipleDevicesConnected>().Subscribe(this.OnCheckMultipleDevicesConnected, true);
            // Raising RemoveSubscriptions lets the view detach the ten aggregator handlers. The
            // three lambdas attached to the view's own events here stay in place.
            this.View.RemoveSubscriptions += (object sender, EventArgs e) =>
            {
                this.OnRemoveSubscriptions();
            };

            // The counter index chosen in the view is passed on to the aggregator-wide
            // Counterchange event through OnCounterChange.
            this.View.Counterchange += (object sender, Microsoft.Practices.Composite.Events.DataEventArgs<int> e) =>
            {
                this.OnCounterChange(e);
            };

            this.View.CheckDevicesConnected += (object sender, EventArgs e) =>
            {
                // This calls the check directly, without the wrapper used for the published event,
                // so a MelvadexException reaches whoever raised CheckDevicesConnected.
                this.CheckMultipleDevicesConnected();
            };
        }

        /// <summary>
        /// Checks how many devices are connected.
        /// </summary>
        private void CheckMultipleDevicesConnected()
        {
            // Probes every listed port using only the first communication mode and the first baud
            // rate. The result is stored in MelvadexConstants, not returned.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            // Same pattern as the other handlers here: a MelvadexException is logged and rethrown, and
            // any other exception is only logged.
            try
            {
                // With an empty port list the loop below never runs, so the device count becomes 0
                // and no serial number is read. Empty mode or baud rate arrays make the indexing
                // below throw, and the general catch handles that.
                string[] comports = this.CommonService.LoadComports();

                string[] mode = this.CommonService.LoadCommunicationMode();
                string[] baudrate = this.CommonService.LoadBaudRates();
                // The request array has a fixed layout: index 0 is the communication mode, 1 the
                // port and 2 the baud rate. The same array is reused for every probe, and only
                // index 1 changes.
                string[] data = new string[3];
                string respondingPort = string.Empty;

                int deviceConnected = 0;
                data[0] = mode[0];
                data[2] = baudrate[0];

                foreach (string commPort in comports)
                {
                    data[1] = commPort;
                    if (this.ConfigurationService.CheckDeviceStatus(data))
                    {
                        deviceConnected++;
                        // The last port that answered; it is only used when exactly one port answered.
                        respondingPort = commPort;
                    }
                }

                // For ports COM1, COM2 and COM3 where only COM2 answers, the count is 1 and the
                // serial number is read through COM2. If two ports answer, the count is 2 and
                // DeviceSerialNo keeps whatever value it had before.
                MelvadexConstants.TotalDevicesConnectedToSystem = deviceConnected;
                if (MelvadexConstants.IsReadDeviceSerialNumber && deviceConnected == 1)
                {
                    data[1] = respondingPort;
                    MelvadexConstants.DeviceSerialNo = this.ConfigurationService.ReadDeviceSerialNumber(data);
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                // If the failure happened before the count was stored,
                // TotalDevicesConnectedToSystem keeps its previous value while the serial number
                // is cleared.
                MelvadexConstants.DeviceSerialNo = string.Empty;
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception ex)
            {
                // A non-Melvadex failure clears the serial number and is swallowed, so the caller
                // cannot tell it apart from a normal run.
                MelvadexConstants.DeviceSerialNo = string.Empty;
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Gets or sets ProgrammingView.
        /// </summary>
        /// <value>IProgramming object.</value>
        public IProgramming View
        {
            get
            {
                return this.view;
            }

            set
            {
                this.view = value;
            }
        }

        /// <summary>
        /// Gets or sets IEventAggregator.
        /// </summary>
        /// <value>Gets or sets IEventAggregator.</value>
        public Microsoft.Practices.Composite.Events.IEventAggregator EventAggregator
        {
            get
            {
                return this.eventAggregator;
            }

            set
            {
                this.eventAggregator = value;
            }
        }

        /// <summary>
        /// Gets or sets IConfigurationService.
        /// </summary>
        /// <value>IConfigurationService object.</value>
        public IConfigurationService ConfigurationService
        {
            get
            {
                return this.configurationService;
            }

            set
            {
                this.configurationService = value;
            }
        }

        /// <summary>
        /// Gets or sets IFunctionService.
        /// </summary>
        /// <value>IFunctionService object.</value>
        public IFunctionService FunctionService
        {
            get
            {
                return this.functionService;
            }

            set
            {
                this.functionService = value;
            }
        }

        /// <summary>
        /// Gets or sets IProgrammingController.
        /// </summary>
        /// <value>IProgrammingController object.</value>
        public IProgrammingController Controller
        {
            get
            {
                return this.controller;
            }

            set
            {
                this.controller = value;
            }
        }

        /// <summary>
        /// Gets or sets ICommonService.
        /// </summary>
        /// <value>ICommonService objec.</value>
        public ICommonService CommonService
        {
            get
            {
                return this.commonService;
            }

            set
            {
                this.commonService = value;
            }
        }

        /// <summary>
        /// Counter Change event.
        /// </summary>
        /// <param name="e">EventArgs.</param>
        private void OnCounterChange(Microsoft.Practices.Composite.Events.DataEventArgs<int> e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                // Republishing the value lets any subscriber of Counterchange react to a counter
                // switch made in this view. A MelvadexException from a subscriber is rethrown back
                // to the view.
                this.EventAggregator.GetEvent<EventNames.Counterchange>().Publish(e.Value);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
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
        /// Save global file.
        /// </summary>
        /// <param name="e">EventArgs object.</param>
        private void OnSaveGlobalFile(System.EventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                // The global file gets the same XML that the transfer path builds, not the XML
                // returned by View.SaveConfiguration.
                XElement configurationData = this.View.TransferFunctionCodePresetPrescaler();
                this.ConfigurationService.WriteToGlobalFile(configurationData);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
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
        /// Validate preset prescaler user times.
        /// </summary>
        /// <param name="e">EventArgs parameter.</param>
        private void OnValidatePresetPrescalerUserTimes(System.EventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                // When validation passes, the view updates its preset values and the publisher
                // sees no error.
                if (!this.View.ValidatePresetPrescalerUserTimes())
                {
                    // A failed validation clears the modified flag before the MelvadexException is
                    // thrown. The catch below logs it and rethrows it to the publisher.
                    MelvadexConstants.IsConfigurationModified = false;
                    throw new MelvadexException("IDS_Melvadex_MSG44");
                }
                else
                {
                    this.View.UpdatePresetValues();
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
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
        /// Check if multiple devices are connected.
        /// </summary>
        /// <param name="e">EventArgs parameter.</param>
        private void OnCheckMultipleDevicesConnected(System.EventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                this.CheckMultipleDevicesConnected();

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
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
        /// Language change related code.
        /// </summary>
        /// <param name="language">string parameter.</param>
        private void OnLanguageChange(string language)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                this.View.LoadLanguages();
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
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
        /// Remove event subscriptions.
        /// </summary>
        private void OnRemoveSubscriptions()
        {
            // Each Unsubscribe matches the method group that was passed to Subscribe in the
            // constructor. After this runs, none of the ten aggregator events reaches this
            // presenter. It also runs from the MelvadexException paths of OpenConfiguration,
            // ReadConfiguration and OnCheckConfigurationModified.
            this.EventAggregator.GetEvent<EventNames.LanguageChange>().Unsubscribe(this.OnLanguageChange);
            this.EventAggregator.GetEvent<EventNames.SkinChange>().Unsubscribe(this.OnSkinChange);
            this.EventAggregator.GetEvent<EventNames.SaveXpsDocument>().Unsubscribe(this.OnSaveXpsDocument);
            this.EventAggregator.GetEvent<EventNames.PrintSummaryDocument>().Unsubscribe(this.OnPrintDocument);
            this.EventAggregator.GetEvent<EventNames.SaveConfiguration>().Unsubscribe(this.OnSaveConfiguration);
            this.EventAggregator.GetEvent<EventNames.TransferFunctionCodePresetPrescaler>().Unsubscribe(this.OnTransferFunctionCodePresetPrescaler);
            this.EventAggregator.GetEvent<EventNames.CheckConfigurationModified>().Unsubscribe(this.OnCheckConfigurationModified);
            this.EventAggregator.GetEvent<EventNames.ValidatePresetPrescalerUserTimes>().Unsubscribe(this.OnValidatePresetPrescalerUserTimes);
            this.EventAggregator.GetEvent<EventNames.SaveGlobalFile>().Unsubscribe(this.OnSaveGlobalFile);
            this.EventAggregator.GetEvent<EventNames.CheckMultipleDevicesConnected>().Unsubscribe(this.OnCheckMultipleDevicesConnected);
        }

        /// <summary>
        /// Save configuration.
        /// </summary>
        /// <param name="fileName">string parameter.</param>
        private void OnSaveConfiguration(string fileName)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                // The view's data is captured before validation runs. If validation fails, nothing
                // is written, the modified flag is cleared and the publisher receives the
                // exception.
                XElement programmedData = this.View.SaveConfiguration();

                if (!this.View.ValidatePresetPrescalerUserTimes())
                {
                    MelvadexConstants.IsConfigurationModified = false;
                    throw new MelvadexException("IDS_Melvadex_MSG44");
                }

                // The same XElement is both written to fileName and kept as the new baseline
                // below, so an immediate modification check finds the two equal.
                this.FunctionService.SaveConfiguration(fileName, programmedData);

                // This becomes the baseline for OnCheckConfigurationModified, so it is only
                // updated after a successful save. An error from SaveConfiguration is rethrown and
                // leaves the old baseline.
                this.View.OpenedConfiguration = programmedData;
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception ex)
            {
                // Unlike most handlers here, every exception type is rethrown, so the publisher of
                // SaveConfiguration learns of any failed save.
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }

        /// <summary>
        /// Transfer function code, preset and prescaler data.
        /// </summary>
        /// <param name="e">EventArgs parameter.</param>
        private void OnTransferFunctionCodePresetPrescaler(System.EventArgs e)
        {
            XElement programmedData = null;
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                // The controller receives the view's function code, preset and prescaler XML.
                // Failures are logged only, so the publisher is not told when a transfer fails.
                programmedData = this.View.TransferFunctionCodePresetPrescaler();
                this.Controller.ShowTransfer(programmedData);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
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
        /// Save Xps document.
        /// </summary>
        /// <param name="e">EventArgs parameter.</param>
        private void OnSaveXpsDocument(System.EventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                // A new PrintDialog is built without being shown and is handed to the view, which
                // builds the document from it. DoEvents then processes pending Windows Forms
                // messages before the controller opens the summary report.
                FixedDocument document = this.View.ProgrammingFixedDocument(new PrintDialog());
                Application.DoEvents();
                this.Controller.ShowSummaryReport(document);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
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
        /// Print document.
        /// </summary>
        /// <param name="e">EventArgs parameter.</param>
        private void OnPrintDocument(System.EventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                PrintDialog dialog = new PrintDialog();

                // ShowDialog returns a nullable bool. If the user cancels, nothing is printed, the
                // cursor is untouched and no status message is published.
                if (dialog.ShowDialog().Value)
                {
                    System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                    Application.DoEvents();
                    // The progress window runs on its own thread so it can display while this
                    // thread prints. WPF windows need an STA thread, which is why the apartment
                    // state is set before Start.
                    Thread progressThread = new Thread(new ParameterizedThreadStart(this.ShowProgress));
                    progressThread.SetApartmentState(ApartmentState.STA);
                    // The resource key is passed to ShowProgress as its parameter and becomes the
                    // ProgressWindow argument.
                    progressThread.Start("IDS_Melvadex_LBL143");
                    try
                    {
                        // The view builds the FixedDocument from the dialog the user confirmed.
                        // The document's paginator then drives PrintDocument, using the given
                        // string as the job description.
                        var Viewer = new DocumentViewer();
                        Viewer.Document = this.View.ProgrammingFixedDocument(dialog);
                        dialog.PrintDocument(Viewer.Document.DocumentPaginator, "XPS Printing Job");
                    }
                    finally
                    {
                        if (progressThread.IsAlive)
                        {
                            // The progress dialog never closes by itself, so it is ended here once
                            // printing returns or fails.
                            progressThread.Abort();
                        }
                    }

                    // The cursor is reset and the status bar message is published only when
                    // printing completes. The catch blocks reset the cursor but publish nothing.
                    System.Windows.Forms.Cursor.Current = Cursors.Default;
                    this.EventAggregator.GetEvent<EventNames.StatusBarUpdate>().Publish(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL144"));
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Show progress.
        /// </summary>
        /// <param name="parameter">object parameter.</param>
        public void ShowProgress(object parameter)
        {
            // This runs on the thread started by OnPrintDocument. ShowDialog blocks that thread
            // until the window closes or the thread is aborted. An abort raises
            // ThreadAbortException, which the general catch logs, and the runtime rethrows it when
            // that block ends.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                string windowName = parameter.ToString();
                ProgressWindow progress = new ProgressWindow(windowName);
                progress.ShowDialog();

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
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
        /// Skin change command.
        /// </summary>
        /// <param name="skin">string parameter.</param>
        private void OnSkinChange(string skin)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                // The skin name from the event is passed to the view unchanged. Failures are only
                // logged.
                this.View.LoadSkin(skin);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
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
        /// Open configuration.
        /// </summary>
        /// <param name="configurationFile">configuration file.</param>
        public void OpenConfiguration(string configurationFile)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                // The service returns the opened configuration as XML sections keyed by string,
                // and the view fills itself from that dictionary.
                Dictionary<string, XElement> configurationList = this.ConfigurationService.OpenConfiguration(configurationFile);
                this.View.OpenConfiguration(configurationList);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                // A MelvadexException detaches the presenter from all ten aggregator events before
                // it is rethrown. Other exceptions are only logged and leave the subscriptions in
                // place.
                this.OnRemoveSubscriptions();
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Read configuration.
        /// </summary>
        /// <param name="counterId">counter id as parameter.</param>
        public void ReadConfiguration(int counterId)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                // The Device element collects three children in the order they are added: function
                // codes, then preset and prescaler, then user times. ReadConfigurationFromDevice
                // receives this tree.
                XElement device = new XElement("Device");
                ////Load Functions and Values.
                XElement functionCodes = this.FunctionService.LoadFunctionsAndValues(counterId);

                ////Load Preset Prescaler.
                XElement presetPrescaler = this.FunctionService.LoadPresetPrescaler();

                ////Load UserTimes.
                XElement userTimes = this.FunctionService.LoadUserTimes();

                device.Add(functionCodes);
                device.Add(presetPrescaler);
                device.Add(userTimes);
                // This is set before the view and services below are called, so any of them
                // reading MelvadexConstants.CurrentCounter see the new counter. Decimal point and time
                // unit are not refreshed here, unlike LoadFunctions.
                MelvadexConstants.CurrentCounter = counterId;

                this.View.LoadFunctionCodes(functionCodes);

                // The device is read using the tree built above. ReadConfiguration then returns
                // the resulting configuration for counterId as XML sections keyed by string, which
                // the view applies.
                this.ConfigurationService.ReadConfigurationFromDevice(device);

                Dictionary<string, XElement> programmedData = this.ConfigurationService.ReadConfiguration(counterId);
                this.View.UpdateConfiguration(programmedData);

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexEx)
            {
                // As in OpenConfiguration, subscriptions are dropped before a MelvadexException is
                // rethrown.
                this.OnRemoveSubscriptions();
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Load functions.
        /// </summary>
        /// <param name="counterId">counter id as parameter.</param>
        public void LoadFunctions(int counterId)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                // The counter's function codes are fetched first. If that throws, CurrentCounter
                // and the view stay as they were.
                XElement functionCodes = this.FunctionService.LoadFunctionsAndValues(counterId);
                // This must come before UpdateDecimalPointAndTimeUnit, which branches on
                // MelvadexConstants.CurrentCounter rather than on counterId.
                MelvadexConstants.CurrentCounter = counterId;

                this.UpdateDecimalPointAndTimeUnit(functionCodes);

                // The view gets the same XML that was just used to set the decimal point and time
                // unit.
                this.View.LoadFunctionCodes(functionCodes);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                // Every exception is rethrown here, not only MelvadexException.
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }

        /// <summary>
        /// Updates decimal point and time unit from the function code list.
        /// </summary>
        /// <param name="FunctionCodes">Function Code XML.</param>
        private void UpdateDecimalPointAndTimeUnit(XElement FunctionCodes)
        {
            try
            {
                // This expects a Functions child holding Function elements, each with Code and
                // CurrentValue attributes. A missing Functions element, or a Function without
                // Code, throws, and the catch below logs and rethrows it.
                IEnumerable<XElement> functions = FunctionCodes.Element("Functions").Elements("Function");
                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    // There is no break in this loop, so with duplicate codes the last F1 and the
                    // last F2 win. If a code is absent, the previous MelvadexConstants value stays.
                    foreach (XElement function in functions)
                    {
                        if (function.Attribute("Code").Value == "F1")
                        {
                            // CurrentValue is zero-based and the stored value is one-based. For
                            // example, an F1 CurrentValue of "0" gives a time unit of 1, and an F2
                            // CurrentValue of "2" gives a decimal point of 3. Text that is not a
                            // number, parsed with the invariant culture, throws FormatException.
                            MelvadexConstants.CurrentTimeUnit = Convert.ToInt32(function.Attribute("CurrentValue").Value, System.Globalization.CultureInfo.InvariantCulture) + 1;
                        }
                        else if (function.Attribute("Code").Value == "F2")
                        {
                            MelvadexConstants.CurrentDecimalPoint = Convert.ToInt32(function.Attribute("CurrentValue").Value, System.Globalization.CultureInfo.InvariantCulture) + 1;
                        }
                    }
                }
                else
                {
                    foreach (XElement function in functions)
                    {
                        // For counters other than the timer, only the first F13 counts because of
                        // the break. Without an F13 the decimal point keeps its previous value.
                        if (function.Attribute("Code").Value == "F13")
                        {
                            MelvadexConstants.CurrentDecimalPoint = Convert.ToInt32(function.Attribute("CurrentValue").Value, System.Globalization.CultureInfo.InvariantCulture) + 1;
                            break;
                        }
                    }

                    // For every non-timer counter, the time unit is reset to the default, whatever
                    // the XML holds.
                    MelvadexConstants.CurrentTimeUnit = MelvadexConstants.DefaultTimeUnit;
                }
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }

        /// <summary>
        /// Load Read Functions.
        /// </summary>
        /// <param name="functionCodeXml">Function Code XML.</param>
        public void LoadReadFunctions(XElement functionCodeXml)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // The XML goes to the view as given. Unlike LoadFunctions, CurrentCounter, the
                // decimal point and the time unit are not updated.
                this.View.LoadFunctionCodes(functionCodeXml);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }

        /// <summary>
        /// Check if Configuration is modified.
        /// </summary>
        /// <param name="e">EventArgs parameter.</param>
        public void OnCheckConfigurationModified(System.EventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                // With no baseline yet, IsConfigurationModified is left unchanged.
                if (this.View.OpenedConfiguration != null)
                {
                    XElement ConfigurationData = this.View.SaveConfiguration();
                    // The comparison is an ordinal match of the serialized XML text, so any
                    // difference in an attribute value, in attribute order or in element order
                    // counts as a modification.
                    if (string.Compare(this.View.OpenedConfiguration.ToString(), ConfigurationData.ToString(), System.StringComparison.Ordinal) == 0)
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
            catch (MelvadexException melvadexEx)
            {
                // Unlike OpenConfiguration and ReadConfiguration, the MelvadexException is not
                // rethrown here, yet subscriptions are still removed.
                this.OnRemoveSubscriptions();
                Logging.LogMessages(this, melvadexEx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }
    }
}

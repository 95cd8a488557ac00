/*
 * Connects a transfer view to the configuration service and the programming controller. The
 * constructor stores the dependencies and subscribes to events, so view commands reach private
 * methods, and service progress and status updates flow back into the view.
 * FunctionCodePresetPrescaler is shared state. The caller must set it before a transfer or read,
 * because both add the view's Communication element to it and hand it to the service. LoadOptions
 * fills the view's lists, probes the COM ports for a responding device and then shows the view.
 * The other methods log exceptions and rethrow them, while LoadOptions logs them and swallows
 * them.
 */
using System;
using System.Xml.Linq;
using System.IO.Ports;
using System.Windows.Forms;
using System.Reflection;
using CybeLio.Services;
using Microsoft.Practices.Composite.Events;
using Infrastructure.Constants;
using Infrastructure.Constants.EventNames;
using Infrastructure.Services;

namespace CybeLio.Views
{
    /// <summary>
    /// This class is used for handling the functionality of transfer view
    /// </summary>
    public class TransferPresenter
    {
        #region Properties

        /// <summary>
        /// This is the transfer view
        /// </summary>
        public ITransfer View
        {
            get { return _view; }
            set { _view = value; }
        }
        private ITransfer _view;

        /// <summary>
        /// This is the commoon service of MELVADEX772
        /// </summary>
        public ICommonService CommonService
        {
            get { return _commonService; }
            set { _commonService = value; }
        }
        private ICommonService _commonService;

        /// <summary>
        /// This is the configuration service of MELVADEX772.
        /// </summary>
        public IConfigurationService ConfigurationService
        {
            get { return _configurationService; }
            set { _configurationService = value; }
        }
        private IConfigurationService _configurationService;

        /// <summary>
        /// This is the programming controller of the project
        /// </summary>
        public Controller.IProgrammingController Controller
        {
            get { return _controller; }
            set { _controller = value; }
        }
        private Controller.IProgrammingController _controller;

        /// <summary>
        /// TransferConfiguration and ReadConfiguration() dereference this element, so it must be
        /// assigned first. After either call it holds at most one Communication child.
        /// </summary>
        public XElement FunctionCodePresetPrescaler
        {
            get { return _functionCodePresetPrescaler; }
            set { _functionCodePresetPrescaler = value; }
        }
        private XElement _functionCodePresetPrescaler;

        #endregion

        #region Initialize

        /// <summary>
        /// SetEventHandlers runs last, so every dependency is assigned before any subscribed lambda
        /// can run.
        /// </summary>
        public TransferPresenter(ITransfer view, ICommonService commonService, IConfigurationService configurationService, Controller.IProgrammingController controller)
        {
            View = view;
            CommonService = commonService;
            ConfigurationService = configurationService;
            this.Controller = controller;
            SetEventHandlers();
        }

        #endregion

        #region Events Handling

        private void SetEventHandlers()
        {
            // The lambdas read the presenter's properties when an event fires. A Controller
            // replaced later is therefore the one that gets called.
            View.TransferConfigurationExecuted += (sender, e) => { TransferConfiguration(); };
            View.ReadConfigurationExecuted += (sender, e) => { ReadConfiguration(); };
            View.TransferLogExecuted += (sender, e) => { LoadTransferLog(); };
            // The string array from the view is passed unchanged as the communication settings to
            // probe.
            View.CheckDeviceStatusExecuted += (sender, e) => { CheckDeviceStatus(e.Value); };

            // Progress values and status strings from the service are forwarded to the view
            // unchanged.
            ConfigurationService.UpdateProgressExecuted += (sender, e) => { View.UpdateProgress(e.Value); };
            ConfigurationService.UpdateStatusExecuted += (sender, e) => { View.UpdateStatus(e.Value); };
            View.EnableBaseviewMenus += (sender, e) => { EnableBaseviewMenus(); };
        }

        /// <summary>
        /// Every exception is logged and rethrown to the caller.
        /// </summary>
        private void EnableBaseviewMenus()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                Controller.EnablemenuItems();

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Infrastructure.Services.MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (System.Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }

        #endregion

        #region Methods

        private void CheckDeviceStatus(string[] communication)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // A responding device gives key LBL145 and any other result gives LBL146. The view
                // receives the key, not the text.
                bool status = ConfigurationService.CheckDeviceStatus(communication);
                if (status)
                    View.UpdateStatus("IDS_Melvadex_LBL145");
                else
                    View.UpdateStatus("IDS_Melvadex_LBL146");

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Infrastructure.Services.MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (System.Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }

        private void LoadTransferLog()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                Controller.ShowTransferLog();

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Infrastructure.Services.MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (System.Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }

        private void TransferConfiguration()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // The wait cursor is restored to Default both on success and in both catch blocks,
                // so every exit resets it.
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                XElement communication = View.CommunicationInformation();
                // A retry in the same dialog replaces the element of the earlier attempt.
                FunctionCodePresetPrescaler.Elements("Communication").Remove();
                // A null communication element becomes a MelvadexException with message key MSG29
                // before anything is sent.
                if(communication != null)
                    FunctionCodePresetPrescaler.Add(communication);
                else
                    throw new MelvadexException("IDS_Melvadex_MSG29");

                // The service receives the whole element, including the Communication child just
                // added.
                ConfigurationService.TransferConfigurationToDevice(FunctionCodePresetPrescaler);
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Infrastructure.Services.MelvadexException ex)
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }

        /// <summary>
        /// Reads the counter type first, then asks the controller for the configuration of
        /// MelvadexConstants.CurrentCounter as it stands after that read.
        /// </summary>
        private void ReadConfiguration()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                XElement communication = View.CommunicationInformation();
                // This matches TransferConfiguration: the old Communication child is removed, the
                // current one is added, and a null element throws MelvadexException with key
                // MSG29.
                FunctionCodePresetPrescaler.Elements("Communication").Remove();
                if (communication != null)
                    FunctionCodePresetPrescaler.Add(communication);
                else
                    throw new MelvadexException("IDS_Melvadex_MSG29");

                ConfigurationService.ReadCounterTypeFromDevice(FunctionCodePresetPrescaler);
                // This calls the public overload. A failure there is logged by that overload and
                // then logged again by this method's catch before it is rethrown.
                ReadConfiguration(MelvadexConstants.CurrentCounter);
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Infrastructure.Services.MelvadexException ex)
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }

        /// <summary>
        /// Every exception is logged and rethrown, so a failed read is not taken for a success.
        /// </summary>
        public void ReadConfiguration(int counterId)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                Controller.ReadConfiguration(counterId);

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Infrastructure.Services.MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (System.Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }

        public void LoadOptions()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // These three lists are loaded and passed to the view before any device is probed.
                string[] comPorts = CommonService.LoadComports();
                string[] baudRates = CommonService.LoadBaudRates();
                string[] communicationModes = CommonService.LoadCommunicationMode();

                View.LoadCommunicationMode(communicationModes);
                View.LoadComports(comPorts);
                View.LoadBaudRates(baudRates);

                // The probe settings are laid out as index 0 for the mode, 1 for the port and 2
                // for the baud rate. The first mode and first baud rate are used, so an empty mode
                // or baud list throws, is logged, and the view never opens.
                string[] communication = new string[3];
                communication[0] = communicationModes[0];
                communication[2] = baudRates[0];

                // Ports are tried in list order and the loop stops at the first device that
                // responds. For example, with ports p1, p2 and p3 where only p2 answers, p1 and p2
                // are probed, DefaultComport becomes p2, and p3 is never tried. If none answer,
                // DefaultComport keeps its earlier value.
                foreach (string port in comPorts)
                {
                    communication[1] = port;
                    if(ConfigurationService.CheckDeviceStatus(communication))
                    {
                        MelvadexConstants.DefaultComport = port;
                        break;
                    }
                }

                // This runs after the probe loop, so any DefaultComport found is already set when
                // the view loads its defaults.
                View.LoadDefaultOptions();
                View.ShowView();

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Infrastructure.Services.MelvadexException ex)
            {
                // Unlike the other methods, this one does not rethrow, so an exception before
                // ShowView leaves the view unshown with only a log entry.
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (System.Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        #endregion
    }
}

using System;
using System.Windows.Forms;
using System.Reflection;
using Infrastructure.Constants;
using Infrastructure.Services;
using Microsoft.Practices.Composite.Events;
using VersaCountXPProgramming.Controller;
using VersaCountXPProgramming.Services;
using System.Xml.Linq;

namespace VersaCountXPProgramming.Views
{
    /// <summary>
    /// This method handles the Transfer Page
    /// </summary>
    public class TransferPresenter
    {
        /// <summary>
        /// This property has the Reference for ITransfer Interface
        /// </summary>
        public ITransfer View { get; set; }

        /// <summary>
        /// This property has the Reference of the Common Service
        /// </summary>
        public ICommonService CommonService { get; set; }

        /// <summary>
        /// This property has the Reference of Configuration Services
        /// </summary>
        public IConfigurationService ConfigurationService { get; set; }

        /// <summary>
        /// This property has the Reference of ProgrammingController
        /// </summary>
        public IProgrammingController Controller { get; set; }

		/// <summary>
        /// Constructor which helps us to Initialize the view
        /// </summary>
        /// <param name="view"></param>
        /// <param name="commonService"></param>
        /// <param name="configurationService"></param>
		/// <param name="controller"></param>
        public TransferPresenter(ITransfer view, ICommonService commonService, IConfigurationService configurationService, IProgrammingController controller)
        {
            // All four properties must be set before SetEventHandlers, which subscribes through
            // View and ConfigurationService.
            this.View = view;
            this.CommonService = commonService;
            this.ConfigurationService = configurationService;
			this.Controller = controller;

			this.SetEventHandlers();
        }

		/// <summary>
        /// This Method Set the Event Handler (Presenter)
        /// </summary>
        private void SetEventHandlers()
        {

            //Transfer the Ranges from Device
            this.View.TransferConfigurationExecuted += (sender, e) => TransferConfiguration();
            // Handlers are wired once per presenter. Each new presenter over the same view adds
            // another set of subscriptions.
            this.View.ReadConfigurationExecuted += (sender, e) => ReadConfiguration();
            this.View.TransferLogExecuted += (sender, e) => LoadTransferLog();

			//Check Device Status
			this.View.CheckDeviceStatusExecuted += (sender, e) => CheckDeviceStatus(e.Value);

            // MessageIndicator
            this.ConfigurationService.UpdateProgressExecuted += (sender, e) => View.UpdateProgress(e.Value);
            // These lambdas capture this, so the configuration service's events keep the presenter
            // reachable.
            this.ConfigurationService.UpdateStatusExecuted += (sender, e) => View.UpdateStatus(e.Value);

            this.View.EnableBaseviewMenus += (sender, e) => this.EnableBaseviewMenus();

        }

        /// <summary>
        /// Enable Base View Menus
        /// </summary>
        private void EnableBaseviewMenus()
        {
            // Every exception is logged and rethrown.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            try
            {
                //Enable  Menus
                this.Controller.EnablemenuItems();

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException tx)
            {
                Logging.LogMessages(this, tx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception Ex)
            {
                Logging.LogMessages(this, Ex.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }



        /// <summary>
        /// This property have to send the String format of Function Code, PresetValue and PreScaler
        /// </summary>
        public XElement FunctionCodePresetPrescaler { get; set; }

      

        /// <summary>
		/// This Method will help us to check the Device is Connected or not
		/// </summary>
		/// <param name="communication"></param>
		private void CheckDeviceStatus(string[] communication)
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            
			try
			{
				//Check the Device
				bool deviceStatus = this.ConfigurationService.CheckDeviceStatus(communication);

				// UpdateStatus receives resource keys: one key when the check returns true, the
				// other when it returns false.
				if (deviceStatus)
				{
					View.UpdateStatus("IDS_Melvadex_LBL145");
				}
				else
				{
                    View.UpdateStatus("IDS_Melvadex_LBL146");
				}

				Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
			}
			catch (MelvadexException tx)
			{
                Logging.LogMessages(this, tx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
				// Both exception kinds are rethrown here, unlike in EnableBaseviewMenus.
				throw;
			}
			catch (Exception Ex)
			{
				Logging.LogMessages(this, Ex.Message, Logging.MelvadexMessageType.Error);
				throw;
			}
		}



		/// <summary>
        /// This Method Triggers the Load Transfer Log
        /// </summary>
        private void LoadTransferLog()
        {

            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
				//Load Transfer Log
				this.Controller.ShowTransferLog();
                
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException tx)
            {

                Logging.LogMessages(this, tx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception Ex)
            {
                Logging.LogMessages(this, Ex.Message, Logging.MelvadexMessageType.Error);
                throw;
            }
        }


        /// <summary>
        /// This method tranfer the Configrations into Device
        /// </summary>
        private void TransferConfiguration()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            try
            {
                // The cursor is reset on success and in each catch, so a failure does not leave
                // the wait cursor showing.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

				// Get the Communication Parameters to connect with Device
                XElement communicationInformation = this.View.CommunicationInformation();

                if (communicationInformation != null)
                {
                    // FunctionCodePresetPrescaler must be set before a transfer. Add appends a
                    // child on every call, so each run adds another communication element to the
                    // same XElement.
                    this.FunctionCodePresetPrescaler.Add(communicationInformation);
                }
                else
                {
                    // Null communication information is reported as this MelvadexException. The
                    // catch below resets the cursor, logs it and rethrows it.
                    throw new MelvadexException("IDS_Melvadex_MSG29");
                }

                // Trigger the Tranfser of Configuration
                this.ConfigurationService.TransferConfigurationToDevice(this.FunctionCodePresetPrescaler);
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException tx)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, tx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception Ex)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, Ex.Message, Logging.MelvadexMessageType.Error);
                throw;
            }

        }
		
        /// <summary>
        /// This method Read the Configrations from Device
        /// </summary>
        private void ReadConfiguration()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				// Get the Communication Parameters to connect with Device
				XElement communicationInformation = this.View.CommunicationInformation();

                if (communicationInformation != null)
                {
                    this.FunctionCodePresetPrescaler.Add(communicationInformation);
                }
                else
                {
                    throw new MelvadexException("IDS_Melvadex_MSG29");
                }

                // Read Conters Type from the Divice
                this.ConfigurationService.ReadCounterTypeFromDevice(this.FunctionCodePresetPrescaler);
                // Runs after the counter type read and uses whatever
                // MelvadexConstants.CurrentCounter holds at that point.
                this.ReadConfiguration(MelvadexConstants.CurrentCounter);

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException tx)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, tx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception Ex)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, Ex.Message, Logging.MelvadexMessageType.Error);
                throw;
            }

        }




        /// <summary>
        ///  This method Read the Configrations from Device
        /// </summary>
        public void ReadConfiguration(int counterId)
        {
            // Every exception is logged and rethrown, so a failed read is not taken for a
            // success.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            try
            {
                // Trigger Read Confirguation
				this.Controller.ReadConfiguration(counterId);

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException tx)
            {
                Logging.LogMessages(this, tx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception Ex)
            {
                Logging.LogMessages(this, Ex.Message, Logging.MelvadexMessageType.Error);
                throw;
            }

        }

		#region ITransfer
 
		/// <summary>
		/// This Method Show the View
		/// </summary>
		public void LoadOptions()
		{
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
			
			try
			{

				// Get Available Communication Ports from Device
				string[] comPorts = CommonService.LoadComports();

				// Get the BaudRates from XML File
				string[] baudRates = CommonService.LoadBaudRates();

				// Get the CommmunicationMode from XML File
				string[] communicationMode = CommonService.LoadCommunicationMode();
				 
				
				// The lists are filled before the port probe, so the view has its choices even if
				// probing fails.
				View.LoadCommunicationMode(communicationMode);
				View.LoadComports(comPorts);
				View.LoadBaudRates(baudRates);

				//Find the First ComPort where the Device is available
				string[] communication = new string[3];
				// The array layout is [mode, port, baud rate], the form CheckDeviceStatus receives
				// here. An empty mode or baud rate list throws here, and the view is never shown.
				communication[0] = communicationMode[0];
				communication[2] = baudRates[0];
				
				// Ports are tried in the order LoadComports returns them, and the first one that
				// answers becomes DefaultComport. If none answers, DefaultComport keeps its
				// earlier value.
				foreach (string com in comPorts)
				{
					communication[1] = com;

					if (this.ConfigurationService.CheckDeviceStatus(communication))
					{
						MelvadexConstants.DefaultComport = com;
						break;
					}
				}

				// Called after the probe loop, so DefaultComport already holds any port that was
				// found.
				View.LoadDefaultOptions();
		
				View.ShowView();
		
				Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
			}
			catch (MelvadexException tx)
			{
				Logging.LogMessages(this, tx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
			}
			catch (Exception Ex)
			{
				Logging.LogMessages(this, Ex.Message, Logging.MelvadexMessageType.Error);
			}
		}
		#endregion
    }
}

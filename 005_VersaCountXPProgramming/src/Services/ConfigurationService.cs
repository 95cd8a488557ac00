using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Infrastructure.Constants;
using Infrastructure.Converters;
using Infrastructure.Services;
using Microsoft.Practices.Composite.Events;

namespace VersaCountXPProgramming.Services
{
    /// <summary>
    /// This Service handles the Configuration and Communication with the device
    /// </summary>
    public class ConfigurationService : IConfigurationService, IDisposable
    {
        private SerialPort serialPort;
        private float totalCommands;
        private int executedCommands;
        private int retryCount;
        private int writeCommandDelay;
        private int readCommandDelay;
        private string expectedReturn;
        private string readCommandResult;
        /// <summary>
        /// Native handle of the open port, read by reflection after each open. The close workaround
        /// needs it once SerialPort no longer reports the port as open.
        /// </summary>
        private SafeHandle serialStreamHandle;
        /// <summary>
        /// Static, so every instance shares it. Each open stores its stream here, and the close
        /// worker uses whichever stream was stored last.
        /// </summary>
        private static Stream baseStream;
        private StreamWriter sw;

        private object transferToDeviceLock = new object();

        /// <summary>
        /// Initialised with empty handlers so the events can be raised without a null check.
        /// </summary>
        public event EventHandler<DataEventArgs<int>> UpdateProgressExecuted = (e, i) => { };
        public event EventHandler<DataEventArgs<string>> UpdateStatusExecuted = (e, i) => { };

        /// <summary>
        /// This method uses to open a Configuration file
        /// </summary>
        /// <param name="fileName">Configuration file name</param>
        /// <returns>Returns the Dictionary object with file content</returns>
        public Dictionary<string, XElement> OpenConfiguration(string fileName)
        {
            // Validates a saved file against the function definitions for the file's counter mode.
            // Returns the Functions, UserTimes, PresetPrescaler and FreeTextField elements. Every
            // rule failure raises IDS_Melvadex_MSG5. The counter, time unit and decimal point globals
            // change only after all checks have passed.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            Dictionary<string, XElement> melvadex900Settings = null;
            XElement functionsToIterate = null;
            try
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    throw new MelvadexException("IDS_Melvadex_MSG6");
                }

                melvadex900Settings = new Dictionary<string, XElement>();

                // Get the Each functions from the loaded  configuration file
                XElement loadConfig = XmlHandler.LoadXmlConfiguration(fileName);
                IEnumerable<XElement> functionDataFromXmlFile =
                    from function in loadConfig.Element("CounterMode").Element("Functions").Elements("Function")
                    select function;

                // Get the preset/prescal and UserTime value
                XElement presetValues =
                    loadConfig.Descendants("PresetPrescaler").ElementAt(0);
                // ElementAt(0) throws when the file has no such element, so UserTimes,
                // PresetPrescaler and FreeTextField are all required. The exception is logged and
                // rethrown.
                XElement userTimesValues =
                    loadConfig.Descendants("UserTimes").ElementAt(0);
                XElement freeTextValues =
                    loadConfig.Descendants("FreeTextField").ElementAt(0);

                FunctionService functionService = new FunctionService();

                // Get the function from the configuration file in Melvadex900 supported format
                var functionsFromMelvadexFile =
                    functionService.LoadFunctionsAndValues(
                        Convert.ToInt32(loadConfig.Element("CounterMode").Attribute("ID").Value, CultureInfo.InvariantCulture));

                // The definitions come from LoadFunctionsAndValues for the file's counter mode ID.
                // The same ID is parsed again below to set CurrentCounter.
                IEnumerable<XElement> functionElement = functionsFromMelvadexFile.Element("Functions").Elements("Function");

                // Create functions Elements
                functionsToIterate = new XElement("Functions", functionsToIterate);

                // Check whether the function count is matching
                if (functionElement.Count() != functionDataFromXmlFile.Count())
                {
                    throw new MelvadexException("IDS_Melvadex_MSG5");
                }

                // Iterate to Loaded Configuration  data 
                foreach (XElement function in functionElement)
                {
                    // XAttribute.ToString returns the whole name="value" text, so codes are
                    // compared with the attribute name included. Because both sides are Code
                    // attributes, the effect is a value comparison. With a Code repeated in the
                    // file, the first match supplies the value. Together with the count check
                    // above, a file passes only when every defined code is present and the totals
                    // match.
                    if (functionDataFromXmlFile.Where(t => t.Attribute("Code").ToString() == function.Attribute("Code").ToString()).Count() != 0)
                    {
                        // Check the loaded value in the configuration file is existing in Melvadex900 supported function value.
                        if ((
                            Convert.ToInt32(
                                functionDataFromXmlFile.Where(
                                t => t.Attribute("Code").ToString() == function.Attribute("Code").ToString()).
                                    Attributes("Value").First().Value, CultureInfo.InvariantCulture)
                                <= function.Descendants("Value").Attributes("Id").Select(t => Convert.ToInt32(t.Value, CultureInfo.InvariantCulture)).Max()))
                        {
                            // The stored value must not exceed the largest Id among the function's
                            // Value entries; with Ids 0 to 3, a stored 4 is rejected. CurrentValue
                            // is set on the definition element before it is added, so both the
                            // copy and functionElement carry it. The time unit and decimal point
                            // are read from functionElement below.
                            function.SetAttributeValue("CurrentValue",
                                functionDataFromXmlFile.Where(
                                    t => t.Attribute("Code").ToString() == function.Attribute("Code").ToString()).
                                    Attributes("Value").First().Value);
                            // The element already has a parent, so LINQ to XML adds a copy. The
                            // definition tree is left unchanged apart from CurrentValue.
                            functionsToIterate.Add(function);
                        }
                        else
                        {
                            throw new MelvadexException("IDS_Melvadex_MSG5");
                        }
                    }
                    else
                    {
                        throw new MelvadexException("IDS_Melvadex_MSG5");
                    }
                }

                // Check whether the function count is matching with Original count
                if (functionsToIterate.Elements().Count() != functionElement.Count())
                {
                    throw new MelvadexException("IDS_Melvadex_MSG5");
                }

                // Check for Dependency Rules
                this.CheckFunctionDependencyRules(functionsToIterate);
                //Set the current count, time unit and decimal value
                MelvadexConstants.CurrentCounter =
                    Convert.ToInt32(loadConfig.Element("CounterMode").Attribute("ID").Value, CultureInfo.InvariantCulture);

                //// Set the current time unit
                //// For Counter Mode Prescale, the Time Unit will be Hex i.e "HH:MM:SS.cc"
                ////                                   Else            Dec  

                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    var currentTimeUnit = functionElement.Where(t => t.Attribute("Code").Value == "F1");
                    // CurrentTimeUnit is F1's stored value plus one, e.g. CurrentValue 0 gives 1.
                    // Every other mode uses 1.
                    MelvadexConstants.CurrentTimeUnit =
                        Convert.ToInt32(currentTimeUnit.Attributes("CurrentValue").First().Value, CultureInfo.InvariantCulture) + 1;
                }
                else
                {
                    MelvadexConstants.CurrentTimeUnit = MelvadexConstants.DefaultTimeUnit;
                }

                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    var decimalPoint = functionElement.Where(t => t.Attribute("Code").Value == "F2");
                    // The decimal point is likewise the stored value plus one, e.g. CurrentValue 2
                    // gives 3.
                    MelvadexConstants.CurrentDecimalPoint =
                        Convert.ToInt32(decimalPoint.Attributes("CurrentValue").First().Value, CultureInfo.InvariantCulture) + 1;
                }
                else
                {
                    var decimalPoint = functionElement.Where(t => t.Attribute("Code").Value == "F13");
                    MelvadexConstants.CurrentDecimalPoint =
                        Convert.ToInt32(decimalPoint.Attributes("CurrentValue").First().Value, CultureInfo.InvariantCulture) + 1;
                }

                //// For Counter Mode Prescale, the Decimal Point will be F2
                ////                                  Else            F13

                melvadex900Settings.Add("Functions", functionsToIterate);
                melvadex900Settings.Add("UserTimes", userTimesValues);
                melvadex900Settings.Add("PresetPrescaler", presetValues);
                melvadex900Settings.Add("FreeTextField", freeTextValues);

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException t)
            {
                Logging.LogMessages(this, t.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Critical);
                throw;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Critical);
                throw;
            }

            return melvadex900Settings;
        }

        /// <summary>
        /// The Method use to close connection of serial port. 
        /// This is a workaround method to close ecom after end of the communication
        /// </summary>
        private void CloseSerialPort()
        {
            // Called from the finally blocks only when the port no longer reports itself open. It
            // relies on serialStreamHandle, which is captured by reflection right after the port
            // is opened. Any exception from the close is discarded.
            if (serialStreamHandle == null)
            {
                return;
            }

            try
            {
                this.CloseSerialPortWorkaround();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The Method use to close connection of serial port. 
        /// This is a workaround method to close ecom after end of the communication
        /// </summary>
        private void CloseSerialPortWorkaround()
        {
            // Exits when the handle is already closed or invalid, so the worker only starts on a
            // live handle.
            if (serialStreamHandle == null | serialStreamHandle.IsClosed | serialStreamHandle.IsInvalid)
            {			//if serial stream handle is null, closed, or already invalid, then exit
                return;
            }

            // The worker blocks until the serial event loop has ended, so it runs on a new thread
            // and this method returns at once. Callers do not wait for the close to finish.
            ThreadStart ts = new ThreadStart(CloseSerialPortWorkaround_Worker);

            Thread th = new Thread(ts);
            th.Start();
        }

        /// <summary>
        /// The Method use to close connection of serial port. 
        /// This is a workaround method to close ecom after end of the communication
        /// and this method has more reflection implementation than the CloseSerialPortWorkaround()
        /// </summary>
        private void CloseSerialPortWorkaround_Worker()
        {
            // Stops the SerialStream event loop through private framework members, then closes the
            // native handle. These member names belong to the .NET Framework's SerialStream. Where
            // one is missing, InvokeMember throws, the empty catch absorbs it, and the finally
            // block still closes the handle.
            var assem = Assembly.GetAssembly(this.serialPort.GetType());
            var serialStreamType = assem.GetType("System.IO.Ports.SerialStream");

            try
            {
                var eventLoopRunnerType = assem.GetType("System.IO.Ports.SerialStream+EventLoopRunner");
                var manualResetEventType = Type.GetType("System.Threading.ManualResetEvent");

                // The loop runner is read from baseStream, the static stream stored when a port
                // was last opened, so this acts on the most recently opened port.
                var eventRunner = serialStreamType.InvokeMember(
                    "eventRunner",
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
                    null, // Binder
                    baseStream, // Target
                    null); // Args

                // endEventLoop is set first so that the loop exits, instead of waiting again, once
                // its pending wait is released below.
                eventLoopRunnerType.InvokeMember(
                    "endEventLoop",
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField,
                    null, // Binder
                    eventRunner, // Target
                    new object[] { true }); // Args

                // With the loop told to end, a zero event mask clears the comm events its pending
                // wait watches, so that wait can return.
                IntPtr handle = serialStreamHandle.DangerousGetHandle();

                //// Give a notification to SerialStream to close
                NativeMethods.SetCommMask(handle, 0);

                int err;
                // The result of this call does not change the flow. A failure only records the
                // Win32 error code in a local.
                if (!NativeMethods.EscapeCommFunction(handle, NativeMethods.CLRDTR))
                {
                    err = Marshal.GetLastWin32Error();
                }

                var waitCommEventWaitHandle = eventLoopRunnerType.InvokeMember(
                    "waitCommEventWaitHandle",
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
                    null, // Binder
                    eventRunner, // Target
                    null); // Args

                // Setting this handle wakes the loop if it is blocked on it, so it can see
                // endEventLoop and finish.
                manualResetEventType.InvokeMember(
                    "Set",
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
                    null, // Binder
                    waitCommEventWaitHandle, // Target
                    new object[] { }); // Args

                var eventLoopEndedSignal = eventLoopRunnerType.InvokeMember(
                    "eventLoopEndedSignal",
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
                    null, // Binder
                    eventRunner, // Target
                    null); // Args

                // Blocks until the loop signals that it has ended. This wait is why the sequence
                // runs on its own thread and not the caller's.
                manualResetEventType.InvokeMember(
                    "WaitOne",
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
                    null, // Binder
                    eventLoopEndedSignal, // Target
                    new object[] { }); // Args

                // Both events are closed only after the loop has ended, so the loop never waits on
                // a closed event.
                manualResetEventType.InvokeMember(
                    "Close",
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
                    null, // Binder
                    eventLoopEndedSignal, // Target
                    new object[] { }); // Args

                manualResetEventType.InvokeMember(
                    "Close",
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod,
                    null, // Binder
                    waitCommEventWaitHandle, // Target
                    new object[] { }); // Args
            }
            catch
            {
            }
            finally
            {
                try
                {
                    // This runs in finally, so the handle is closed even when stopping the loop
                    // failed.
                    this.serialStreamHandle.Close();
                }
                catch
                {
                }

                // Clearing the stream's private handle field leaves the stream with no reference
                // to the handle just closed.
                serialStreamType.InvokeMember(
                    "_handle",
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField,
                    null, // Binder
                    baseStream, // Target
                    new object[] { null }); // Args

                // The SerialPort's finalizer is suppressed, so it does not run after this manual
                // close.
                GC.SuppressFinalize(this.serialPort);
            }
        }

        /// <summary>
        /// This method uses to Read configuration form the device
        /// </summary>
        /// <param name="counterId">Selected counter</param>
        /// <returns>Resturns the Function correspong to current value in the device/ NULL will also return if the configuration is failed</returns>
        public Dictionary<string, XElement> ReadConfiguration(int counterId)
        {
            // Same validation as OpenConfiguration, but the source is MelvadexConstants.ReadLog from
            // the last device read. UserTimes is looked up only when ConfigureUserTimes is set, so
            // the log may omit it otherwise, and the result has no FreeTextField entry.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            Dictionary<string, XElement> melvadex900Settings = null;
            XElement functionsToIterate = null;
            try
            {
                if (string.IsNullOrEmpty(counterId.ToString(CultureInfo.InvariantCulture)))
                {
                    throw new MelvadexException("IDS_Melvadex_MSG6");
                }

                melvadex900Settings = new Dictionary<string, XElement>();

                // Get the Each functions from the loaded  log
                IEnumerable<XElement> functionDataFromXmlFile = MelvadexConstants.ReadLog.Descendants("Function");

                // Get the preset/prescal and UserTimes value
                XElement userTimesValues = null;
                if (MelvadexConstants.ConfigureUserTimes)
                {
                    userTimesValues =
                        MelvadexConstants.ReadLog.Descendants("UserTimes").ElementAt(0);
                }

                XElement presetValues =
                    MelvadexConstants.ReadLog.Descendants("PresetPrescaler").ElementAt(0);

                FunctionService functionService = new FunctionService();

                // Get the function from the configuration file in Melvadex900 supported format
                var functionsFromMelvadexFile =
                    functionService.LoadFunctionsAndValues(
                        MelvadexConstants.CurrentCounter);

                // The definitions are loaded for the CurrentCounter already in place, not for
                // counterId. counterId becomes CurrentCounter only after validation passes.
                IEnumerable<XElement> functionElement = functionsFromMelvadexFile.Element("Functions").Elements("Function");

                // Create functions Elements
                functionsToIterate = new XElement("Functions", functionsToIterate);

                // Check whether the function count is matching
                if (functionElement.Count() != functionDataFromXmlFile.Count())
                {
                    throw new MelvadexException("IDS_Melvadex_MSG5");
                }

                // Iterate to Log File data 
                foreach (XElement function in functionElement)
                {

                    // Code matching and the upper-bound check follow the same rules as in
                    // OpenConfiguration.
                    if (functionDataFromXmlFile.Where(t => t.Attribute("Code").ToString() == function.Attribute("Code").ToString()).Count() != 0)
                    {
                        // Check the loaded value in the log file is existing in Melvadex900 supported function value.
                        if ((
                            Convert.ToInt32(
                                functionDataFromXmlFile.Where(
                                t => t.Attribute("Code").ToString() == function.Attribute("Code").ToString()).
                                    Attributes("Value").First().Value, CultureInfo.InvariantCulture)
                                <= function.Descendants("Value").Attributes("Id").Select(t => Convert.ToInt32(t.Value, CultureInfo.InvariantCulture)).Max()))
                        {
                            function.SetAttributeValue("CurrentValue",
                                functionDataFromXmlFile.Where(
                                    t => t.Attribute("Code").ToString() == function.Attribute("Code").ToString()).
                                    Attributes("Value").First().Value);
                            functionsToIterate.Add(function);
                        }
                        else
                        {
                            throw new MelvadexException("IDS_Melvadex_MSG5");
                        }
                    }
                    else
                    {
                        throw new MelvadexException("IDS_Melvadex_MSG5");
                    }

                }

                // Check whether the function count is matching with Original count
                if (functionsToIterate.Elements().Count() != functionElement.Count())
                {
                    throw new MelvadexException("IDS_Melvadex_MSG5");
                }

                // Check for Dependency Rules
                this.CheckFunctionDependencyRules(functionsToIterate);
                //Set the current count, time unit and decimal value
                MelvadexConstants.CurrentCounter =
                    counterId;

                //// Set the current time unit
                //// For Counter Mode Prescale, the Time Unit will be Hex i.e "HH:MM:SS.cc"
                ////                                   Else            Dec  

                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    var currentTimeUnit = functionElement.Where(t => t.Attribute("Code").Value == "F1");
                    MelvadexConstants.CurrentTimeUnit =
                        Convert.ToInt32(currentTimeUnit.Attributes("CurrentValue").First().Value, CultureInfo.InvariantCulture) + 1;
                }
                else
                {
                    MelvadexConstants.CurrentTimeUnit = MelvadexConstants.DefaultTimeUnit;
                }

                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    var decimalPoint = functionElement.Where(t => t.Attribute("Code").Value == "F2");
                    MelvadexConstants.CurrentDecimalPoint =
                        Convert.ToInt32(decimalPoint.Attributes("CurrentValue").First().Value, CultureInfo.InvariantCulture) + 1;
                }
                else
                {
                    var decimalPoint = functionElement.Where(t => t.Attribute("Code").Value == "F13");
                    MelvadexConstants.CurrentDecimalPoint =
                        Convert.ToInt32(decimalPoint.Attributes("CurrentValue").First().Value, CultureInfo.InvariantCulture) + 1;
                }
                //// For Counter Mode Prescale, the Decimal Point will be F2
                ////                                  Else            F13

                melvadex900Settings.Add("Functions", functionsToIterate);

                if (MelvadexConstants.ConfigureUserTimes)
                {
                    melvadex900Settings.Add("UserTimes", userTimesValues);
                }

                melvadex900Settings.Add("PresetPrescaler", presetValues);

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException t)
            {
                Logging.LogMessages(this, t.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Critical);
                throw;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Critical);
                throw;
            }

            return melvadex900Settings;
        }

        /// <summary>
        /// This method Checks the all the Dependency rules for each rules,
        /// If the Dependency rule couldn't fit then the method throws exception
        /// </summary>
        /// <param name="ModifiedElement">XML element to Check</param>
        private void CheckFunctionDependencyRules(XElement ModifiedElement)
        {
            // Rejects a combination that a rule forbids. A function's Rules hold Value entries,
            // and an entry with Mandatory "1" rejects the set when this function's CurrentValue
            // equals the entry's ID while the function named by Code has CurrentValue equal to
            // RuleID. Example: a function at CurrentValue 2 with an entry Code F1, RuleID 1, ID 2,
            // Mandatory 1, and F1 at CurrentValue 1, raises IDS_Melvadex_MSG5. Every function must
            // carry CurrentValue; a missing one raises an exception that is logged and rethrown.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                foreach (XElement function in ModifiedElement.Elements("Function"))
                {
                    // get all dependency rules from Function
                    IEnumerable<XElement> rulesFromFunction = function.Elements("Rules");
                    // Functions without Rules are not checked themselves, but other functions'
                    // rules can still refer to them.
                    if (rulesFromFunction.Count() != 0)
                    {
                        //function code is distinct from entire function
                        var functionDependency = (from dependent in rulesFromFunction.Elements("Value").Attributes("Code")
                                                  select dependent.Value).Distinct();
                        //Function from dependency is intersected with entire function
                        var functionDependencyValues =
                                from dependent in ModifiedElement.Elements("Function").Join(functionDependency, currentFunction => currentFunction.Attribute("Code").Value, dependentFunction => dependentFunction.ToString(), (dependent, dependentFunction) => new { Code = dependent.Attribute("Code").Value, CurrentValue = dependent.Attribute("CurrentValue").Value })
                                select dependent;

                        // Codes are made distinct first, so each referenced function is joined
                        // once even when several entries name it. Codes that match no function
                        // drop out of the join.
                        foreach (var functionDependencyValue in functionDependencyValues)
                        {
                            if ((from rule in rulesFromFunction.Elements("Value").Where(
                                rule => rule.Attribute("Code").Value == functionDependencyValue.Code && rule.Attribute("RuleID").Value == functionDependencyValue.CurrentValue && rule.Attribute("Mandatory").Value == "1" && rule.Attribute("ID").Value == function.Attribute("CurrentValue").Value)
                                 select rule.Attribute("ID").Value).Count() != 0)
                            {
                                throw new MelvadexException("IDS_Melvadex_MSG5");
                            }
                        }
                    }
                }
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Critical);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Critical);
                throw;
            }
        }

        /// <summary>
        /// Open a serial port connection to a device
        /// </summary>
        /// <param name="comport">Com Port number</param>
        /// <param name="baudRate">Baudrate to open the serial port</param>
        /// <param name="parity">Parity to open the serial port</param>
        /// <param name="dataBits">Data to open the serial port</param>
        /// <param name="stopBits">Stop btis to open the serial port</param>
        private void OpenSerialPortConnection(string comport, string baudRate, string parity, int dataBits, string stopBits)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            try
            {
                // Parity and StopBits arrive as member names of the System.IO.Ports enums, such as
                // "None" or "One". An unknown name makes Enum.Parse throw, and the exception is
                // logged and rethrown. The new port replaces this.serialPort.
                this.serialPort = new SerialPort(
                    comport,
                    Convert.ToInt32(baudRate, CultureInfo.InvariantCulture),
                    (Parity)Enum.Parse(typeof(Parity), parity),
                    dataBits,
                    (StopBits)Enum.Parse(typeof(StopBits), stopBits));

                // No flow control. Pacing comes only from the command delays.
                this.serialPort.Handshake = Handshake.None;

                try
                {
                    if (!this.serialPort.IsOpen)
                    {
                        this.serialPort.Open();
                    }
                }
                catch
                {
                    // Any failure to open the port is reported as IDS_Melvadex_MSG31 in place of the
                    // framework exception.
                    throw new MelvadexException("IDS_Melvadex_MSG31");
                }
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Critical);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Critical);
                throw; 
            }
        }

        /// <summary>
        /// This method will excute ping command and check the device connection
        /// </summary>
        /// <param name="communication">Selected serial port setting from the Main window</param>
        /// <returns>Returns the connection is alive or not</returns>
        public bool CheckDeviceStatus(string[] communication)
        {
            // Pings the device and returns true on the first reply that contains
            // ExpectedPingReply. Only USB mode is handled. The port is closed in finally on every
            // path, including after a true result.
            try
            {
                // Check the type of communication mode
                if (communication[0] == MelvadexConstants.CommunicationMode.USB.ToString())
                {
                    // Load serial port configuration from devicemaster file
                    XElement loadConfig = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                    IEnumerable<XElement> serialPortSetting =
                        from communicationMode in loadConfig.Descendants("SerialPort")
                        select communicationMode;

                    // Sets the serial port setting
                    int carriageReturn = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("CarriageReturn").Value, CultureInfo.InvariantCulture);
                    int numberOfRetry = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("NumberofRetry").Value, CultureInfo.InvariantCulture);
                    string stopBits = serialPortSetting.ElementAt(0).Attribute("StopBits").Value;
                    string parity = serialPortSetting.ElementAt(0).Attribute("Parity").Value;
                    int dataBits = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("DataBits").Value, CultureInfo.InvariantCulture);
                    string command = serialPortSetting.ElementAt(0).Attribute("Ping").Value + Convert.ToChar(carriageReturn);
                    int writeCommandDelay = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("WriteCommandDelay").Value, CultureInfo.InvariantCulture);
                    string expectedPingReply = serialPortSetting.ElementAt(0).Attribute("ExpectedPingReply").Value;
                
                    // Open the serial port
                    this.OpenSerialPortConnection(communication[1], communication[2], parity, dataBits, stopBits);
                    this.serialPort.ReadTimeout = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("ReadTimeout").Value, CultureInfo.InvariantCulture);
                    this.serialPort.WriteTimeout = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("WriteTimeout").Value, CultureInfo.InvariantCulture);
                    retryCount = 0;

                    // Command iteration and check the device connection
                    for (int i = 0; i < numberOfRetry; i++)
                    {
                        // Each attempt's exceptions, such as a read timeout, are discarded and the
                        // next attempt follows. With NumberofRetry 0 nothing is sent and the
                        // result is false.
                        try
                        {
                            this.serialPort.Write(command);
                            Thread.Sleep(writeCommandDelay);
                            string iReadCommandResult = string.Empty;
                            // ReadTo waits up to ReadTimeout for the carriage return. The
                            // terminator is not part of the returned text.
                            iReadCommandResult = this.serialPort.ReadTo(Convert.ToChar(carriageReturn).ToString());
                            if (iReadCommandResult.Contains(expectedPingReply))
                            {
                                return true;
                            }
                        }
                        catch
                        {
                        }
                    }

                    return false;
                }
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Critical);
                return false;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Critical);
                return false;
            }
            finally
            {
                // When the port no longer reports itself open, the reflection workaround closes
                // its native handle.
                if (this.serialPort != null)
                {
                    if (serialPort.IsOpen)
                    {
                        this.serialPort.Close();
                    }
                    else
                    {
                        this.CloseSerialPort();
                    }

                    this.serialPort.Dispose();
                }
            }

            // Reached when the mode is not USB. No ping is sent.
            return false;
        }

        /// <summary>
        /// This will transfer the configuration to the device
        /// </summary>
        /// <param name="allSettings">The configuration data which has to be transferred</param>
        public void TransferConfigurationToDevice(XElement allSettings)
        {
            // Writes the whole configuration over the serial link in a fixed order: counter mode,
            // store, restart, functions, store, restart, presets and prescalers, user times, final
            // store. Everything is then read back. Any mismatch raises IDS_Melvadex_MSG39 after the
            // device has already been written.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Load serial port configuration from devicemaster file
                XElement loadConfig = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                IEnumerable<XElement> serialPortSetting =
                    from communicationMode in loadConfig.Descendants("SerialPort")
                    select communicationMode;

                // Set serial port setting
                string stopBits = serialPortSetting.ElementAt(0).Attribute("StopBits").Value;
                string parity = serialPortSetting.ElementAt(0).Attribute("Parity").Value;
                int dataBits = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("DataBits").Value, CultureInfo.InvariantCulture);
                int carriageReturn = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("CarriageReturn").Value, CultureInfo.InvariantCulture);
                int numberOfRetry = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("NumberofRetry").Value, CultureInfo.InvariantCulture);
                expectedReturn = serialPortSetting.ElementAt(0).Attribute("ExpectedReturn").Value;
                int restartCommandDelay = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("RestartCommandDelay").Value, CultureInfo.InvariantCulture);
                int storeCommandDelay = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("StoreCommandDelay").Value, CultureInfo.InvariantCulture);
                writeCommandDelay = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("WriteCommandDelay").Value, CultureInfo.InvariantCulture);
                readCommandDelay = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("ReadCommandDelay").Value, CultureInfo.InvariantCulture);

                this.OpenSerialPortConnection(
                    allSettings.Element("Communication").Attribute("ComPort").Value,
                    allSettings.Element("Communication").Attribute("BaudRate").Value,
                    parity,
                    dataBits,
                    stopBits);

                // Stored for the close workaround before the private handle is read from it.
                baseStream = this.serialPort.BaseStream;

                Assembly assem = Assembly.GetAssembly(this.serialPort.GetType());
                Type serialStreamType = assem.GetType("System.IO.Ports.SerialStream");
                // Reads SerialStream's private _handle field. The close workaround uses it if the
                // port later reports that it is not open.
                object serialStreamHandleObj = serialStreamType.InvokeMember(
                    "_handle",
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
                    null, // Binder
                    baseStream, // Target
                    null); // Args

                this.serialStreamHandle = (SafeHandle)serialStreamHandleObj;
                try
                {
                    // If these attributes are missing or not numeric, the port keeps its default
                    // timeouts.
                    this.serialPort.ReadTimeout = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("ReadTimeout").Value, CultureInfo.InvariantCulture);
                    this.serialPort.WriteTimeout = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("WriteTimeout").Value, CultureInfo.InvariantCulture);
                }
                catch
                {
                }

                // Reset for each operation. TransferToDevice accumulates into these counters
                // across all the commands below.
                totalCommands = 0;
                executedCommands = 0;
                retryCount = 0;
                // Total number of commands for the progress update
                if (MelvadexConstants.ConfigureUserTimes == false)
                {
                    // Six fixed commands: the mode write, three stores and two restarts. Example:
                    // 3 preset/prescaler entries and 20 functions give 29 commands.
                    totalCommands = (allSettings.Descendants("PresetPrescaler").Elements().Count()) + (allSettings.Descendants("Functions").Elements().Count()) + 6;
                }
                else if (MelvadexConstants.configurePrescaler == false)
                {
                    // User times are counted here. One is taken off for the first preset/prescaler
                    // entry, which is skipped when the prescaler is not configured. Example: 3 +
                    // 20 + 6 + 4 - 1 = 32.
                    totalCommands = (allSettings.Descendants("PresetPrescaler").Elements().Count()) + (allSettings.Descendants("Functions").Elements().Count()) + 6 + (allSettings.Descendants("UserTimes").Elements().Count()) - 1;
                }
                else
                {
                    totalCommands = (allSettings.Descendants("PresetPrescaler").Elements().Count()) + (allSettings.Descendants("Functions").Elements().Count()) + 6 + (allSettings.Descendants("UserTimes").Elements().Count());
                }

                this.UpdateStatusExecuted(this, new DataEventArgs<string>("IDS_Melvadex_MSG41"));

                // Transfer the counter modes to the device
                this.TransferToDevice(
                    allSettings.Element("CounterMode").Attribute("WriteCommand").Value,
                    carriageReturn,
                    numberOfRetry,
                    writeCommandDelay);

                // Send the store command to the device, so it will get stored on its non-volative memory
                this.TransferToDevice(
                    loadConfig.Descendants("SerialPort").ElementAt(0).Attribute("StoreEEPROM").Value,
                    carriageReturn,
                    numberOfRetry,
                    storeCommandDelay);

                // Setting timeout for restart command
                this.serialPort.WriteTimeout = Convert.ToInt32(loadConfig.Descendants("SerialPort").ElementAt(0).Attribute("RestartTimeout").Value, CultureInfo.InvariantCulture);

                // Send the restart command to apply the counter mode change
                this.TransferToDevice(
                    loadConfig.Descendants("SerialPort").ElementAt(0).Attribute("RestartCounter").Value,
                    carriageReturn,
                    numberOfRetry,
                    restartCommandDelay);

                // WriteTimeout goes back to its normal value after the restart, so RestartTimeout
                // applies to the restart command alone.
                try
                {
                    this.serialPort.WriteTimeout = Convert.ToInt32(loadConfig.Descendants("SerialPort").ElementAt(0).Attribute("WriteTimeout").Value, CultureInfo.InvariantCulture);
                }
                catch
                {
                }

                // Transfer function to the device
                foreach (XElement function in allSettings.Descendants("Functions").Elements())
                {
                    // Functions are written only after the restart that applies the new counter
                    // mode. Each line is the function's write command, a space and its stored
                    // value.
                    this.TransferToDevice(
                        function.Attribute("WriteCommand").Value + " " + function.Attribute("Value").Value,
                        carriageReturn,
                        numberOfRetry,
                        writeCommandDelay);
                }

                // Send the store command to the device, so it will get stored on its non-volative memory
                this.TransferToDevice(
                    loadConfig.Descendants("SerialPort").ElementAt(0).Attribute("StoreEEPROM").Value,
                    carriageReturn,
                    numberOfRetry,
                    storeCommandDelay);

                // Setting timeout for restart command
                try
                {
                    this.serialPort.WriteTimeout = Convert.ToInt32(loadConfig.Descendants("SerialPort").ElementAt(0).Attribute("RestartTimeout").Value, CultureInfo.InvariantCulture);
                }
                catch
                {
                }

                // Send the restart command to apply the counter mode change
                this.TransferToDevice(
                    loadConfig.Descendants("SerialPort").ElementAt(0).Attribute("RestartCounter").Value,
                    carriageReturn,
                    numberOfRetry,
                    restartCommandDelay);

                try
                {
                    this.serialPort.WriteTimeout = Convert.ToInt32(loadConfig.Descendants("SerialPort").ElementAt(0).Attribute("WriteTimeout").Value, CultureInfo.InvariantCulture);
                }
                catch
                {
                }

                string preSetVal = string.Empty;
                // True means the entry is sent. On the timer without a configured prescaler the flag
                // starts false. Only the first PresetPrescaler element in document order is then
                // skipped, and the flag turns true again for the rest.
                bool noPresPresc = true;

                // Skip the first preset/prescaler entry when the prescaler is not configured
                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    if (MelvadexConstants.configurePrescaler == false)
                    {
                        noPresPresc = false;
                    }

                    if (MelvadexConstants.configurePrescaler == true)
                    {
                        noPresPresc = true;
                    }
                }

                // Transfer preset/prescal to the device
                foreach (XElement presetFunction in allSettings.Descendants("PresetPrescaler").Elements())
                {
                    if (noPresPresc == true)
                    {
                        // An empty Value falls back to DefaultValue, which goes through
                        // PresetConversion whether the entry is a preset or a prescaler.
                        if ((string.IsNullOrEmpty(presetFunction.Attribute("Value").Value)) == false)
                        {
                            //// If time unit value is hex then convert

                            //// For Counter Mode Prescale, the Time Unit will be Hex i.e "HH:MM:SS.cc"
                            ////                                   Else            Dec  

                            if (MelvadexConstants.CurrentTimeUnit == MelvadexConstants.TimeUnitHIndex && (presetFunction.Name.ToString().Contains("Preset")))
                            {
                                // In the hex time unit, a preset in HH:MM:SS.cc form is sent with
                                // the colons removed, e.g. "12:34:56.78" becomes "123456.78".
                                preSetVal = presetFunction.Attribute("Value").Value.Replace(":", string.Empty);
                            }
                            else if (presetFunction.Name.ToString().Contains("Preset"))
                            {
                                // A decimal preset drops its separator before conversion: a comma
                                // if there is one, otherwise a dot. Both "12,5" and "12.5" become
                                // "125".
                                preSetVal =
                                    presetFunction.Attribute("Value").Value.Contains(',') ?
                                    DecimalPointConverter.PresetConversion(presetFunction.Attribute("Value").Value.Replace(",", string.Empty)) :
                                    DecimalPointConverter.PresetConversion(presetFunction.Attribute("Value").Value.Replace(".", string.Empty));
                            }
                            else
                            {
                                // An entry whose name lacks "Preset" is treated as a prescaler and
                                // converted as entered.
                                preSetVal =
                                    DecimalPointConverter.PrescalerConversion(
                                        presetFunction.Attribute("Value").Value);
                            }

                            this.TransferToDevice(
                                presetFunction.Attribute("WriteCommand").Value + " " + preSetVal,
                                carriageReturn,
                                numberOfRetry,
                                writeCommandDelay);
                        }
                        else
                        {
                            this.TransferToDevice(
                                presetFunction.Attribute("WriteCommand").Value + " " +
                                DecimalPointConverter.PresetConversion(presetFunction.Attribute("DefaultValue").Value),
                                carriageReturn,
                                numberOfRetry,
                                writeCommandDelay);
                        }
                    }
                    else
                    {
                        noPresPresc = true;
                    }
                }

                // Transfer user times to the device
                if (MelvadexConstants.ConfigureUserTimes == true)
                {
                    foreach (XElement userTimes in allSettings.Descendants("UserTimes").Elements())
                    {
                        // An empty user time falls back to DefaultValue, and both go through
                        // UserTimesConversion.
                        if ((string.IsNullOrEmpty(userTimes.Attribute("Value").Value)) == false)
                        {
                            preSetVal = DecimalPointConverter.UserTimesConversion(userTimes.Attribute("Value").Value);
                            this.TransferToDevice(
                                userTimes.Attribute("WriteCommand").Value + " " + preSetVal,
                                carriageReturn,
                                numberOfRetry,
                                writeCommandDelay);
                        }
                        else
                        {
                            this.TransferToDevice(
                                userTimes.Attribute("WriteCommand").Value + " " +
                                DecimalPointConverter.UserTimesConversion(userTimes.Attribute("DefaultValue").Value),
                                carriageReturn,
                                numberOfRetry,
                                writeCommandDelay);
                        }
                    }
                }

                // Send the store command to the device, so it will get stored on its non-volative memory
                this.TransferToDevice(
                    loadConfig.Descendants("SerialPort").ElementAt(0).Attribute("StoreEEPROM").Value,
                    carriageReturn,
                    numberOfRetry,
                    storeCommandDelay);

                // Status switches to the read-back phase. CheckDeviceValues resets the progress
                // counters for it.
                this.UpdateStatusExecuted(this, new DataEventArgs<string>("IDS_Melvadex_MSG40"));

                // Verify the device values against the transferred configuration
                if (this.CheckDeviceValues(allSettings, carriageReturn, numberOfRetry) == false)
                {
                    // TransferLog still holds the per-item results when this is raised.
                    throw new MelvadexException("IDS_Melvadex_MSG39");
                }
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Critical);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Critical);
                throw;
            }
            finally
            {
                // Same close path as the other device operations: Close when the port is open,
                // otherwise the handle workaround, then Dispose.
                if (this.serialPort != null)
                {
                    if (serialPort.IsOpen)
                    {
                        this.serialPort.Close();
                    }
                    else
                    {
                        this.CloseSerialPort();
                    }

                    this.serialPort.Dispose();
                }
            }
        }

        /// <summary>
        /// Transfer a command to the device
        /// </summary>
        /// <param name="command">Command to be transferred</param>
        /// <param name="carriageReturn">Carriage return of the command</param>
        /// <param name="numberOfRetry">The number of time the transfer has to be attempted</param>
        /// <param name="commandDelay">Delay for transfer action</param>
        public void TransferToDevice(string command, int carriageReturn, int numberOfRetry, int commandDelay)
        {
            // Sends one command, waits commandDelay milliseconds and expects a reply that contains
            // expectedReturn. The calling operation must load expectedReturn and the port settings
            // from MasterData before the first call.
            try
            {
                // Append carriage return
                command = command + Convert.ToChar(carriageReturn);

                try
                {
                    // Write commands to serial port
                    this.serialPort.Write(command);
                }
                catch
                {
                }

                // Delay until the device update its values
                Thread.Sleep(commandDelay);

                // Read the comands from serial port
                string readCommandResult = string.Empty;

                try
                {
                    // Write and read errors are discarded above and here. A failed exchange
                    // therefore shows up below only as a reply without expectedReturn, and a read
                    // timeout leaves the empty string.
                    readCommandResult = this.serialPort.ReadTo(Convert.ToChar(carriageReturn).ToString());
                }
                catch
                {
                }

                // If the read command doesnt match with the excpected command, then log suitable message
                if (!readCommandResult.Contains(expectedReturn))
                {
                    this.retryCount++;
                    // retryCount is shared by every level of the recursion, so with NumberofRetry
                    // n a command is sent at most n + 1 times before it fails.
                    if (this.retryCount <= numberOfRetry)
                    {
                        // Iterate until the retry count excceed
                        Logging.LogMessages(this, command, Logging.MelvadexMessageType.Critical);
                        // The carriage return is stripped before the recursive call because the
                        // call appends it again. Each retry adds one level of recursion.
                        this.TransferToDevice(command.Replace(Convert.ToChar(carriageReturn).ToString(), string.Empty), carriageReturn, numberOfRetry, commandDelay);
                        // On success the recursive call has already counted this command, and the
                        // code below counts it again, so one is subtracted here. Example: a
                        // command that succeeds on its second send goes +1 inside, -1 here and +1
                        // below, a net +1.
                        this.executedCommands = this.executedCommands - 1;
                    }
                    else
                    {
                        // A failure while nothing has been counted means the first command of the
                        // sequence never got the expected reply, and that gets its own message.
                        // Later failures separate an empty reply from a wrong one.
                        if (this.executedCommands == 0)
                        {
                            throw new MelvadexException("IDS_Melvadex_MSG32");
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(readCommandResult))
                            {
                                throw new MelvadexException("IDS_Melvadex_MSG7");
                            }

                            throw new MelvadexException("IDS_Melvadex_MSG30");
                        }
                    }                    
                }

                // Reset after each success, so the retry limit applies to each command separately.
                retryCount = 0;
                this.executedCommands = this.executedCommands + 1;
                // change the progress bar step
                this.UpdateProgressExecuted(this, new DataEventArgs<int>(Convert.ToInt32((this.executedCommands / this.totalCommands) * 100, CultureInfo.InvariantCulture)));
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Critical);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Critical);
                throw;
            }
        }

        /// <summary>
        /// Check the device valuse after every configuration for verification
        /// </summary>
        /// <param name="allSettings">Configuration to verify</param>
        /// <param name="carriageReturn">Carriage return value for configuration command</param>
        /// <param name="numberOfRetry">Retry value for the read comands</param>
        /// <returns>Returns true if all the command relates with the configuration, else false</returns>
        /// <remarks>Logging for read commands is done by the steps</remarks>
        private bool CheckDeviceValues(XElement allSettings, int carriageReturn, int numberOfRetry)
        {
            // Reads back the counter mode, functions, presets and prescalers, and user times,
            // compares each with allSettings and stores the rows in TransferLog. A mismatch marks
            // its row false and makes the result false, but reading goes on through every item.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            var checkResult = true;
            try
            {
                // Intialize values for progress bar change
                this.totalCommands = 0;
                if (MelvadexConstants.ConfigureUserTimes == false)
                {
                    // The +1 is the counter mode read. Example: 3 preset/prescaler entries and 20
                    // functions give 24 reads.
                    this.totalCommands = (allSettings.Descendants("PresetPrescaler").Elements().Count()) + (allSettings.Descendants("Functions").Elements().Count()) + 1;
                }
                else if (MelvadexConstants.configurePrescaler == false)
                {
                    // As in the transfer count, one is taken off for the skipped first
                    // preset/prescaler entry.
                    this.totalCommands = (allSettings.Descendants("PresetPrescaler").Elements().Count()) + (allSettings.Descendants("Functions").Elements().Count()) + 1 + (allSettings.Descendants("UserTimes").Elements().Count())-1;
                }
                else
                {
                    this.totalCommands = (allSettings.Descendants("PresetPrescaler").Elements().Count()) + (allSettings.Descendants("Functions").Elements().Count()) + 1 + (allSettings.Descendants("UserTimes").Elements().Count());
                }

                this.executedCommands = 0;

                //// Read Mode
                this.ReadFromDevice(
                allSettings.Element("CounterMode").Attribute("ReadCommand").Value,
                carriageReturn,
                numberOfRetry);
                
                // Result starts empty and is set to false only on a mismatch, so an empty Result
                // marks a match.
                XElement readSettings = new XElement(
                    "Function",
                    new XAttribute("Code", "CounterMode"),
                    new XAttribute("CommandValue", allSettings.Element("CounterMode").Attribute("Id").Value),
                    new XAttribute("CurrentValue", this.readCommandResult),
                    new XAttribute("Result", string.Empty));

                // Compared as text, so the read-back mode must equal the Id attribute exactly.
                if (this.readCommandResult != allSettings.Element("CounterMode").Attribute("Id").Value)
                {
                    readSettings.SetAttributeValue("Result", false);
                    checkResult = false;
                }

                IEnumerable<XElement> functions = allSettings.Descendants("Functions").Elements();
                XElement commandValues = new XElement("Functions");
                commandValues.Add(readSettings);

                foreach (var function in functions)
                {
                    // Read the functions and do the comparison
                    this.readCommandResult = string.Empty;
                    // The field is cleared first because ReadFromDevice writes it only on a valid
                    // reply.
                    if (!string.IsNullOrEmpty(function.Attribute("ReadCommand").Value))
                    {
                        this.ReadFromDevice(
                         function.Attribute("ReadCommand").Value,
                         carriageReturn,
                         numberOfRetry);

                        readSettings = new XElement(
                            "Function",
                            new XAttribute("Code", function.Attribute("Code").Value),
                            new XAttribute("CommandValue", function.Attribute("Value").Value),
                            new XAttribute("CurrentValue", this.readCommandResult),
                            new XAttribute("Result", string.Empty));

                        if (function.Attribute("Value").Value != this.readCommandResult)
                        {
                            readSettings.SetAttributeValue("Result", false);
                            checkResult = false;
                        }
                    }
                    else
                    {
                        // A function without a read command is not read. It leaves the progress
                        // total and is recorded with its configured value as current, which counts
                        // as a match.
                        this.totalCommands = this.totalCommands - 1;

                        readSettings = new XElement(
                            "Function",
                            new XAttribute("Code", function.Attribute("Code").Value),
                            new XAttribute("CommandValue", function.Attribute("Value").Value),
                            new XAttribute("CurrentValue", function.Attribute("Value").Value), // as there is no read command, its value is being set as current value
                            new XAttribute("Result", string.Empty));
                    }

                    commandValues.Add(readSettings);
                }

                // Decimal point used for the preset conversion
                IEnumerable<XElement> decimalPlaceFunctionObject = commandValues.Elements("Function").Where(decimalPlaceFunction => decimalPlaceFunction.Attribute("Code").Value == allSettings.Element("CounterMode").Attribute("PresetDecimalPointFunction").Value);
                // The decimal point comes from the read-back value of the function named by
                // PresetDecimalPointFunction, so this must follow the functions loop that fills
                // commandValues. A code with no row makes First throw.
                int decimalPoint = Convert.ToInt32(decimalPlaceFunctionObject.Attributes("CurrentValue").First().Value, CultureInfo.InvariantCulture);
                var noPresPresc = true;

                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    if (MelvadexConstants.configurePrescaler == false)
                    {
                        noPresPresc = false;
                    }

                    if (MelvadexConstants.configurePrescaler == true)
                    {
                        noPresPresc = true;
                    }
                }

                // Iterate for preset and prescaler values
                foreach (XElement presetFunction in allSettings.Descendants("PresetPrescaler").Elements())
                {
                    // Read the Preset prescaler values and do the comparison
                    if (noPresPresc == true)
                    {
                        this.readCommandResult = string.Empty;

                        // Static cast for the read prescaler function
                        this.ReadPresetPrescalerFromDevice(
                       presetFunction.Attribute("ReadCommand").Value,
                       carriageReturn,
                       numberOfRetry);

                        //// If time unit is Hex then value has to be converted

                        //// For Counter Mode Prescale, the Time Unit will be Hex i.e "HH:MM:SS.cc"
                        ////                                   Else            Dec  
                        if (MelvadexConstants.CurrentTimeUnit == MelvadexConstants.TimeUnitHIndex && (presetFunction.Name.ToString().Contains("Preset")))
                        {
                            // The raw reply is converted to the form the configured value uses:
                            // time text in the hex time unit, the device's decimal point for other
                            // presets and four decimals for prescalers.
                            this.readCommandResult = DecimalPointConverter.ConvertReadDataToTimeUnit(this.readCommandResult);
                        }
                        else if (presetFunction.Name.ToString().Contains("Preset"))
                        {
                            this.readCommandResult = DecimalPointConverter.ConvertReadDataToDecimal(this.readCommandResult, decimalPoint);
                        }
                        else
                        {
                            this.readCommandResult = DecimalPointConverter.ConvertReadDataToDecimal(this.readCommandResult, MelvadexConstants.DefaultPrescalerDecimalPosition);
                            //// Static cast : Prescal value will be 5600 for 5.60, but due to hardware, the Prescale value must always end with 00
                            string prescalVal = presetFunction.Attribute("Value").Value;
                            // The configured prescaler goes through the same conversion as the
                            // transfer, then gets a dot four characters from the end, e.g. "12345"
                            // becomes "1.2345". A converted value shorter than four characters
                            // makes Insert throw.
                            prescalVal = DecimalPointConverter.PrescalerConversion(prescalVal); 
                            prescalVal = prescalVal.Insert(prescalVal.Length - MelvadexConstants.DefaultPrescalerDecimalPosition, ".");
                            // Written back into allSettings, so after verification the caller's
                            // element holds the dotted form.
                            presetFunction.Attribute("Value").Value = prescalVal;
                        }

                        readSettings = new XElement(
                            "Function",
                            new XAttribute("Code", presetFunction.Name.ToString()),
                            new XAttribute("CommandValue", presetFunction.Attribute("Value").Value),
                            new XAttribute("CurrentValue", this.readCommandResult),
                            new XAttribute("Result", string.Empty));

                        //// Load run time data from preset prescaler configuration
                        string presetSettingsValue = presetFunction.Attribute("Value").Value.Replace(",", ".");

                        //// If time unit is Hex then value has to be converted
                        
                        //// For Counter Mode Prescale, the Time Unit will be Hex i.e "HH:MM:SS.cc"
                        ////                                   Else            Dec  
                        if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer && MelvadexConstants.CurrentTimeUnit == MelvadexConstants.TimeUnitHIndex)
                        {
                            // On the timer with the hex time unit, values are compared as exact text.
                            if (presetSettingsValue != this.readCommandResult)
                            {
                                readSettings.SetAttributeValue("Result", false);
                                checkResult = false;
                            }
                        }
                        else
                        {
                            // Other values are compared as numbers after commas become dots, so
                            // "5.60" and "5.6" are equal.
                            if (Convert.ToDouble(presetSettingsValue, CultureInfo.InvariantCulture) != Convert.ToDouble(this.readCommandResult, CultureInfo.InvariantCulture))
                            {
                                readSettings.SetAttributeValue("Result", false);
                                checkResult = false;
                            }
                        }

                        commandValues.Add(readSettings);
                    }
                    else
                    {
                        noPresPresc = true;
                    }
                }

                // Iterate for UserTimes values
                if (MelvadexConstants.ConfigureUserTimes == true)
                {
                    foreach (XElement userTimes in allSettings.Descendants("UserTimes").Elements())
                    {
                        this.readCommandResult = string.Empty;

                        // Static cast for the read prescaler function
                        this.ReadPresetPrescalerFromDevice(
                       userTimes.Attribute("ReadCommand").Value,
                       carriageReturn,
                       numberOfRetry);

                        // The reply is read with two decimals and run through UserTimesConversion.
                        // The configured value gets the same conversion. Both sides then end with
                        // a dot two characters from the end, e.g. "1234" becomes "12.34", before
                        // they are compared as text.
                        this.readCommandResult = DecimalPointConverter.ConvertReadDataToDecimal(this.readCommandResult, MelvadexConstants.DefaultUserTimesDecimalPosition);

                        //// Load run time data from User Time configuration
                        this.readCommandResult = DecimalPointConverter.UserTimesConversion(this.readCommandResult);
                        this.readCommandResult = readCommandResult.Insert(this.readCommandResult.Length - MelvadexConstants.DefaultUserTimesDecimalPosition, ".");
                        string userTimesSettingsValue = userTimes.Attribute("Value").Value;
                        userTimesSettingsValue = DecimalPointConverter.UserTimesConversion(userTimesSettingsValue);
                        userTimesSettingsValue = userTimesSettingsValue.Insert(userTimesSettingsValue.Length - MelvadexConstants.DefaultUserTimesDecimalPosition, ".");
                        // The normalized form is written back into allSettings, which the caller
                        // sees afterwards.
                        userTimes.Attribute("Value").Value = userTimesSettingsValue;

                        readSettings = new XElement(
                            "Function",
                            new XAttribute("Code", userTimes.Name.ToString()),
                            new XAttribute("CommandValue", userTimes.Attribute("Value").Value),
                            new XAttribute("CurrentValue", this.readCommandResult),
                            new XAttribute("Result", string.Empty));

                        if (userTimes.Attribute("Value").Value != this.readCommandResult)
                        {
                            readSettings.SetAttributeValue("Result", false);
                            checkResult = false;
                        }

                        commandValues.Add(readSettings);
                    }
                }

                // Add timestamp for log
                readSettings = new XElement(
                            "Counter",
                            new XAttribute("Id", MelvadexConstants.CurrentCounter.ToString(CultureInfo.InvariantCulture)),
                            new XAttribute("TimeStamp", DateTime.Now.ToString()));

                // A final Counter row records the counter ID and the local time of the check in
                // current-culture format.
                commandValues.Add(readSettings);

                // TransferLog is replaced only when the whole read-back completes. A failed read
                // leaves the previous log in place.
                MelvadexConstants.TransferLog = commandValues;
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Critical);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Critical);
                throw;
            }

            return checkResult;
        }

        /// <summary>
        /// This method will read all the commands from the device
        /// </summary>
        /// <param name="allSettings">XML Element data to be read</param>
        /// <returns>returns the read status</returns>
        public bool ReadConfigurationFromDevice(XElement allSettings)
        {
            // Reads every function and preset/prescaler, and the user times when enabled, into
            // MelvadexConstants.ReadLog, which ReadConfiguration then validates. The port comes from
            // DefaultComport and DefaultBaudRate, not from allSettings. Every failure rethrows, so
            // a returned value is always true.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            bool readResult = true;
            this.totalCommands = 0;
            try
            {
                // Load serial port configuration from devicemaster file
                XElement loadConfig = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                IEnumerable<XElement> serialPortSetting =
                    from communicationMode in loadConfig.Descendants("SerialPort")
                    select communicationMode;

                // Sets the serial port setting
                string stopBits = serialPortSetting.ElementAt(0).Attribute("StopBits").Value;
                string parity = serialPortSetting.ElementAt(0).Attribute("Parity").Value;
                int dataBits = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("DataBits").Value, CultureInfo.InvariantCulture);
                int carriageReturn = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("CarriageReturn").Value, CultureInfo.InvariantCulture);
                int numberOfRetry = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("NumberofRetry").Value, CultureInfo.InvariantCulture);
                expectedReturn = serialPortSetting.ElementAt(0).Attribute("ExpectedReturn").Value;
                writeCommandDelay = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("WriteCommandDelay").Value, CultureInfo.InvariantCulture);
                readCommandDelay = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("ReadCommandDelay").Value, CultureInfo.InvariantCulture);

                this.OpenSerialPortConnection(
                    MelvadexConstants.DefaultComport, MelvadexConstants.DefaultBaudRate, parity, dataBits, stopBits);

                baseStream = this.serialPort.BaseStream;

                Assembly assem = Assembly.GetAssembly(this.serialPort.GetType());
                Type serialStreamType = assem.GetType("System.IO.Ports.SerialStream");
                object serialStreamHandleObj = serialStreamType.InvokeMember(
                    "_handle",
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
                    null, // Binder
                    baseStream, // Target
                    null); // Args
                this.serialStreamHandle = (SafeHandle)serialStreamHandleObj;

                try
                {
                    this.serialPort.ReadTimeout = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("ReadTimeout").Value, CultureInfo.InvariantCulture);
                    this.serialPort.WriteTimeout = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("WriteTimeout").Value, CultureInfo.InvariantCulture);
                }
                catch
                {
                }

                // CurrentCounter is used as it stands. This method does not read the counter mode.
                XElement configurationSettings = new XElement("CounterMode", new XAttribute("ID", MelvadexConstants.CurrentCounter.ToString(CultureInfo.InvariantCulture)));
                XElement functions = new XElement("Functions");
                XElement userTimes = new XElement("UserTimes");
                XElement presetPrescalerValues = new XElement("PresetPrescaler");
                
                // Initialise the counter for progress bar update
                executedCommands = 0;
                retryCount = 0;

                if (MelvadexConstants.ConfigureUserTimes == false)
                {
                    this.totalCommands = (allSettings.Descendants("PresetPrescaler").Elements().Count()) + (allSettings.Descendants("Functions").Elements().Count()) + 1;
                }
                else if (MelvadexConstants.configurePrescaler == false)
                {
                    this.totalCommands = (allSettings.Descendants("PresetPrescaler").Elements().Count()) + (allSettings.Descendants("Functions").Elements().Count()) + 1 + (allSettings.Descendants("UserTimes").Elements().Count())-1;
                }
                else
                {
                    this.totalCommands = (allSettings.Descendants("PresetPrescaler").Elements().Count()) + (allSettings.Descendants("Functions").Elements().Count()) + 1 + (allSettings.Descendants("UserTimes").Elements().Count());
                }

                this.UpdateStatusExecuted(this, new DataEventArgs<string>("IDS_Melvadex_MSG40"));

                // Iterate through all functions and read their value from device
                XElement functionValues;
                foreach (XElement function in allSettings.Descendants("Functions").Elements())
                {
                    if (!string.IsNullOrEmpty(function.Attribute("ReadCommand").Value))
                    {
                        this.ReadFromDevice(function.Attribute("ReadCommand").Value, carriageReturn, numberOfRetry);

                        functionValues = new XElement(
                            "Function",
                        new XAttribute("Code", function.Attribute("Code").Value),
                        new XAttribute("Value", this.readCommandResult));
                    }
                    else
                    {
                        // A function without a read command leaves the progress total and is
                        // logged as "0".
                        this.totalCommands = this.totalCommands - 1;
                        functionValues = new XElement(
                        "Function",
                        new XAttribute("Code", function.Attribute("Code").Value),
                        new XAttribute("Value", "0"));
                    }

                    functions.Add(functionValues);
                }

                // Decide whether the first preset/prescaler entry is read
                bool noPresPresc = true;

                // Functions are read before presets because the device's F20 value decides the
                // skip: 0 skips the first preset/prescaler entry, and 1 or any other value reads
                // them all. A missing F20 row makes First throw.
                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    //// When function F20 is 0, the first preset/prescaler entry is skipped
                    var prescalCounter = new XElement("prescaler");
                    prescalCounter.Add(functions);

                    IEnumerable<XElement> allFunctions = from Functioncode in prescalCounter.Descendants("Functions").Elements("Function")
                                                         select Functioncode;
                    var dec = from Functioncode in allFunctions where Functioncode.Attribute("Code").Value == "F20" select Functioncode;

                    if (Convert.ToInt32(dec.Attributes("Value").First().Value) == 0)
                    {
                        noPresPresc = false;
                    }

                    if (Convert.ToInt32(dec.Attributes("Value").First().Value) == 1)
                    {
                        noPresPresc = true;
                    }
                }

                foreach (XElement presetPrescaler in allSettings.Descendants("PresetPrescaler").Elements())
                {
                    if (noPresPresc == true)
                    {
                        this.ReadPresetPrescalerFromDevice(presetPrescaler.Attribute("ReadCommand").Value, carriageReturn, numberOfRetry);

                        // Replies are stored raw, as element text under each entry's name.
                        functionValues = new XElement(presetPrescaler.Name.ToString());
                        functionValues.SetValue(this.readCommandResult);

                        presetPrescalerValues.Add(functionValues);
                    }
                    else
                    {
                        noPresPresc = true;
                    }
                }

                // UserTime function is optional, so this condition will determine whether it supported
                if (MelvadexConstants.ConfigureUserTimes == true)
                {
                    foreach (XElement userTime in allSettings.Descendants("UserTimes").Elements())
                    {
                        this.ReadPresetPrescalerFromDevice(userTime.Attribute("ReadCommand").Value, carriageReturn, numberOfRetry);

                        functionValues = new XElement(userTime.Name.ToString());
                        functionValues.SetValue(this.readCommandResult);

                        userTimes.Add(functionValues);
                    }
                }

                configurationSettings.Add(functions);
                configurationSettings.Add(presetPrescalerValues);
                if (MelvadexConstants.ConfigureUserTimes == true)
                {
                    configurationSettings.Add(userTimes);
                }

                // ReadLog is replaced only after all reads succeed.
                MelvadexConstants.ReadLog = configurationSettings;

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                readResult = false;
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Critical);
                throw;
            }
            catch (Exception exception)
            {
                readResult = false;
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Critical);
                throw;
            }
            finally
            {
                if (this.serialPort != null)
                {
                    if (serialPort.IsOpen)
                    {
                        this.serialPort.Close();
                    }
                    else
                    {
                        this.CloseSerialPort();
                    }

                    this.serialPort.Dispose();
                }
            }

            return readResult;
        }

        /// <summary>
        /// This method uses to read  counter value is device
        /// </summary>
        /// <param name="allSettings">counter val to be read</param>
        public void ReadCounterTypeFromDevice(XElement allSettings)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            this.totalCommands = 0;
            try
            {
                // Load serial port configuration from devicemaster file
                XElement loadConfig = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                IEnumerable<XElement> serialPortSetting =
                    from communicationMode in loadConfig.Descendants("SerialPort")
                    select communicationMode;

                // Sets the serial port setting
                string stopBits = serialPortSetting.ElementAt(0).Attribute("StopBits").Value;
                string parity = serialPortSetting.ElementAt(0).Attribute("Parity").Value;
                int dataBits = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("DataBits").Value, CultureInfo.InvariantCulture);
                int carriageReturn = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("CarriageReturn").Value, CultureInfo.InvariantCulture);
                int numberOfRetry = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("NumberofRetry").Value, CultureInfo.InvariantCulture);
                expectedReturn = serialPortSetting.ElementAt(0).Attribute("ExpectedReturn").Value;
                writeCommandDelay = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("WriteCommandDelay").Value, CultureInfo.InvariantCulture);
                readCommandDelay = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("ReadCommandDelay").Value, CultureInfo.InvariantCulture);

                this.OpenSerialPortConnection(
                    allSettings.Element("Communication").Attribute("ComPort").Value,
                    allSettings.Element("Communication").Attribute("BaudRate").Value,
                    parity,
                    dataBits,
                    stopBits);

                baseStream = this.serialPort.BaseStream;

                Assembly assem = Assembly.GetAssembly(this.serialPort.GetType());
                Type serialStreamType = assem.GetType("System.IO.Ports.SerialStream");
                object serialStreamHandleObj = serialStreamType.InvokeMember(
                    "_handle",
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
                    null, // Binder
                    baseStream, // Target
                    null); // Args

                this.serialStreamHandle = (SafeHandle)serialStreamHandleObj;

                try
                {
                    this.serialPort.ReadTimeout = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("ReadTimeout").Value, CultureInfo.InvariantCulture);
                    this.serialPort.WriteTimeout = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("WriteTimeout").Value, CultureInfo.InvariantCulture);
                }
                catch
                {
                }

                {
                    executedCommands = 0;
                    retryCount = 0;
                    // A single read, so a total of 1 takes progress to 100% on success.
                    totalCommands = 1;
                    UpdateStatusExecuted(this, new DataEventArgs<string>("IDS_Melvadex_MSG40"));
                    // Read the counter mode from the device
                    // A failed read is discarded here. The field is cleared first, so a failed
                    // read leaves CurrentCounter unchanged instead of parsing an earlier reply.
                    this.readCommandResult = null;
                    try
                    {
                        this.ReadFromDevice(
                            allSettings.Element("CounterMode").Attribute("ReadCommand").Value,
                            carriageReturn,
                            numberOfRetry);
                    }
                    catch
                    {
                    }

                    if (this.readCommandResult != null)
                    {
                        // A non-numeric reply makes Convert throw, and the exception is logged and
                        // rethrown.
                        MelvadexConstants.CurrentCounter = Convert.ToInt32(readCommandResult, CultureInfo.InvariantCulture);
                    }
                }

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Critical);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Critical);
                throw;
            }
            finally
            {
                if (this.serialPort != null)
                {
                    if (serialPort.IsOpen)
                    {
                        this.serialPort.Close();
                    }
                    else
                    {
                        this.CloseSerialPort();
                    }

                    this.serialPort.Dispose();
                }
            }
        }

        /// <summary>
        /// This method uses to read the Deviece Serial number
        /// </summary>
        /// <param name="communication">Communication port settings</param>
        /// <returns>Returns the serial number</returns>
        public string ReadDeviceSerialNumber(string[] communication)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                this.totalCommands = 0;
                // Load serial port configuration from devicemaster file
                XElement loadConfig = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                IEnumerable<XElement> serialPortSetting =
                    from communicationMode in loadConfig.Descendants("SerialPort")
                    select communicationMode;

                // Sets the serial port setting
                string stopBits = serialPortSetting.ElementAt(0).Attribute("StopBits").Value;
                string parity = serialPortSetting.ElementAt(0).Attribute("Parity").Value;
                int dataBits = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("DataBits").Value, CultureInfo.InvariantCulture);
                int carriageReturn = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("CarriageReturn").Value, CultureInfo.InvariantCulture);
                int numberOfRetry = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("NumberofRetry").Value, CultureInfo.InvariantCulture);
                expectedReturn = serialPortSetting.ElementAt(0).Attribute("ExpectedReturn").Value;
                writeCommandDelay = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("WriteCommandDelay").Value, CultureInfo.InvariantCulture);
                readCommandDelay = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("ReadCommandDelay").Value, CultureInfo.InvariantCulture);

                this.OpenSerialPortConnection(
                    communication[1],
                    communication[2],
                    parity,
                    dataBits,
                    stopBits);

                baseStream = this.serialPort.BaseStream;

                Assembly assem = Assembly.GetAssembly(this.serialPort.GetType());
                Type serialStreamType = assem.GetType("System.IO.Ports.SerialStream");
                object serialStreamHandleObj = serialStreamType.InvokeMember(
                    "_handle",
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
                    null, // Binder
                    baseStream, // Target
                    null); // Args

                this.serialStreamHandle = (SafeHandle)serialStreamHandleObj;

                try
                {
                    this.serialPort.ReadTimeout = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("ReadTimeout").Value, CultureInfo.InvariantCulture);
                    this.serialPort.WriteTimeout = Convert.ToInt32(serialPortSetting.ElementAt(0).Attribute("WriteTimeout").Value, CultureInfo.InvariantCulture);
                }
                catch
                {
                }

                // Initialise the counter for progress bar update
                this.executedCommands = 0;
                this.retryCount = 0;
                totalCommands = 1;
                this.UpdateStatusExecuted(this, new DataEventArgs<string>("IDS_Melvadex_MSG40"));
                // Read the device serial number
                this.ReadFromDevice(
                    loadConfig.Descendants("SerialPort").ElementAt(0).Attribute("ReadDSN").Value,
                    carriageReturn,
                    numberOfRetry);

                // The field is null only before any successful read on this instance. A failed
                // read throws before this point.
                if (this.readCommandResult != null)
                {
                    return this.readCommandResult;
                }

                return string.Empty;
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Critical);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Critical);
                throw;
            }
            finally
            {
                if (this.serialPort != null)
                {
                    if (serialPort.IsOpen)
                    {
                        this.serialPort.Close();
                    }
                    else
                    {
                        this.CloseSerialPort();
                    }

                    this.serialPort.Dispose();
                }
            }
        }

        /// <summary>
        /// This method uses to rea a function from the device
        /// </summary>
        /// <param name="command">Read command</param>
        /// <param name="carriageReturn">Carriage Return of the command</param>
        /// <param name="numberOfRetry">Number of retry action for the command</param>
        public void ReadFromDevice(string command, int carriageReturn, int numberOfRetry)
        {
            // This local shadows the field of the same name. The field is written only after a
            // valid reply, so on a retry path it keeps what an earlier read left until a recursive
            // call sets it.
            string readCommandResult = string.Empty;

            try
            {
                // Append carriage return
                command = command + Convert.ToChar(carriageReturn);

                try
                {
                    // Write commands to serial port
                    serialPort.Write(command);
                }
                catch
                {
                }

                // Delay until the device update its values
                Thread.Sleep(readCommandDelay);

                // A reply counts as valid when it contains the command's first space-separated
                // word. Anything else, including the empty string left by a timeout, is retried.
                try
                {
                    // Read the comands from serial port
                    readCommandResult = serialPort.ReadTo(Convert.ToChar(carriageReturn).ToString());
                    // Pumps pending window messages on the calling thread between reads, so a form
                    // on that thread can repaint progress during a long read sequence.
                    Application.DoEvents();
                }
                catch
                {
                }

                // If the read command doesnt match with the excpected command, then log suitable message
                if (!readCommandResult.Contains(command.Split(' ')[0].ToString()))
                {
                    // Iteratte the command until it met the equal condition
                    retryCount++;
                    if (retryCount <= numberOfRetry)
                    {
                        Logging.LogMessages(this, command, Logging.MelvadexMessageType.Critical);
                        // Same retry scheme as TransferToDevice: the carriage return is stripped
                        // because the call appends it again.
                        ReadFromDevice(command.Replace(Convert.ToChar(carriageReturn).ToString(), string.Empty), carriageReturn, numberOfRetry);
                        // Cancels the double count of this command, as in TransferToDevice.
                        executedCommands = executedCommands - 1;
                    }
                    else
                    {
                        // Else show error message
                        throw new MelvadexException("IDS_Melvadex_MSG42");
                    }
                }
                else
                {
                    // The value is the second space-separated token of the reply. Example: a reply
                    // of "<command> 5" stores "5". A reply with no space makes the index throw,
                    // and the exception is logged and rethrown.
                    this.readCommandResult = readCommandResult.Split(' ')[1].ToString();
                }

                retryCount = 0;
                this.executedCommands = this.executedCommands + 1;
                command = string.Empty;
                readCommandResult = string.Empty;
                // change the progress bar step
                this.UpdateProgressExecuted(this, new DataEventArgs<int>(Convert.ToInt32((this.executedCommands / this.totalCommands) * 100, CultureInfo.InvariantCulture)));
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Critical);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Critical);
                throw;
            }
        }

        /// <summary>
        /// Obtain the presetprescal values
        /// </summary>
        /// <param name="command">Read command</param>
        /// <param name="carriageReturn">Carriage Return of the command</param>
        /// <param name="numberOfRetry">Number of retry action for the command</param>
        public void ReadPresetPrescalerFromDevice(string command, int carriageReturn, int numberOfRetry)
        {
            try
            {
                // Cleared first so that a failed read leaves an empty value, which drives the
                // retry below.
                this.readCommandResult = string.Empty;

                // Append carriage return
                command = command + Convert.ToChar(carriageReturn);

                try
                {
                    // Write commands to serial port
                    this.serialPort.Write(command);
                }
                catch
                {
                }

                // Delay until the device update its values
                Thread.Sleep(this.readCommandDelay);
                try
                {
                    // Read the comands from serial port
                    this.readCommandResult = this.serialPort.ReadTo(Convert.ToChar(carriageReturn).ToString());
                    Application.DoEvents();
                }
                catch
                {
                }

                // If nothing was read, retry the command
                if (String.IsNullOrEmpty(this.readCommandResult))
                {
                    // Iteratte the command until it met the equal condition
                    this.retryCount++;
                    // Only an empty reply is retried here. Any non-empty reply is kept whole in
                    // the field, without the first-word check that ReadFromDevice applies.
                    if (this.retryCount <= numberOfRetry)
                    {
                        Logging.LogMessages(this, command, Logging.MelvadexMessageType.Critical);
                        this.ReadPresetPrescalerFromDevice(command.Replace(Convert.ToChar(carriageReturn).ToString(), string.Empty), carriageReturn, numberOfRetry);
                        executedCommands = executedCommands - 1;
                    }
                    else
                    {
                        // Else show error message
                        throw new MelvadexException("IDS_Melvadex_MSG42");
                    }
                }
                
                retryCount = 0;
                this.executedCommands = this.executedCommands + 1;
                command = string.Empty;
                // change the progress bar step
                this.UpdateProgressExecuted(this, new DataEventArgs<int>(Convert.ToInt32((this.executedCommands / this.totalCommands) * 100, CultureInfo.InvariantCulture)));
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Critical);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Critical);
                throw;
            }
        }

        /// <summary>
        /// This method will do the memory clean up related objs
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Dispose")]
        public void Dispose()
        {
            try
            {
                // Only the SerialPort is released. Each device operation already disposes its own
                // port in its finally block.
                if (this.serialPort != null)
                {
                    this.Dispose(true);
                    GC.SuppressFinalize(this);
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// This method will do the memory clean up related objs
        /// </summary>
        /// <param name="value">True, to dispose the managed object's,
        ///  Else Dispose only unmanaged object's</param>
        protected virtual void Dispose(bool value)
        {
            try
            {
                if (value && this.serialPort != null)
                {
                    this.serialPort.Dispose();
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// This method will write a file into usb for program to global file
        /// </summary>
        /// <param name="allSettings">Configuration value to write</param>
        public void WriteToGlobalFile(XElement allSettings)
        {
            // Writes the serial transfer's command sequence to a .CFG file, one command per line,
            // with no device replies and no read-back. The first line defines the serial number:
            // the device's own when Individual is set, otherwise 000000.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                XElement loadConfig = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                IEnumerable<XElement> usbSetting =
                    from communicationMode in loadConfig.Descendants("USB")
                    select communicationMode;
                this.OpenFileStream();

                if (MelvadexConstants.Individual)
                {
                    this.WriteToFile(usbSetting.ElementAt(0).Attribute("DefineSerialNumber").Value + " " + MelvadexConstants.DeviceSerialNo);
                }
                else
                {
                    this.WriteToFile(usbSetting.ElementAt(0).Attribute("DefineSerialNumber").Value + " 000000");
                }

                // The counter mode line is BasicFunction, the USB write command and
                // CurrentCounter, separated by spaces.
                this.WriteToFile(usbSetting.ElementAt(0).Attribute("BasicFunction").Value + " " + usbSetting.ElementAt(0).Attribute("Writecommand").Value + " " + MelvadexConstants.CurrentCounter);
                this.WriteToFile(usbSetting.ElementAt(0).Attribute("StoreEEPROM").Value);
                this.WriteToFile(usbSetting.ElementAt(0).Attribute("RestartCounter").Value);

                // Write the functions to the file
                foreach (XElement function in allSettings.Descendants("Functions").Elements())
                {
                    this.WriteToFile(function.Attribute("WriteCommand").Value + " " + function.Attribute("Value").Value);
                }

                //// Store
                this.WriteToFile(usbSetting.ElementAt(0).Attribute("StoreEEPROM").Value);

                //// Restart
                this.WriteToFile(usbSetting.ElementAt(0).Attribute("RestartCounter").Value);

                // Write preset/prescal to the file
                string preSetVal = string.Empty;
                // Same first-entry skip as in the serial transfer.
                bool noPresPresc = true;
                // Skip the first preset/prescaler entry when the prescaler is not configured
                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    if (MelvadexConstants.configurePrescaler == false)
                    {
                        noPresPresc = false;
                    }

                    if (MelvadexConstants.configurePrescaler == true)
                    {
                        noPresPresc = true;
                    }
                }

                foreach (XElement presetFunction in allSettings.Descendants("PresetPrescaler").Elements())
                {
                    if (noPresPresc == true)
                    {
                        if ((string.IsNullOrEmpty(presetFunction.Attribute("Value").Value)) == false)
                        {
                            //// If time unit value is hex then convert

                            //// For Counter Mode Prescale, the Time Unit will be Hex i.e "HH:MM:SS.cc"
                            ////                                   Else            Dec  

                            if (MelvadexConstants.CurrentTimeUnit == MelvadexConstants.TimeUnitHIndex && (presetFunction.Name.ToString().Contains("Preset")))
                            {
                                preSetVal = presetFunction.Attribute("Value").Value.Replace(":", string.Empty);
                            }
                            else if (presetFunction.Name.ToString().Contains("Preset"))
                            {
                                preSetVal =
                                    presetFunction.Attribute("Value").Value.Contains(',') ?
                                    DecimalPointConverter.PresetConversion(presetFunction.Attribute("Value").Value.Replace(",", string.Empty)) :
                                    DecimalPointConverter.PresetConversion(presetFunction.Attribute("Value").Value.Replace(".", string.Empty));
                            }
                            else
                            {
                                preSetVal =
                                    DecimalPointConverter.PrescalerConversion(
                                        presetFunction.Attribute("Value").Value);
                            }

                            WriteToFile(presetFunction.Attribute("WriteCommand").Value + " " + preSetVal);
                        }
                        else
                        {
                            WriteToFile(
                                presetFunction.Attribute("WriteCommand").Value + " " + presetFunction.Attribute("DefaultValue").Value);
                        }
                    }
                    else
                    {
                        noPresPresc = true;
                    }
                }

                // Write user times to the file
                if (MelvadexConstants.ConfigureUserTimes == true)
                {
                    foreach (XElement userTimes in allSettings.Descendants("UserTimes").Elements())
                    {
                        if ((string.IsNullOrEmpty(userTimes.Attribute("Value").Value)) == false)
                        {
                            preSetVal = DecimalPointConverter.UserTimesConversion(userTimes.Attribute("Value").Value);
                            WriteToFile(
                                userTimes.Attribute("WriteCommand").Value + " " + preSetVal);
                        }
                        else
                        {
                            WriteToFile(
                                userTimes.Attribute("WriteCommand").Value + " " +
                                userTimes.Attribute("DefaultValue").Value);
                        }
                    }
                }

                //// Final Store
                WriteToFile(usbSetting.ElementAt(0).Attribute("StoreEEPROM").Value);
                // The writer is closed here and again in finally. A second Close on a StreamWriter
                // has no further effect.
                this.sw.Close();
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Critical);
                throw;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Critical);
                throw;
            }
            finally
            {
                if (this.sw != null)
                {
                    this.sw.Close();
                }
            }
        }

        /// <summary>
        /// Opening a file stream
        /// </summary>
        private void OpenFileStream()
        {
            try
            {
                string saveLocation;
                if (!MelvadexConstants.Individual)
                {
                    // The file is GlobalFileName.CFG for a global file, or PathConstant followed
                    // by the serial number and .CFG for an individual one, both under
                    // USBFileSavePath.
                    saveLocation = MelvadexConstants.USBFileSavePath.ToString() + "\\" + ApplicationSettings.GlobalFileName.ToString() + ".CFG".ToString();
                }
                else
                {
                    saveLocation = MelvadexConstants.USBFileSavePath.ToString() + "\\" + MelvadexConstants.PathConstant.ToString() + MelvadexConstants.DeviceSerialNo.ToString() + ".CFG".ToString();
                }

                // This StreamWriter constructor overwrites an existing file of the same name.
                this.sw = new StreamWriter(saveLocation);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Commands to be written
        /// </summary>
        /// <param name="p">Command string</param>
        private void WriteToFile(string p)
        {
            try
            {
                this.sw.WriteLine(p);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}

/*
 * Moves counter configurations between XML and a device on a serial port. OpenConfiguration and
 * ReadConfiguration check a saved file, or the last device read-back in MelvadexConstants.ReadLog,
 * against the master function list. They then set the current counter, time unit and decimal
 * point. TransferConfigurationToDevice sends the counter mode, functions, presets and user times
 * as terminated commands through TransferToDevice, then reads each one back in CheckDeviceValues
 * and keeps the comparison in MelvadexConstants.TransferLog, while WriteToGlobalFile writes a
 * similar command sequence to a .CFG file. Each device method opens a fresh SerialPort and sets
 * the shared delays, expected reply and progress counters that the send and read helpers use, then
 * closes the port in its finally block, falling back to a reflection-based handle release when the
 * port is not open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using System.Windows.Forms;

using Infrastructure.Services;
using Infrastructure.Constants;
using Infrastructure.Converters;

using Microsoft.Practices.Composite.Events;
using System.Runtime.InteropServices;

using static Infrastructure.Services.Logging;


namespace CybeLio.Services
{
    /// <summary>
    /// One instance holds one serial session at a time: every device method overwrites serialPort,
    /// retryCount, executedCommands, totalCommands and readCommandResult, and the helpers read
    /// them, so overlapping calls on one instance would share all of that state.
    /// </summary>
    public class ConfigurationService : IConfigurationService, IDisposable
    {
        /// <summary>
        /// Static, so every instance shares it; each device method stores the stream of the port it
        /// opens here, and the close worker reads it through reflection, so the worker acts on the
        /// stream of the most recent open.
        /// </summary>
        private static Stream baseStream = null;
        /// <summary>
        /// Replaced by a new SerialPort on each OpenSerialPortConnection call and disposed in the
        /// finally block of the device method that opened it.
        /// </summary>
        private SerialPort serialPort = null;
        /// <summary>
        /// Denominator of the progress percentage; being a float, executedCommands / totalCommands
        /// divides without truncation, e.g. 8 / 32f * 100 = 25. Callers set it before the first
        /// send or read.
        /// </summary>
        private float totalCommands;
        /// <summary>
        /// Commands that succeeded in the current session; a value of 0 when retries run out lets
        /// TransferToDevice report that nothing got through at all.
        /// </summary>
        private int executedCommands;
        /// <summary>
        /// Failed attempts for the command in progress, shared across the recursive retries of the
        /// send and read helpers and reset to 0 after each success.
        /// </summary>
        private int retryCount;
        /// <summary>
        /// Delays in milliseconds between writing a command and reading its reply, loaded from
        /// master data before any helper runs.
        /// </summary>
        private int writeCommandDelay;
        private int readCommandDelay;
        /// <summary>
        /// Text a reply must contain for TransferToDevice to accept a write; set from master data
        /// by each device method.
        /// </summary>
        private string expectedReturn;
        /// <summary>
        /// Output of ReadFromDevice and ReadPresetPrescalerFromDevice, read by the caller right
        /// after each call returns.
        /// </summary>
        private string readCommandResult;
        /// <summary>
        /// The port stream's private handle, read through reflection after opening; CloseSerialPort
        /// releases it directly when the port does not report itself open.
        /// </summary>
        private SafeHandle serialStreamHandle;
        private System.IO.StreamWriter sw = null;

        /// <summary>
        /// Both events start with an empty handler, so raising them with no subscribers does not
        /// throw. Progress carries a whole percentage and status carries a message ID string.
        /// </summary>
        public event EventHandler<DataEventArgs<int>> UpdateProgressExecuted = (e, i) => { };
        public event EventHandler<DataEventArgs<string>> UpdateStatusExecuted = (e, i) => { };
        private object transferToDeviceLock = new object();

        /// <summary>
        /// Loads a saved configuration and checks it against the master function list for its
        /// counter mode. The result holds Functions (master elements with CurrentValue), UserTimes,
        /// PresetPrescaler and FreeTextField. A file rejected by the checks leaves the counter,
        /// time unit and decimal point in MelvadexConstants unchanged.
        /// </summary>
        public Dictionary<string, XElement> OpenConfiguration(string fileName)
        {
            StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            Dictionary<string, XElement> configuration = null;
            XElement modifiedElement = null;

            try
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    throw new MelvadexException("IDS_Melvadex_MSG6");
                }
                configuration = new Dictionary<string, XElement>();
                // The file needs CounterMode/Functions with Function children, plus
                // PresetPrescaler, UserTimes and FreeTextField somewhere below the root; a missing
                // one throws NullReferenceException or ArgumentOutOfRangeException from ElementAt,
                // which the generic catch logs and rethrows.
                var element = XmlHandler.LoadXmlConfiguration(fileName);
                var openedFunctions = from function in element.Element("CounterMode").Element("Functions").Elements("Function")
                                      select function;
                // Descendants with ElementAt(0) takes the first match at any depth, so these three
                // elements need not sit directly under the root.
                var presetTimeElement = element.Descendants("PresetPrescaler").ElementAt(0);
                var userTimesElement = element.Descendants("UserTimes").ElementAt(0);
                var freeTextFieldElement = element.Descendants("FreeTextField").ElementAt(0);
               
                var functionService = new FunctionService();
                // The master list is chosen by the file's own CounterMode ID, parsed with
                // invariant culture; its Function elements carry Code, Value children with Id
                // attributes, and possibly Rules read by CheckFunctionDependencyRules.
                XElement counterFunctions = functionService.LoadFunctionsAndValues(Convert.ToInt32(element.Element("CounterMode").Attribute("ID").Value, CultureInfo.InvariantCulture));                

                var masterFunctions = counterFunctions.Element("Functions").Elements("Function");

                // modifiedElement is still null here and null content adds nothing, so this yields
                // an empty Functions element that collects the accepted functions.
                modifiedElement = new XElement("Functions", modifiedElement);
                // The file must list exactly as many functions as the master list; e.g. 24 master
                // functions against 23 saved ones throws MSG5 before any value is examined.
                if (masterFunctions.Count() != openedFunctions.Count())
                    throw new MelvadexException("IDS_Melvadex_MSG5");                                                          

                // The loop walks the master list, not the file, so the result keeps master order
                // and master attributes, and the file contributes only CurrentValue. Add copies an
                // element that already has a parent, so modifiedElement receives copies while the
                // master elements stay in counterFunctions.
                foreach (XElement openedFunction in masterFunctions)
                {
                    IEnumerable<XElement> foundFunctions =
                        openedFunctions.Where(t => t.Attribute("Code").ToString() == openedFunction.Attribute("Code").ToString());
                    // The saved Value is accepted only if a function with this code was found and
                    // its integer value does not exceed the largest Id among the master's Value
                    // entries. Example: master Ids 0 to 3 with saved Value 2 passes, saved Value 5
                    // throws MSG5; a non-numeric Value throws FormatException.
                    if (foundFunctions.Count() != 0 && Convert.ToInt32(foundFunctions.First().Attributes("Value").First().Value, CultureInfo.InvariantCulture) <=
                        openedFunction.Descendants("Value").Attributes("Id").Select(t => Convert.ToInt32(t.Value, CultureInfo.InvariantCulture)).Max())                    
                    {
                        // CurrentValue is set on the master element before it is added, so both
                        // the copy in modifiedElement and the master element carry it; the
                        // time-unit and decimal-point lookups below read it from masterFunctions.
                        openedFunction.SetAttributeValue("CurrentValue", foundFunctions.Attributes("Value").First().Value);
                        modifiedElement.Add(openedFunction);
                    }
                    else
                        throw new MelvadexException("IDS_Melvadex_MSG5");
                }                               

                if (modifiedElement.Elements().Count() != masterFunctions.Count())
                    throw new MelvadexException("IDS_Melvadex_MSG5");                                                                                       

                // Runs only once every function has a CurrentValue, because the rule check reads
                // CurrentValue from each dependent function.
                CheckFunctionDependencyRules(modifiedElement);

                MelvadexConstants.CurrentCounter = Convert.ToInt32(element.Element("CounterMode").Attribute("ID").Value, CultureInfo.InvariantCulture);
                // On the timer, F1's CurrentValue is zero-based and adding 1 makes the time unit
                // one-based, e.g. CurrentValue 2 gives CurrentTimeUnit 3; F1 must be in the master
                // list or First throws.
                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    var currentTimeUnit =
                    from value in masterFunctions
                    where value.Attribute("Code").Value == "F1"
                    select value;
                    MelvadexConstants.CurrentTimeUnit = Convert.ToInt32(currentTimeUnit.Attributes("CurrentValue").First().Value, CultureInfo.InvariantCulture) + 1;
                }
                else
                    MelvadexConstants.CurrentTimeUnit  = 1;

                // The decimal point comes from F2 on the timer and from F13 on other counters,
                // again shifted by one, e.g. CurrentValue 0 gives CurrentDecimalPoint 1.
                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    var decimalPointValue =
                    from value in masterFunctions
                    where value.Attribute("Code").Value == "F2"
                    select value;
                    MelvadexConstants.CurrentDecimalPoint = Convert.ToInt32(decimalPointValue.Attributes("CurrentValue").First().Value, CultureInfo.InvariantCulture) + 1;
                }
                else
                {
                    var decimalPointValue =
                    from value in masterFunctions
                    where value.Attribute("Code").Value == "F13"
                    select value;
                    MelvadexConstants.CurrentDecimalPoint = Convert.ToInt32(decimalPointValue.Attributes("CurrentValue").First().Value, CultureInfo.InvariantCulture) + 1;
                }
               
                // The four keys are fixed; UserTimes, PresetPrescaler and FreeTextField are passed
                // on from the file without any check.
                configuration.Add("Functions", modifiedElement);
                configuration.Add("UserTimes", userTimesElement);
                configuration.Add("PresetPrescaler", presetTimeElement);
                configuration.Add("FreeTextField", freeTextFieldElement);
                EndMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);               
            }          
            catch (MelvadexException exception)
            {
                // Both catch blocks log and rethrow, so callers get the original exception; for
                // MelvadexException the logged text is its Melvadex772ErrorMessage.
                LogMessages(this, exception.Melvadex772ErrorMessage, MelvadexMessageType.Error);                
                throw;
            }
            catch (Exception exception)
            {
                LogMessages(this, exception.Message, MelvadexMessageType.Error);               
                throw;
            }
            // Reached only when the try block completes, so a returned dictionary always holds all
            // four entries.
            return configuration;
        }

        /// <summary>
        /// Called from the device methods' finally blocks when the port does not report itself
        /// open. With no captured handle there is nothing to release, so it returns at once.
        /// </summary>
        private void CloseSerialPort()
        {
            if (serialStreamHandle == null)
                return;
            try
            {
                CloseSerialPortWorkaround();
            }
            catch
            {
                // Utterly ignore any exception. Better make a memory leak than crash.
            }
        }

        private void CloseSerialPortWorkaround()
        {
            // CloseSerialPort has already returned for a null handle, so the non-short-circuit |
            // reaches IsClosed and IsInvalid only on a real handle; a closed or invalid handle
            // needs no release.
            if ((serialStreamHandle == null) | serialStreamHandle.IsClosed | serialStreamHandle.IsInvalid)
                return;
            // The release runs on a separate thread that is not joined, so the caller goes on to
            // dispose serialPort while the worker may still be waiting for the event loop to end.
            ThreadStart threadStart = new ThreadStart(CloseSerialPortWorkaround_Worker);
            Thread thread = new Thread(threadStart);
            thread.Start();
        }

        // This worker runs in another thread, in order to detect possible
        // deadlock inside the serial stream on the serial stream reader
        private void CloseSerialPortWorkaround_Worker()
        {
            // The private SerialStream members are found by name through reflection on the
            // assembly that defines SerialPort.
            Assembly assembly = System.Reflection.Assembly.GetAssembly(serialPort.GetType());
            Type SerialStream = assembly.GetType("System.IO.Ports.SerialStream");

            try
            {
                Type EventLoopRunner = assembly.GetType("System.IO.Ports.SerialStream+EventLoopRunner");
                Type ManualResetEvent = Type.GetType("System.Threading.ManualResetEvent");

                // baseStream is the static field, so this reads the event runner of the most
                // recently opened stream.
                object eventRunner = SerialStream.InvokeMember("eventRunner",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField,
                    null, baseStream, null);

                // The stop flag is set before the loop is woken below, so the loop sees it when
                // its wait returns.
                EventLoopRunner.InvokeMember("endEventLoop",
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.SetField
                    | System.Reflection.BindingFlags.Instance, null, eventRunner, new object[] { true });

                // The raw handle is taken while serialStreamHandle is still open; the finally
                // block closes it only after the two native calls that use it.
                IntPtr handle = serialStreamHandle.DangerousGetHandle();

                NativeMethods.SetCommMask(handle, 0);

                NativeMethods.EscapeCommFunction(handle, NativeMethods.CLRDTR);

                object waitCommEventWaitHandle = EventLoopRunner.InvokeMember("waitCommEventWaitHandle",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField,
                    null, eventRunner, null);
                // Setting the loop's wait handle wakes it, and WaitOne then blocks this worker
                // until the loop signals that it has ended; both events are closed only after
                // that.
                ManualResetEvent.InvokeMember("Set", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.InvokeMethod, null, waitCommEventWaitHandle, new object[] { });

                object eventLoopEndedSignal = EventLoopRunner.InvokeMember("eventLoopEndedSignal",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField,
                    null, eventRunner, null);
                ManualResetEvent.InvokeMember("WaitOne", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                     | System.Reflection.BindingFlags.InvokeMethod, null, eventLoopEndedSignal, new object[] { });

                ManualResetEvent.InvokeMember("Close", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.InvokeMethod, null, eventLoopEndedSignal, new object[] { });
                ManualResetEvent.InvokeMember("Close", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.InvokeMethod, null, waitCommEventWaitHandle, new object[] { });
            }
            catch
            {
                //Utterly ignore any exception. It may happen when the port device does
                //have it's way abruptly disconnected.
            }
            finally
            {
                // In finally block, whatever happens, ensure the handle won't dangle.
                try
                {
                    serialStreamHandle.Close();
                }
                catch
                {
                    // ignore any exception
                }

                // Invalidate the internal serialStreamHandle of the lib
                SerialStream.InvokeMember("_handle",
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.SetField |
                    System.Reflection.BindingFlags.Instance,
                    null, baseStream, new object[] { null }
                );
                // The SerialPort finalizer is suppressed once its internal handle has been closed
                // and set to null above.
                System.GC.SuppressFinalize(serialPort);
            }
        }

        /// <summary>
        /// Validates the functions last read from the device, MelvadexConstants.ReadLog, the same way
        /// OpenConfiguration validates a file. No FreeTextField is returned. UserTimes is returned
        /// only when ConfigureUserTimes is set, and that flag must match the value it had when
        /// ReadLog was built, since the log holds UserTimes only in that case.
        /// </summary>
        public Dictionary<string, XElement> ReadConfiguration(int counterId)
        {
            StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            Dictionary<string, XElement> configuration = null;
            XElement modifiedElement = null;

            try
            {
                if (string.IsNullOrEmpty(counterId.ToString(CultureInfo.InvariantCulture)))
                {
                    throw new MelvadexException("IDS_Melvadex_MSG6");
                }
                configuration = new Dictionary<string, XElement>();
                // ReadLog comes from ReadConfigurationFromDevice: Function elements with Code and
                // Value attributes, where Value is the device reply or "0" for a function with no
                // read command.
                var openedFunctions = MelvadexConstants.ReadLog.Descendants("Function");
                var userTimesElement = MelvadexConstants.ConfigureUserTimes ? MelvadexConstants.ReadLog.Descendants("UserTimes").ElementAt(0) : null;
                // ReadConfigurationFromDevice always adds a PresetPrescaler element, so
                // ElementAt(0) finds it even when it has no children.
                var presetTimeElement = MelvadexConstants.ReadLog.Descendants("PresetPrescaler").ElementAt(0);                

                var functionService = new FunctionService();
                // The master list is chosen by MelvadexConstants.CurrentCounter as it stands on entry.
                // counterId is stored only after validation, so the two must already agree.
                XElement counterFunctions = functionService.LoadFunctionsAndValues(MelvadexConstants.CurrentCounter);
                var masterFunctions = counterFunctions.Element("Functions").Elements("Function");

                modifiedElement = new XElement("Functions", modifiedElement);
                // The counts must match, so ReadLog has to come from the same counter's function
                // list as the master list loaded just above.
                if (masterFunctions.Count() != openedFunctions.Count())
                    throw new MelvadexException("IDS_Melvadex_MSG5");                

                foreach (XElement openedFunction in masterFunctions)
                {
                    IEnumerable<XElement> foundFunctions =
                        openedFunctions.Where(t => t.Attribute("Code").ToString() == openedFunction.Attribute("Code").ToString());

                    // Same acceptance test as in OpenConfiguration, applied to the device replies.
                    // Example: a reply of 4 for a function whose master Ids run 0 to 3 throws
                    // MSG5; the first match's Value is then copied to CurrentValue.
                    if (foundFunctions.Count() != 0 && Convert.ToInt32(foundFunctions.First().Attributes("Value").First().Value, CultureInfo.InvariantCulture) <=
                        openedFunction.Descendants("Value").Attributes("Id").Select(t => Convert.ToInt32(t.Value, CultureInfo.InvariantCulture)).Max())
                    {
                        openedFunction.SetAttributeValue("CurrentValue", foundFunctions.First().Attributes("Value").First().Value);
                        modifiedElement.Add(openedFunction);
                    }
                    else
                        throw new MelvadexException("IDS_Melvadex_MSG5");
                }                

                if (modifiedElement.Elements().Count() != masterFunctions.Count())
                    throw new MelvadexException("IDS_Melvadex_MSG5");                

                CheckFunctionDependencyRules(modifiedElement);                

                // counterId replaces CurrentCounter only after validation; the time unit and
                // decimal point below are then chosen by this new value.
                MelvadexConstants.CurrentCounter = counterId;

                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    var currentTimeUnit =
                    from value in masterFunctions
                    where value.Attribute("Code").Value == "F1"
                    select value;
                    MelvadexConstants.CurrentTimeUnit = Convert.ToInt32(currentTimeUnit.Attributes("CurrentValue").First().Value, CultureInfo.InvariantCulture) + 1;
                }
                else
                    MelvadexConstants.CurrentTimeUnit = MelvadexConstants.DefaultTimeUnit;

                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    var decimalPointValue =
                    from value in masterFunctions
                    where value.Attribute("Code").Value == "F2"
                    select value;
                    MelvadexConstants.CurrentDecimalPoint = Convert.ToInt32(decimalPointValue.Attributes("CurrentValue").First().Value, CultureInfo.InvariantCulture) + 1;
                }
                else
                {
                    var decimalPointValue =
                    from value in masterFunctions
                    where value.Attribute("Code").Value == "F13"
                    select value;
                    MelvadexConstants.CurrentDecimalPoint = Convert.ToInt32(decimalPointValue.Attributes("CurrentValue").First().Value, CultureInfo.InvariantCulture) + 1;
                }                
                // PresetPrescaler is the raw read-back element, whose children hold reply text
                // rather than Value attributes.
                configuration.Add("Functions", modifiedElement);
                if (MelvadexConstants.ConfigureUserTimes)
                    configuration.Add("UserTimes", userTimesElement);
                configuration.Add("PresetPrescaler", presetTimeElement);
                EndMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }            
            catch (MelvadexException exception)
            {
                LogMessages(this, exception.Melvadex772ErrorMessage, MelvadexMessageType.Error);               
                throw;
            }
            catch (Exception exception)
            {
                LogMessages(this, exception.Message, MelvadexMessageType.Error);                
                throw;
            }
            return configuration;
        }


        //New Configuration value won't be written to cnt if it doesn't fulfill certain criteria's
        //method checks for the correct settings
        private void CheckFunctionDependencyRules(XElement ModifiedElement)
        {
            StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {

                // For each function with Rules, each Value rule names another function (Code), a
                // value of that function (RuleID), a value of this function (ID) and Mandatory. A
                // rule matching all four with Mandatory "1" throws MSG5. Example: F5 at
                // CurrentValue 2 with a rule Code F3, RuleID 1, ID 2, Mandatory 1 is rejected when
                // F3's CurrentValue is 1.
                foreach (XElement function in ModifiedElement.Elements("Function"))
                {
                    IEnumerable<XElement> rules = function.Elements("Rules");

                    if (rules.Count() != 0)
                    {
                        // Codes are made distinct so each dependent function is joined once; all
                        // rules naming that code are still examined against it.
                        var dependentFunctions = (from rule in rules.Elements("Value")
                                                  select rule.Attribute("Code").Value).Distinct();

                        // The join keeps only dependents present in ModifiedElement, so a rule
                        // naming an absent code is never applied; each dependent needs a
                        // CurrentValue attribute, or .Value on the null attribute throws.
                        var functionDependencyValues =
                            from dependent in ModifiedElement.Elements("Function")
                            join dependentFunction in dependentFunctions
                            on dependent.Attribute("Code").Value equals dependentFunction.ToString()
                            select new
                            {
                                Code = dependent.Attribute("Code").Value,
                                CurrentValue = dependent.Attribute("CurrentValue").Value
                            };

                        foreach (var functionDependencyValue in functionDependencyValues)
                        {
                            // All four conditions compare strings, so "01" and "1" count as
                            // different values.
                            var countDependencyRules = from rule in rules.Elements("Value")
                                                       where rule.Attribute("Code").Value == functionDependencyValue.Code
                                                       && rule.Attribute("RuleID").Value == functionDependencyValue.CurrentValue
                                                       && rule.Attribute("Mandatory").Value == "1"
                                                       && rule.Attribute("ID").Value == function.Attribute("CurrentValue").Value
                                                       select new
                                                       {
                                                           ID = rule.Attribute("ID").Value
                                                       };
                            if (countDependencyRules != null && countDependencyRules.Count() != 0)
                                throw new MelvadexException("IDS_Melvadex_MSG5");
                        }
                    }
                }
            }
            catch (MelvadexException exception)
            {
                LogMessages(this, exception.Melvadex772ErrorMessage, MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                LogMessages(this, exception.Message, MelvadexMessageType.Error);
                throw;
            }           
        }

        /// <summary>
        /// Creates a new SerialPort on each call and stores it in serialPort. Parity and stop bits
        /// are parsed from their enum names, case-sensitive (e.g. "None", "One"), and the baud rate
        /// as an invariant-culture integer; a bad value throws before any port exists and is logged
        /// and rethrown.
        /// </summary>
        private void OpenSerialPortConnection(string comport, string baudRate, string parity, int dataBits, string stopBits)
        {
            StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                serialPort = new SerialPort(comport, Convert.ToInt32(baudRate, CultureInfo.InvariantCulture),
                    (Parity)Enum.Parse(typeof(Parity), parity), dataBits, (StopBits)Enum.Parse(typeof(StopBits), stopBits));
                serialPort.Handshake = Handshake.None;

                // Any failure to open becomes MSG31; serialPort still refers to the unopened port,
                // so the caller's finally block takes the CloseSerialPort branch.
                try
                {
                    if (!serialPort.IsOpen)

                        serialPort.Open();
                }
                catch
                {
                    throw new MelvadexException("IDS_Melvadex_MSG31");
                }
            }
            catch (MelvadexException exception)
            {
                LogMessages(this, exception.Melvadex772ErrorMessage, MelvadexMessageType.Error);               
                throw;
            }
            catch (Exception exception)
            {
                LogMessages(this, exception.Message, MelvadexMessageType.Error);               
                throw;
            }

        }

        /// <summary>
        /// Pings the device on the port and baud in communication[1] and communication[2] and
        /// returns whether any reply contains the expected ping text. Only RS232 mode in
        /// communication[0] is tried. Every error is logged and turned into false rather than
        /// thrown, and the finally block closes the port on each path.
        /// </summary>
        public bool CheckDeviceStatus(string[] communication)
        {            
            try
            {

                if (communication[0] == MelvadexConstants.CommunicationMode.RS232.ToString())
                {
                    // All serial parameters come from the first SerialPort element of the master
                    // data file; a missing attribute throws and the method returns false.
                    var element = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                    var communicationMode = from serialModeInformation in element.Descendants("SerialPort")
                                            select serialModeInformation;
                    int carriageReturn = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("CarriageReturn").Value, CultureInfo.InvariantCulture);   //reads carriage return from Master data
                    // NumberofRetry is used as the number of ping attempts. A
                    // value of 3 means exactly 3 attempts, where TransferToDevice makes 4.
                    int numberOfRetry = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("NumberofRetry").Value, CultureInfo.InvariantCulture);
                    string stopBits = communicationMode.ElementAt(0).Attribute("StopBits").Value;
                    string parity = communicationMode.ElementAt(0).Attribute("Parity").Value;
                    int dataBits = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("DataBits").Value, CultureInfo.InvariantCulture);
                    // The carriage return is stored as a character code and appended as one char,
                    // e.g. 13 gives a trailing '\r'; ReadTo then reads up to that same character.
                    string pingCommand = communicationMode.ElementAt(0).Attribute("Ping").Value + Convert.ToChar(carriageReturn);
                    int writeCommandDelay = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("WriteCommandDelay").Value, CultureInfo.InvariantCulture);
                    string expectedPingReply = communicationMode.ElementAt(0).Attribute("ExpectedPingReply").Value;                    
                    OpenSerialPortConnection(communication[1], communication[2], parity, dataBits, stopBits);
                    serialPort.ReadTimeout = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("ReadTimeout").Value, CultureInfo.InvariantCulture);
                    serialPort.WriteTimeout = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("WriteTimeout").Value, CultureInfo.InvariantCulture);
                    retryCount = 0;

                    // A timeout or I/O error in one attempt is swallowed and the next attempt
                    // starts; after numberOfRetry failures the method returns false, and with
                    // numberOfRetry 0 no ping is sent at all.
                    for (int i = 0; i < numberOfRetry; i++)
                    {
                        try
                        {
                            serialPort.Write(pingCommand);                            
                            Thread.Sleep(writeCommandDelay);                           
                            string actualReply = serialPort.ReadTo(Convert.ToChar(carriageReturn).ToString());
                            if (actualReply.Contains(expectedPingReply))
                                return true;
                        }
                        catch 
                        { 
                        }
                    }
                    return false;
                }
                else
                {
                    return false;
                }
            }
            catch (MelvadexException exception)
            {
                LogMessages(this, exception.Melvadex772ErrorMessage, MelvadexMessageType.Error);
                return false;
            }
            catch (Exception exception)
            {
                LogMessages(this, exception.Message, MelvadexMessageType.Error);
                return false;
            }
            finally
            {
                // Close the serial port
                if (serialPort != null)
                {
                    // The finally block runs for the early return true as well; an open port is
                    // closed normally, otherwise CloseSerialPort is used, and the port is disposed
                    // either way.
                    if (serialPort.IsOpen)
                    {
                        serialPort.Close();
                    }
                    else
                    {
                        CloseSerialPort();
                    }
                    serialPort.Dispose();
                }
            }
        }

        /// <summary>
        /// Transfers Settings to device
        /// </summary>
        /// <param name="allSettings"></param>
        public void TransferConfigurationToDevice(XElement allSettings)
        {
            // The write session runs in a fixed order: counter mode, store, restart; every
            // function; store, restart; presets and prescalers; user times when enabled; a final
            // store; then a full read-back in CheckDeviceValues. A failed command ends the session
            // with TransferToDevice's exception, and values already sent stay on the device.
            StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
              
                var element = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                var communicationMode = from serialModeInformation in element.Descendants("SerialPort")
                                        select serialModeInformation;

                string stopBits = communicationMode.ElementAt(0).Attribute("StopBits").Value;
                string parity = communicationMode.ElementAt(0).Attribute("Parity").Value;
                int dataBits = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("DataBits").Value, CultureInfo.InvariantCulture);
                int carriageReturn = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("CarriageReturn").Value, CultureInfo.InvariantCulture);
                int numberOfRetry = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("NumberofRetry").Value, CultureInfo.InvariantCulture);
                // expectedReturn and both delays go into fields because TransferToDevice and the
                // read helpers used by CheckDeviceValues read them from there.
                expectedReturn = communicationMode.ElementAt(0).Attribute("ExpectedReturn").Value;                
                int restartCommandDelay = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("RestartCommandDelay").Value, CultureInfo.InvariantCulture);
                int storeCommandDelay = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("StoreCommandDelay").Value, CultureInfo.InvariantCulture);                
                writeCommandDelay = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("WriteCommandDelay").Value, CultureInfo.InvariantCulture);
                readCommandDelay = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("ReadCommandDelay").Value, CultureInfo.InvariantCulture);
             
                // Port and baud come from allSettings' Communication element, the framing settings
                // from master data.
                OpenSerialPortConnection(allSettings.Element("Communication").Attribute("ComPort").Value, allSettings.Element("Communication").Attribute("BaudRate").Value,
                parity, dataBits, stopBits);

                // The stream and its private _handle are captured right after opening so that
                // CloseSerialPort can release the handle if the port does not report itself open
                // at the end.
                baseStream = serialPort.BaseStream;

                Assembly assembly = System.Reflection.Assembly.GetAssembly(serialPort.GetType());

                Type SerialStream = assembly.GetType("System.IO.Ports.SerialStream");

                object _handle = SerialStream.InvokeMember("_handle",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField,
                    null, baseStream, null);

                serialStreamHandle = (SafeHandle)_handle;
               
                // A non-numeric timeout leaves the SerialPort default, an infinite timeout, in
                // place instead of aborting the transfer.
                try
                {
                    serialPort.ReadTimeout = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("ReadTimeout").Value, CultureInfo.InvariantCulture);
                    serialPort.WriteTimeout = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("WriteTimeout").Value, CultureInfo.InvariantCulture);
                }
                catch { }
               
                // The counters start at 0 for this session; retryCount must be 0 so the first
                // command gets its full retry budget.
                totalCommands = 0;
                executedCommands = 0;
                retryCount = 0;

                // totalCommands counts every TransferToDevice call: presets plus functions plus 6
                // fixed commands (one counter-mode write, three stores, two restarts). In the
                // user-times branches the user times are added, less one when the prescaler is not
                // configured. Example: 3 presets, 20 functions, 4 user times, prescaler off gives
                // 3 + 20 + 6 + 4 - 1 = 32.
                if (!MelvadexConstants.ConfigureUserTimes)
                {
                    totalCommands = allSettings.Descendants("PresetPrescaler").Elements().Count() + allSettings.Descendants("Functions").Elements().Count() + 6;
                }
                else if (!MelvadexConstants.configurePrescaler)
                {
                    totalCommands = allSettings.Descendants("PresetPrescaler").Elements().Count() + allSettings.Descendants("Functions").Elements().Count() + 6
                        + allSettings.Descendants("UserTimes").Elements().Count() - 1;
                }
                else
                {
                    totalCommands = allSettings.Descendants("PresetPrescaler").Elements().Count() + allSettings.Descendants("Functions").Elements().Count() + 6
                        + allSettings.Descendants("UserTimes").Elements().Count();
                }

                UpdateStatusExecuted(this, new DataEventArgs<string>("IDS_Melvadex_MSG41"));                

                TransferToDevice(allSettings.Element("CounterMode").Attribute("WriteCommand").Value, carriageReturn, numberOfRetry, writeCommandDelay);
                TransferToDevice(communicationMode.ElementAt(0).Attribute("StoreEEPROM").Value, carriageReturn, numberOfRetry, storeCommandDelay);
                
                // Restart commands run with RestartTimeout as write timeout and
                // restartCommandDelay, and WriteTimeout is restored afterwards; this first change
                // is not inside a try, so a non-numeric RestartTimeout throws here.
                serialPort.WriteTimeout = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("RestartTimeout").Value, CultureInfo.InvariantCulture);
                TransferToDevice(communicationMode.ElementAt(0).Attribute("RestartCounter").Value, carriageReturn, numberOfRetry, restartCommandDelay);
                try 
                {
                    serialPort.WriteTimeout = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("WriteTimeout").Value, CultureInfo.InvariantCulture);
                } 
                catch 
                { 
                }
                // Each function is sent in document order as WriteCommand, a space and its stored
                // Value, with no conversion.
                foreach (XElement function in allSettings.Descendants("Functions").Elements())
                {
                    TransferToDevice(function.Attribute("WriteCommand").Value + " " + function.Attribute("Value").Value, carriageReturn, numberOfRetry, writeCommandDelay);
                }

                TransferToDevice(communicationMode.ElementAt(0).Attribute("StoreEEPROM").Value, carriageReturn, numberOfRetry, storeCommandDelay);
                try 
                {
                    serialPort.WriteTimeout = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("RestartTimeout").Value, CultureInfo.InvariantCulture);
                } 
                catch 
                { 
                }
                TransferToDevice(communicationMode.ElementAt(0).Attribute("RestartCounter").Value, carriageReturn, numberOfRetry, restartCommandDelay);
                try
                {
                    serialPort.WriteTimeout = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("WriteTimeout").Value, CultureInfo.InvariantCulture);                    
                }
                catch
                {
                }

                string decimalValue = string.Empty;
                bool checkConfigurePrescaler = true;          
              
                // On the timer with configurePrescaler false, only the first PresetPrescaler
                // element is skipped, because the loop sets the flag back to true after skipping
                // it. The element to leave out must therefore come first in document order.
                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    // Together these two tests copy configurePrescaler into the flag on the timer;
                    // other counters keep it true and send every element.
                    if (MelvadexConstants.configurePrescaler == false)
                    {
                        checkConfigurePrescaler = false;
                    }
                    if(MelvadexConstants.configurePrescaler == true) 
                    {
                        checkConfigurePrescaler = true;
                    }
                }



                foreach (XElement presetValues in allSettings.Descendants("PresetPrescaler").Elements())
                {
                    if (checkConfigurePrescaler)
                    {
                        // An empty Value sends DefaultValue through PresetConversion instead, for
                        // prescaler elements as well.
                        if (!string.IsNullOrEmpty(presetValues.Attribute("Value").Value))
                        {
                            // A Preset element in the hours time unit has its colons stripped,
                            // e.g. "12:30" becomes "1230". Any other Preset element loses its
                            // commas, or its dots when it has no comma, before PresetConversion,
                            // e.g. "12.5" goes in as "125". Elements without "Preset" in their
                            // name go through PrescalerConversion as typed.
                            if (MelvadexConstants.CurrentTimeUnit == MelvadexConstants.TimeUnitHIndex && presetValues.Name.ToString().Contains("Preset"))
                            {
                                decimalValue = presetValues.Attribute("Value").Value.Replace(":", "");
                            } else if  (presetValues.Name.ToString().Contains("Preset")) {
                                decimalValue = presetValues.Attribute("Value").Value.Contains(',') ? DecimalPointConverter.PresetConversion(presetValues.Attribute("Value").Value.Replace(",", ""))
                                : DecimalPointConverter.PresetConversion(presetValues.Attribute("Value").Value.Replace(".", ""));
                            }
                            else
                                decimalValue = DecimalPointConverter.PrescalerConversion(presetValues.Attribute("Value").Value);
                            TransferToDevice(presetValues.Attribute("WriteCommand").Value + " " + decimalValue, carriageReturn, numberOfRetry, writeCommandDelay);
                        }
                        else
                            TransferToDevice(presetValues.Attribute("WriteCommand").Value + " " + DecimalPointConverter.PresetConversion(presetValues.Attribute("DefaultValue").Value), carriageReturn, numberOfRetry, writeCommandDelay);
                    }
                    else {
                        checkConfigurePrescaler =  true; 
                    }
                    
                }
                //transfer user times
                if (MelvadexConstants.ConfigureUserTimes)
                {
                    // User times use UserTimesConversion for both Value and DefaultValue.
                    foreach (XElement presetValues in allSettings.Descendants("UserTimes").Elements())
                    {
                        if (!string.IsNullOrEmpty(presetValues.Attribute("Value").Value))
                        {
                            decimalValue = DecimalPointConverter.UserTimesConversion(presetValues.Attribute("Value").Value);
                            TransferToDevice(presetValues.Attribute("WriteCommand").Value + " " + decimalValue, carriageReturn, numberOfRetry, writeCommandDelay);
                        }
                        else
                            TransferToDevice(presetValues.Attribute("WriteCommand").Value + " " + DecimalPointConverter.UserTimesConversion(presetValues.Attribute("DefaultValue").Value), carriageReturn, numberOfRetry, writeCommandDelay);
                    }
                }
                // The final store comes after the last preset or user time; only then is the
                // device read back.
                TransferToDevice(communicationMode.ElementAt(0).Attribute("StoreEEPROM").Value, carriageReturn, numberOfRetry, storeCommandDelay);               

                UpdateStatusExecuted(this, new DataEventArgs<string>("IDS_Melvadex_MSG40"));
                // CheckDeviceValues fills MelvadexConstants.TransferLog before returning, so the
                // comparison log exists even when MSG39 is thrown. It also rewrites the prescaler
                // and user-time Value attributes of allSettings into display form.
                if (!CheckDeviceValues(allSettings, carriageReturn, numberOfRetry))
                    throw new MelvadexException("IDS_Melvadex_MSG39");
            }                        
            catch (MelvadexException exception)
            {
                LogMessages(this, exception.Melvadex772ErrorMessage, MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                LogMessages(this, exception.Message, MelvadexMessageType.Error);
                throw;
            }
            finally
            {
                // Close the serial port
                if (serialPort != null)
                {
                    if (serialPort.IsOpen)
                    {
                        serialPort.Close();
                    }
                    else
                    {
                        CloseSerialPort();
                    }
                    serialPort.Dispose();
                }
            }
        }

        /// <summary>
        /// Transfers to Device
        /// </summary>
        public void TransferToDevice(string command, int carriageReturn, int numberOfRetry, int commandDelay)
        {
            // Sends one command and retries it recursively until the reply contains
            // expectedReturn. retryCount counts failures across the nested calls, so with
            // numberOfRetry 3 a command is tried at most 4 times, and the fourth failure throws.
            try
            {
                // The terminator is appended here and stripped again before each retry, because
                // the retry passes the command back through this line.
                command = command + Convert.ToChar(carriageReturn);
                try
                {
                    // Write errors are ignored; the missing reply that follows is what counts as
                    // the failure.
                    serialPort.Write(command);
                }
                catch
                {
                }
                
                Thread.Sleep(commandDelay);
                
                string actualReply = string.Empty;
                try
                {
                    // A read timeout leaves actualReply empty, which fails the check below.
                    actualReply = serialPort.ReadTo(Convert.ToChar(carriageReturn).ToString());
                }
                catch
                {
                }
               
                // Contains is used, so the expected text may appear anywhere in the reply.
                if (!actualReply.Contains(expectedReturn))
                {
                    retryCount++;
                    // After a nested retry succeeds, the decrement here and the increment below
                    // cancel its extra count, so one command adds exactly one to executedCommands
                    // however many tries it took.
                    if (retryCount <= numberOfRetry)
                    {
                        LogMessages(this, command, MelvadexMessageType.Error);
                        TransferToDevice(command.Replace(Convert.ToChar(carriageReturn).ToString(), ""), carriageReturn, numberOfRetry, commandDelay);
                        executedCommands--;
                    }
                    else
                    {
                        // With retries used up: MSG32 if no command has succeeded yet in this
                        // session, MSG7 if the device gave no reply, MSG30 if it replied with
                        // something else. The exception passes up through every nested call, each
                        // of which logs it again before rethrowing.
                        if (executedCommands == 0)
                            throw new MelvadexException("IDS_Melvadex_MSG32");
                        else
                        {
                            if (string.IsNullOrEmpty(actualReply))
                                throw new MelvadexException("IDS_Melvadex_MSG7");
                            throw new MelvadexException("IDS_Melvadex_MSG30");
                        }
                    }
                }
                retryCount = 0;
                executedCommands++;
                // Progress as a whole percentage, e.g. 16 of 32 gives 50; with totalCommands 0 the
                // division yields infinity and Convert.ToInt32 throws OverflowException, so
                // callers set the total first.
                UpdateProgressExecuted(this, new DataEventArgs<int>(Convert.ToInt32(executedCommands / totalCommands * 100, CultureInfo.InvariantCulture)));                
            }
            catch (MelvadexException exception)
            {
                LogMessages(this, exception.Melvadex772ErrorMessage, MelvadexMessageType.Error);
                throw;
            }            
            catch (Exception exception)
            {
                LogMessages(this, exception.Message, MelvadexMessageType.Error);
                throw;
            }
        }

        /// <summary>
        /// Reads every written value back, compares it with allSettings and stores the result in
        /// MelvadexConstants.TransferLog. Result is empty for a match and false for a mismatch. The
        /// method returns false if any item differs and throws on read failures.
        /// </summary>
        private bool CheckDeviceValues(XElement allSettings, int carriageReturn, int numberOfRetry)
        {
            StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            bool compareLogFlag = true;
            try
            {
                //Create a xml element that holds result details
                XElement resultLog = new XElement("Functions");
                // The total restarts for the read-back: presets plus functions plus 1 for the
                // counter-mode read, plus user times when enabled, less one without prescaler in
                // that branch; each function without a ReadCommand takes one off as it is met.
                totalCommands = 0;
                if (!MelvadexConstants.ConfigureUserTimes)
                {
                    totalCommands = allSettings.Descendants("PresetPrescaler").Elements().Count() + allSettings.Descendants("Functions").Elements().Count()
                                    + 1;
                }
                else if (!MelvadexConstants.configurePrescaler)
                {
                    totalCommands = allSettings.Descendants("PresetPrescaler").Elements().Count() + allSettings.Descendants("Functions").Elements().Count()
                        + 1 + allSettings.Descendants("UserTimes").Elements().Count() - 1;
                }
                else
                    totalCommands = allSettings.Descendants("PresetPrescaler").Elements().Count() + allSettings.Descendants("Functions").Elements().Count()
                                    + 1 + allSettings.Descendants("UserTimes").Elements().Count();

                executedCommands = 0;
                //read functions
                ReadFromDevice(allSettings.Element("CounterMode").Attribute("ReadCommand").Value, carriageReturn, numberOfRetry);
                // The counter-mode reply is compared as text with CounterMode's Id attribute, so
                // "01" and "1" differ; Result stays empty on a match.
                XElement resultValues = new XElement("Function", new XAttribute("Code", "CounterMode"), 
                    new XAttribute("CommandValue", allSettings.Element("CounterMode").Attribute("Id").Value), new XAttribute("CurrentValue", readCommandResult), 
                    new XAttribute("Result", string.Empty));

                if (readCommandResult != allSettings.Element("CounterMode").Attribute("Id").Value)
                {
                    resultValues.SetAttributeValue("Result", false);
                    compareLogFlag = false;
                }

                resultLog.Add(resultValues);
                // Functions are read in document order; each entry records the written Value as
                // CommandValue and the reply as CurrentValue, compared as strings.
                foreach (XElement function in allSettings.Descendants("Functions").Elements())
                {
                    readCommandResult = string.Empty;
                    if (!string.IsNullOrEmpty(function.Attribute("ReadCommand").Value))
                    {
                        ReadFromDevice(function.Attribute("ReadCommand").Value, carriageReturn, numberOfRetry);
                        resultValues = new XElement("Function", new XAttribute("Code", function.Attribute("Code").Value),
                           new XAttribute("CommandValue", function.Attribute("Value").Value), new XAttribute("CurrentValue", readCommandResult), new XAttribute("Result", string.Empty));

                        if (function.Attribute("Value").Value != readCommandResult)
                        {
                            resultValues.SetAttributeValue("Result", false);
                            compareLogFlag = false;
                        }
                    }
                    else
                    {
                        // A function without a ReadCommand is not read back: it is logged as
                        // matching, with its written value as both CommandValue and CurrentValue,
                        // and removed from the progress total.
                        totalCommands--;
                        resultValues = new XElement("Function", new XAttribute("Code", function.Attribute("Code").Value),
                           new XAttribute("CommandValue", function.Attribute("Value").Value), new XAttribute("CurrentValue", function.Attribute("Value").Value), 
                           new XAttribute("Result", string.Empty));
                    }
                   resultLog.Add(resultValues);
                }

                // The decimal position for presets is the device's read-back value for the
                // function named by PresetDecimalPointFunction, not the value in allSettings;
                // First throws if that code is not in the log.
                IEnumerable<XElement> decimalPlaceFunction = from decimalPlace in resultLog.Elements("Function")
                                                             where decimalPlace.Attribute("Code").Value == allSettings.Element("CounterMode").Attribute("PresetDecimalPointFunction").Value
                                                             select decimalPlace;
                int decimalPointSelection = Convert.ToInt32(decimalPlaceFunction.First().Attributes("CurrentValue").First().Value, CultureInfo.InvariantCulture);

                // Same one-shot skip of the first element as in TransferConfigurationToDevice, so
                // the read-back lines up with what was written.
                bool configurePresetTimeUnit = true;                
                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    if (!MelvadexConstants.configurePrescaler)
                    {
                        configurePresetTimeUnit = false;
                    }
                    if (MelvadexConstants.configurePrescaler)
                    {
                        configurePresetTimeUnit = true;
                    }
                } 
                foreach (XElement presetTime in allSettings.Descendants("PresetPrescaler").Elements())
                {
                    if (configurePresetTimeUnit)
                    {
                        readCommandResult = string.Empty;
                        // The whole reply is kept. A Preset in the hours time unit is turned into
                        // a time string and compared as text; other presets get
                        // decimalPointSelection decimals; prescalers get
                        // DefaultPrescalerDecimalPosition.
                        ReadPresetPrescalerFromDevice(presetTime.Attribute("ReadCommand").Value, carriageReturn, numberOfRetry);

                        //Format the values
                        if (MelvadexConstants.CurrentTimeUnit == MelvadexConstants.TimeUnitHIndex && presetTime.Name.ToString().Contains("Preset"))
                            readCommandResult = DecimalPointConverter.ConvertReadDataToTimeUnit(readCommandResult);
                        else if (presetTime.Name.ToString().Contains("Preset"))
                            readCommandResult = DecimalPointConverter.ConvertReadDataToDecimal(readCommandResult, decimalPointSelection);
                        else
                        {
                            // allSettings itself is rewritten to display form so both sides share
                            // the decimal layout; Insert puts the point that many characters from
                            // the end, e.g. "1500" with position 2 becomes "15.00". The caller
                            // sees this change after the method returns.
                            readCommandResult = DecimalPointConverter.ConvertReadDataToDecimal(readCommandResult, MelvadexConstants.DefaultPrescalerDecimalPosition);
                            var displayValue = presetTime.Attribute("Value").Value;
                            displayValue = DecimalPointConverter.PrescalerConversion(displayValue);
                            displayValue = displayValue.Insert((displayValue.Length - MelvadexConstants.DefaultPrescalerDecimalPosition), ".");
                            presetTime.Attribute("Value").Value = displayValue;

                        }
                        resultValues = new XElement("Function", new XAttribute("Code", presetTime.Name.ToString()), new XAttribute("CommandValue", presetTime.Attribute("Value").Value),
                        new XAttribute("CurrentValue", readCommandResult), new XAttribute("Result", string.Empty));

                        // Commas become dots so a value typed with a decimal comma parses under
                        // invariant culture, e.g. "12,5" against a reply of "12.50" gives 12.5 on
                        // both sides and matches.
                        var addnewStep = presetTime.Attribute("Value").Value.Replace(",",".");
                        //if it is timeUnit, handle as string comparison

                        if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer && MelvadexConstants.CurrentTimeUnit == MelvadexConstants.TimeUnitHIndex)
                        {
                            if (addnewStep != readCommandResult)
                            {
                                resultValues.SetAttributeValue("Result", false);
                                compareLogFlag = false;
                            }
                        }
                        //in all other case handle as double comparison
                        else
                        {
                            // A value that does not parse as a number throws FormatException,
                            // which ends the check instead of marking a mismatch.
                            if (Convert.ToDouble(addnewStep, CultureInfo.InvariantCulture) != Convert.ToDouble(readCommandResult, CultureInfo.InvariantCulture))
                            {
                                resultValues.SetAttributeValue("Result", false);
                                compareLogFlag = false;
                            }
                        }

                        resultLog.Add(resultValues);
                    }
                    else
                    {
                        configurePresetTimeUnit = true;
                    }
                }

                if (MelvadexConstants.ConfigureUserTimes)
                {
                    // Both sides pass through the same last two steps, UserTimesConversion and a
                    // point inserted DefaultUserTimesDecimalPosition characters from the end, and
                    // are then compared as strings; allSettings' Value is rewritten to that
                    // display form too.
                    foreach (XElement presetTime in allSettings.Descendants("UserTimes").Elements())
                    {
                        readCommandResult = string.Empty;
                        ReadPresetPrescalerFromDevice(presetTime.Attribute("ReadCommand").Value, carriageReturn, numberOfRetry);

                        readCommandResult = DecimalPointConverter.ConvertReadDataToDecimal(readCommandResult, MelvadexConstants.DefaultUserTimesDecimalPosition);
                        readCommandResult = DecimalPointConverter.UserTimesConversion(readCommandResult);
                        readCommandResult = readCommandResult.Insert((readCommandResult.Length - MelvadexConstants.DefaultUserTimesDecimalPosition), ".");

                        var displayValue = presetTime.Attribute("Value").Value;
                        displayValue = DecimalPointConverter.UserTimesConversion(displayValue);
                        displayValue = displayValue.Insert((displayValue.Length - MelvadexConstants.DefaultUserTimesDecimalPosition), ".");
                        presetTime.Attribute("Value").Value = displayValue;

                        resultValues = new XElement("Function", new XAttribute("Code", presetTime.Name.ToString()), new XAttribute("CommandValue", presetTime.Attribute("Value").Value),
                        new XAttribute("CurrentValue", readCommandResult), new XAttribute("Result", string.Empty));

                        if (presetTime.Attribute("Value").Value != readCommandResult)
                        {
                            resultValues.SetAttributeValue("Result", false);
                            compareLogFlag = false;
                        }
                        resultLog.Add(resultValues);
                    }
                }

                // A Counter element with the counter ID and the local time in the current
                // culture's format closes the log. TransferLog is assigned only when every read
                // succeeded; a read failure throws before this and leaves the previous log in
                // place.
                XElement timeStamp = new XElement("Counter", new XAttribute("Id", MelvadexConstants.CurrentCounter.ToString(CultureInfo.InvariantCulture)),
                    new XAttribute("TimeStamp", DateTime.Now.ToString()));
                resultLog.Add(timeStamp);
                MelvadexConstants.TransferLog = resultLog;
                EndMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                LogMessages(this, exception.Melvadex772ErrorMessage, MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                LogMessages(this, exception.Message, MelvadexMessageType.Error);
                throw;
            }
            // True only if every compared item matched.
            return compareLogFlag;
        }

        /// <summary>
        /// Reads functions, presets and, when enabled, user times from the counter into
        /// MelvadexConstants.ReadLog, which ReadConfiguration later validates. It always uses the
        /// default COM port and baud rate. Errors are rethrown, so a normal return is always true.
        /// </summary>
        public bool ReadConfigurationFromDevice(XElement allSettings)
        {
            StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            bool success = true;            
            totalCommands = 0;
            try
            {
                var element = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                var communicationMode = from serialModeInformation in element.Descendants("SerialPort")
                                        select serialModeInformation;

                string stopBits = communicationMode.ElementAt(0).Attribute("StopBits").Value;
                string parity = communicationMode.ElementAt(0).Attribute("Parity").Value;
                int dataBits = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("DataBits").Value, CultureInfo.InvariantCulture);
                int carriageReturn = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("CarriageReturn").Value, CultureInfo.InvariantCulture);
                int numberOfRetry = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("NumberofRetry").Value, CultureInfo.InvariantCulture);                
                expectedReturn = communicationMode.ElementAt(0).Attribute("ExpectedReturn").Value;
                writeCommandDelay = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("WriteCommandDelay").Value, CultureInfo.InvariantCulture);
                readCommandDelay = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("ReadCommandDelay").Value, CultureInfo.InvariantCulture);
                // allSettings supplies only the element lists and read commands here; the port and
                // baud are not taken from it.
                OpenSerialPortConnection(MelvadexConstants.DefaultComport, MelvadexConstants.DefaultBaudRate, parity,
                    dataBits, stopBits);

                baseStream = serialPort.BaseStream;
                Assembly assembly = System.Reflection.Assembly.GetAssembly(serialPort.GetType());
                Type SerialStream = assembly.GetType("System.IO.Ports.SerialStream");
                object _handle = SerialStream.InvokeMember("_handle",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField,
                    null, baseStream, null);

                serialStreamHandle = (SafeHandle)_handle;
                
                try 
                {
                    serialPort.ReadTimeout = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("ReadTimeout").Value, CultureInfo.InvariantCulture);
                    serialPort.WriteTimeout = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("WriteTimeout").Value, CultureInfo.InvariantCulture);
                } 
                catch
                {                     
                }
                // The ID comes from MelvadexConstants.CurrentCounter; the counter mode is not read
                // here.
                XElement historyLog = new XElement("CounterMode", new XAttribute("ID", MelvadexConstants.CurrentCounter.ToString(CultureInfo.InvariantCulture)));
                XElement outlog = new XElement("Functions");
                XElement userTimeslog = new XElement("UserTimes");
                XElement prescalerLog = new XElement("PresetPrescaler");


                
                // The counters start at 0 so progress and the retry budget belong to this read
                // session.
                executedCommands = 0;
                retryCount = 0;

                // Example: 3 presets, 20 functions and no user times gives 3 + 20 + 1 = 24;
                // functions without a ReadCommand are subtracted as they come up below.
                if (!MelvadexConstants.ConfigureUserTimes)
                {
                    totalCommands = allSettings.Descendants("PresetPrescaler").Elements().Count() + allSettings.Descendants("Functions").Elements().Count() + 1;
                }
                else if (!MelvadexConstants.configurePrescaler)
                {
                    totalCommands = allSettings.Descendants("PresetPrescaler").Elements().Count() + allSettings.Descendants("Functions").Elements().Count() + 1
                        + allSettings.Descendants("UserTimes").Elements().Count() - 1;
                }
                else
                {
                    totalCommands = allSettings.Descendants("PresetPrescaler").Elements().Count() + allSettings.Descendants("Functions").Elements().Count() + 1
                        + allSettings.Descendants("UserTimes").Elements().Count();
                }

                UpdateStatusExecuted(this, new DataEventArgs<string>("IDS_Melvadex_MSG40"));

                foreach (XElement function in allSettings.Descendants("Functions").Elements())
                {
                    XElement outlogValue;
                    // A function with no read command is logged with Value "0" and taken off the
                    // total; ReadConfiguration later accepts it only if 0 is within that
                    // function's master Ids.
                    if (!string.IsNullOrEmpty(function.Attribute("ReadCommand").Value))
                    {
                        ReadFromDevice(function.Attribute("ReadCommand").Value, carriageReturn, numberOfRetry);
                        outlogValue = new XElement("Function", new XAttribute("Code", function.Attribute("Code").Value), new XAttribute("Value", readCommandResult));
                    }
                    else
                    {
                        totalCommands--;
                        outlogValue = new XElement("Function", new XAttribute("Code", function.Attribute("Code").Value), new XAttribute("Value", "0"));
                    }
                    outlog.Add(outlogValue);                    
                }
                
                bool configurePresetTimeUnit = true;
                // On the timer, the F20 value just read decides whether the first PresetPrescaler
                // element is read: 0 skips it, and 1 or any other value reads all. F20 must be in
                // the list, or First() throws.
                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    // outlog is wrapped in a temporary parent only so Descendants can find the
                    // Functions element; F20's Value here is the device's reply text.
                    XElement decimalPointPosition = new XElement("prescaler");
                    decimalPointPosition.Add(outlog);
                    IEnumerable<XElement> functionBlock = decimalPointPosition.Descendants("Functions").Elements("Function");
                    IEnumerable<XElement> functionblockdecimalPointposition = 
                        from Functioncode in functionBlock
                        where Functioncode.Attribute("Code").Value == "F20"
                        select Functioncode;

                    // This Convert.ToInt32 uses the current culture; any value other than 0 or 1
                    // leaves the flag true.
                    if (Convert.ToInt32(functionblockdecimalPointposition.First().Attributes("Value").First().Value) == 0)
                    {
                        configurePresetTimeUnit = false;
                    }
                    if (Convert.ToInt32(functionblockdecimalPointposition.First().Attributes("Value").First().Value) == 1)
                    {
                        configurePresetTimeUnit = true;
                    }
                }

                foreach (XElement presetValues in allSettings.Descendants("PresetPrescaler").Elements())
                {
                    if (configurePresetTimeUnit)
                    {
                        ReadPresetPrescalerFromDevice(presetValues.Attribute("ReadCommand").Value, carriageReturn,
                            numberOfRetry);
                        // Each preset is stored as an element of the same name whose text is the
                        // raw reply, with no attributes, unlike the functions.
                        XElement presetValueLog = new XElement(presetValues.Name.ToString());
                        presetValueLog.SetValue(readCommandResult);
                        prescalerLog.Add(presetValueLog);
                    }
                    else
                    {
                        configurePresetTimeUnit = true;
                    }
                }

                if (MelvadexConstants.ConfigureUserTimes)
                {
                    foreach (XElement presetValues in allSettings.Descendants("UserTimes").Elements())
                    {
                        ReadPresetPrescalerFromDevice(presetValues.Attribute("ReadCommand").Value, carriageReturn,
                            numberOfRetry);
                        XElement userTimeValueLog = new XElement(presetValues.Name.ToString());
                        userTimeValueLog.SetValue(readCommandResult);
                        userTimeslog.Add(userTimeValueLog);
                    }                    
                }
                // On the timer outlog already has the temporary parent, so Add stores a copy;
                // nothing changes outlog after this, so the copy is identical.
                historyLog.Add(outlog);
                historyLog.Add(prescalerLog);
                if (MelvadexConstants.ConfigureUserTimes)
                    historyLog.Add(userTimeslog);
                // ReadLog is replaced only when every read succeeded; an exception leaves the
                // previous log.
                MelvadexConstants.ReadLog = historyLog;
                EndMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                success = false;
                LogMessages(this, exception.Melvadex772ErrorMessage, MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                success = false;
                LogMessages(this, exception.Message, MelvadexMessageType.Error);
                throw;
            }
            finally
            {
                // Close the serial port
                if (serialPort != null)
                {
                    if (serialPort.IsOpen)
                    {
                        serialPort.Close();
                    }
                    else
                    {
                        CloseSerialPort();
                    }
                    serialPort.Dispose();
                }
            }
            return success;
        }

        /// <summary>
        /// Reads only the counter mode, on the port and baud from allSettings, and stores it in
        /// MelvadexConstants.CurrentCounter. A failed read goes unreported, while a reply that is
        /// not an integer throws FormatException in the conversion, which is logged and rethrown.
        /// </summary>
        public void ReadCounterTypeFromDevice(XElement allSettings)
        {            
            StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            totalCommands = 0;
            try
            {                
                var element = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                var communicationMode = from serialModeInformation in element.Descendants("SerialPort")
                                        select serialModeInformation;               
                
                string stopBits = communicationMode.ElementAt(0).Attribute("StopBits").Value;
                string parity = communicationMode.ElementAt(0).Attribute("Parity").Value;
                int dataBits = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("DataBits").Value, CultureInfo.InvariantCulture);
                int carriageReturn = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("CarriageReturn").Value, CultureInfo.InvariantCulture);
                int numberOfRetry = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("NumberofRetry").Value, CultureInfo.InvariantCulture);
                expectedReturn = communicationMode.ElementAt(0).Attribute("ExpectedReturn").Value;
                writeCommandDelay = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("WriteCommandDelay").Value, CultureInfo.InvariantCulture);
                readCommandDelay = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("ReadCommandDelay").Value, CultureInfo.InvariantCulture);
                OpenSerialPortConnection(allSettings.Element("Communication").Attribute("ComPort").Value, allSettings.Element("Communication").Attribute("BaudRate").Value,
                parity, dataBits, stopBits);
                baseStream = serialPort.BaseStream;

                Assembly assembly = System.Reflection.Assembly.GetAssembly(serialPort.GetType());

                Type SerialStream = assembly.GetType("System.IO.Ports.SerialStream");

                object _handle = SerialStream.InvokeMember("_handle",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField,
                    null, baseStream, null);

                serialStreamHandle = (SafeHandle)_handle;
                
                try 
                {
                    serialPort.ReadTimeout = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("ReadTimeout").Value, CultureInfo.InvariantCulture);
                    serialPort.WriteTimeout = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("WriteTimeout").Value, CultureInfo.InvariantCulture);
                } 
                catch 
                {
                }               
                
                executedCommands = 0;
                retryCount = 0;                
                  // One command, so a successful read reports 100 percent.
                  totalCommands = 1;

                UpdateStatusExecuted(this, new DataEventArgs<string>("IDS_Melvadex_MSG40"));
                // A failed read is swallowed here. readCommandResult is cleared first, so a failed
                // read leaves CurrentCounter unchanged instead of parsing an earlier reply.
                readCommandResult = null;
                try
                {
                    ReadFromDevice(allSettings.Element("CounterMode").Attribute("ReadCommand").Value, carriageReturn,
                    numberOfRetry);
                }
                catch
                {
                }
                
                if (readCommandResult != null)
                    MelvadexConstants.CurrentCounter = Convert.ToInt32(readCommandResult, CultureInfo.InvariantCulture);
            }
            catch (MelvadexException exception)
            {
                LogMessages(this, exception.Melvadex772ErrorMessage, MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                LogMessages(this, exception.Message, MelvadexMessageType.Error);
                throw;
            }
            finally
            {
                // Close the serial port
                if (serialPort != null)
                {
                    if (serialPort.IsOpen)
                    {
                        serialPort.Close();
                    }
                    else
                    {
                        CloseSerialPort();
                    }
                    serialPort.Dispose();
                }
            }
        }        

        /// <summary>
        /// Reads the serial number with the ReadDSN command on the port and baud in
        /// communication[1] and communication[2]; the result is the second space-separated token of
        /// the reply, and a read that fails after all retries throws MSG42.
        /// </summary>
        public string ReadDeviceSerialNumber(string[] communication)
        {
            StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                totalCommands = 0;                

                var element = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                var communicationMode = from serialModeInformation in element.Descendants("SerialPort")
                                        select serialModeInformation;
                
                string stopBits = communicationMode.ElementAt(0).Attribute("StopBits").Value;
                string parity = communicationMode.ElementAt(0).Attribute("Parity").Value;
                int dataBits = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("DataBits").Value, CultureInfo.InvariantCulture);
                int carriageReturn = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("CarriageReturn").Value, CultureInfo.InvariantCulture);
                int numberOfRetry = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("NumberofRetry").Value, CultureInfo.InvariantCulture);
                expectedReturn = communicationMode.ElementAt(0).Attribute("ExpectedReturn").Value;
                writeCommandDelay = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("WriteCommandDelay").Value, CultureInfo.InvariantCulture);
                readCommandDelay = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("ReadCommandDelay").Value, CultureInfo.InvariantCulture);
                OpenSerialPortConnection(communication[1], communication[2], parity, dataBits, stopBits);

                baseStream = serialPort.BaseStream;

                Assembly assembly = System.Reflection.Assembly.GetAssembly(serialPort.GetType());

                Type SerialStream = assembly.GetType("System.IO.Ports.SerialStream");

                object _handle = SerialStream.InvokeMember("_handle",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField,
                    null, baseStream, null);

                serialStreamHandle = (SafeHandle)_handle;
                
                try 
                {
                    serialPort.ReadTimeout = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("ReadTimeout").Value, CultureInfo.InvariantCulture);
                    serialPort.WriteTimeout = Convert.ToInt32(communicationMode.ElementAt(0).Attribute("WriteTimeout").Value, CultureInfo.InvariantCulture);
                } 
                catch 
                {
                }               
                
                executedCommands = 0;
                retryCount = 0;                
                 totalCommands = 1;
                UpdateStatusExecuted(this, new DataEventArgs<string>("IDS_Melvadex_MSG40"));
                // ReadDSN comes from the same master-data SerialPort element as the framing
                // settings.
                ReadFromDevice(communicationMode.ElementAt(0).Attribute("ReadDSN").Value, carriageReturn,
                    numberOfRetry);                               
                if (readCommandResult != null)
                    return readCommandResult;
                 return string.Empty;
            }            
            catch (MelvadexException exception)
            {
                LogMessages(this, exception.Melvadex772ErrorMessage, MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                LogMessages(this, exception.Message, MelvadexMessageType.Error);
                throw;
            }
            finally
            {
                // Close the serial port
                if (serialPort != null)
                {
                    if (serialPort.IsOpen)
                    {
                        serialPort.Close();
                    }
                    else
                    {
                        CloseSerialPort();
                    }
                    serialPort.Dispose();
                }
            }
        }

        /// <summary>
        /// Sends a read command and keeps the value from the reply in readCommandResult. A reply is
        /// valid when it contains the command's first space-separated token, and the value is the
        /// reply's second token, so a reply of the form "&lt;echo&gt; 7" gives "7"; a valid reply
        /// without a space throws IndexOutOfRangeException.
        /// </summary>
        public void ReadFromDevice(string command, int carriageReturn, int numberOfRetry)
        {
            string actualReply = string.Empty;
            try
            {
                command = command + Convert.ToChar(carriageReturn);
                try
                {
                    serialPort.Write(command);
                }
                catch
                {
                }
               
                // Waits readCommandDelay from the field, where TransferToDevice takes its delay as
                // an argument.
                Thread.Sleep(readCommandDelay);
                
                try
                {
                    actualReply = serialPort.ReadTo(Convert.ToChar(carriageReturn).ToString());
                    // Application.DoEvents lets the Windows Forms message loop process pending
                    // messages between reads.
                    Application.DoEvents();
                }
                catch
                {
                }
                if (!actualReply.Contains(command.Split(' ')[0].ToString()))
                {
                    // Same retry scheme as TransferToDevice: up to numberOfRetry extra tries by
                    // recursion, with the decrement cancelling the nested success's count; when
                    // retries run out, MSG42 is thrown.
                    retryCount++;
                    if (retryCount <= numberOfRetry)
                    {
                        LogMessages(this, command, MelvadexMessageType.Error);
                        ReadFromDevice(command.Replace(Convert.ToChar(carriageReturn).ToString(), ""), carriageReturn, numberOfRetry);
                        executedCommands--;
                    }
                    else
                    {
                        throw new MelvadexException("IDS_Melvadex_MSG42");
                    }
                }               
                else
                    readCommandResult = actualReply.Split(' ')[1].ToString();

                retryCount = 0;                
                executedCommands++;
                command = string.Empty;
                actualReply = string.Empty;
                UpdateProgressExecuted(this, new DataEventArgs<int>(Convert.ToInt32(executedCommands / totalCommands * 100, CultureInfo.InvariantCulture)));
                
            }                        
            catch (MelvadexException exception)
            {
                LogMessages(this, exception.Melvadex772ErrorMessage, MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                LogMessages(this, exception.Message, MelvadexMessageType.Error);
                throw;
            }

        }

        /// <summary>
        /// Like ReadFromDevice, but any non-empty reply is accepted and stored whole. Clearing
        /// readCommandResult first makes a timed-out read show as empty, which triggers a retry;
        /// when retries run out, MSG42 is thrown.
        /// </summary>
        public void ReadPresetPrescalerFromDevice(string command, int carriageReturn, int numberOfRetry)
        {           

            try
            {
                readCommandResult = string.Empty;
                command = command + Convert.ToChar(carriageReturn);
                try
                {
                    serialPort.Write(command);
                }
                catch
                {
                }
                
                Thread.Sleep(readCommandDelay);
                
                try
                {
                    readCommandResult = serialPort.ReadTo(Convert.ToChar(carriageReturn).ToString());
                    Application.DoEvents();
                }
                catch
                {
                }
                if (string.IsNullOrEmpty(readCommandResult))
                {
                    retryCount++;
                    if (retryCount <= numberOfRetry)
                    {
                        LogMessages(this, command, MelvadexMessageType.Error);
                        ReadPresetPrescalerFromDevice(command.Replace(Convert.ToChar(carriageReturn).ToString(), ""), carriageReturn, numberOfRetry);
                        executedCommands--;
                    }
                    else
                    {
                        throw new MelvadexException("IDS_Melvadex_MSG42");
                    }
                }                
                retryCount = 0;                
                executedCommands++;
                command = string.Empty;
                UpdateProgressExecuted(this, new DataEventArgs<int>(Convert.ToInt32(executedCommands / totalCommands * 100, CultureInfo.InvariantCulture)));
               
            }                        
            catch (MelvadexException exception)
            {
                LogMessages(this, exception.Melvadex772ErrorMessage, MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                LogMessages(this, exception.Message, MelvadexMessageType.Error);
                throw;
            }
        }


        /// <summary>
        /// Does nothing when no port was ever created; otherwise disposes serialPort through
        /// Dispose(true) and suppresses finalization of this instance.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (serialPort != null)
                {                    
                    Dispose(true);
                    System.GC.SuppressFinalize(this);
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Follows the dispose pattern: true means a call from Dispose, and only then is serialPort
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool value)
        {
            try
            {
                if (value)
                    if (serialPort != null)
                        serialPort.Dispose();
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Writes the configuration as a command script, one command per line, to a .CFG file
        /// instead of a device. It follows the order of TransferConfigurationToDevice with a
        /// leading serial-number line, takes the counter mode from MelvadexConstants.CurrentCounter
        /// and the command strings from the USB element of master data, and does no read-back.
        /// </summary>
        public void WriteToGlobalFile(XElement allSettings)
        {
            StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                var element = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                var communicationMode = from serialModeInformation in element.Descendants("USB")
                                        select serialModeInformation;
                OpenFileStream();

                // Individual files carry MelvadexConstants.DeviceSerialNo; the shared global file
                // carries "000000" instead.
                if (MelvadexConstants.Individual)
                    WriteToFile(communicationMode.ElementAt(0).Attribute("DefineSerialNumber").Value + " " + MelvadexConstants.DeviceSerialNo);
                else
                    WriteToFile(communicationMode.ElementAt(0).Attribute("DefineSerialNumber").Value + " " + "000000");

                WriteToFile(communicationMode.ElementAt(0).Attribute("BasicFunction").Value + " " +
                    communicationMode.ElementAt(0).Attribute("Writecommand").Value + " " + MelvadexConstants.CurrentCounter);
                WriteToFile(communicationMode.ElementAt(0).Attribute("StoreEEPROM").Value);
                WriteToFile(communicationMode.ElementAt(0).Attribute("RestartCounter").Value);

                foreach (XElement function in allSettings.Descendants("Functions").Elements())
                {
                    WriteToFile(function.Attribute("WriteCommand").Value + " " + function.Attribute("Value").Value);
                }
                WriteToFile(communicationMode.ElementAt(0).Attribute("StoreEEPROM").Value);
                WriteToFile(communicationMode.ElementAt(0).Attribute("RestartCounter").Value);

                string decimalValue = string.Empty;
                bool checkConfigurePrescaler = true;
                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    if (MelvadexConstants.configurePrescaler == false)
                    {
                        checkConfigurePrescaler = false;
                    }
                    if (MelvadexConstants.configurePrescaler == true)
                    {
                        checkConfigurePrescaler = true;
                    }
                }

                // Preset formatting and the one-shot skip match TransferConfigurationToDevice,
                // except that an empty Value writes DefaultValue as stored, without
                // PresetConversion; user times below likewise write DefaultValue unconverted.
                foreach (XElement presetValues in allSettings.Descendants("PresetPrescaler").Elements())
                {
                    if (checkConfigurePrescaler)
                    {
                        if (!string.IsNullOrEmpty(presetValues.Attribute("Value").Value))
                        {
                            if (MelvadexConstants.CurrentTimeUnit == MelvadexConstants.TimeUnitHIndex && presetValues.Name.ToString().Contains("Preset"))
                            {
                                decimalValue = presetValues.Attribute("Value").Value.Replace(":", "");
                            }
                            else if (presetValues.Name.ToString().Contains("Preset"))
                            {
                                decimalValue = presetValues.Attribute("Value").Value.Contains(',') ? DecimalPointConverter.PresetConversion(presetValues.Attribute("Value").Value.Replace(",", ""))
                                : DecimalPointConverter.PresetConversion(presetValues.Attribute("Value").Value.Replace(".", ""));
                            }
                            else
                                decimalValue = DecimalPointConverter.PrescalerConversion(presetValues.Attribute("Value").Value);
                            WriteToFile(presetValues.Attribute("WriteCommand").Value + " " + decimalValue);
                        }
                        else
                            WriteToFile(presetValues.Attribute("WriteCommand").Value + " " + presetValues.Attribute("DefaultValue").Value);
                    }
                    else
                    {
                        checkConfigurePrescaler = true;
                    }
                }
                //transfer user times
                if (MelvadexConstants.ConfigureUserTimes)
                {
                    foreach (XElement presetValues in allSettings.Descendants("UserTimes").Elements())
                    {
                        if (!string.IsNullOrEmpty(presetValues.Attribute("Value").Value))
                        {
                            decimalValue = DecimalPointConverter.UserTimesConversion(presetValues.Attribute("Value").Value);
                            WriteToFile(presetValues.Attribute("WriteCommand").Value + " " + decimalValue);
                        }
                        else
                            WriteToFile(presetValues.Attribute("WriteCommand").Value + " " + presetValues.Attribute("DefaultValue").Value);
                    }

                }
                WriteToFile(communicationMode.ElementAt(0).Attribute("StoreEEPROM").Value);
                // The finally block closes sw again; a second Close on a StreamWriter has no
                // further effect.
                sw.Close();
            }
            catch (MelvadexException exception)
            {
                LogMessages(this, exception.Melvadex772ErrorMessage, MelvadexMessageType.Error);
                throw;
            }
            catch (Exception exception)
            {
                LogMessages(this, exception.Message, MelvadexMessageType.Error);
                throw;
            }
            finally
            {
                if (sw != null)
                    sw.Close();
            }
        }

        /// <summary>
        /// The file goes under MelvadexConstants.USBFileSavePath and is named after
        /// ApplicationSettings.GlobalFileName for a global file, or PathConstant plus the serial
        /// number for an individual one; StreamWriter(path) creates or overwrites it.
        /// </summary>
        private void OpenFileStream()
        {
            try
            {
                string fileName;
                if (!MelvadexConstants.Individual)
                    fileName = MelvadexConstants.USBFileSavePath + @"\" + ApplicationSettings.GlobalFileName + ".CFG";
                else
                    fileName = MelvadexConstants.USBFileSavePath + @"\" + MelvadexConstants.PathConstant + MelvadexConstants.DeviceSerialNo + ".CFG";
                sw = new StreamWriter(fileName);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Writes one line ending in the environment's newline; OpenFileStream must have run first
        /// so sw is open.
        /// </summary>
        private void WriteToFile(string p)
        {
            try
            {
                sw.WriteLine(p);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }
    }
}

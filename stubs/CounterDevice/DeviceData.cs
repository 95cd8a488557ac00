// Stand-in for the counter device (not the device's firmware), written from the commands the
// configurator sends. This file learns the link settings and the commands from the shipped
// MasterData.xml and FunctionCodes.xml, embedded in this assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace CounterDevice
{
    /// <summary>The link settings and the commands the stand-in knows, taken from the data files.</summary>
    public sealed class DeviceData
    {
        private readonly Dictionary<string, string> writePrefixes = new Dictionary<string, string>(StringComparer.Ordinal);
        private readonly Dictionary<string, KeyValuePair<string, string>> counterModeWrites = new Dictionary<string, KeyValuePair<string, string>>(StringComparer.Ordinal);
        private readonly Dictionary<string, string> defaults = new Dictionary<string, string>(StringComparer.Ordinal);
        private readonly Dictionary<string, string> modeDefaults = new Dictionary<string, string>(StringComparer.Ordinal);

        /// <summary>Reads the two documents: MasterData (root MasterData) and FunctionCodes.</summary>
        public DeviceData(XDocument masterData, XDocument functionCodes)
        {
            XElement serial = masterData.Descendants("SerialPort").First();
            CarriageReturn = (char)int.Parse(Attr(serial, "CarriageReturn"));
            Parity = Attr(serial, "Parity");
            DataBits = int.Parse(Attr(serial, "DataBits"));
            StopBits = Attr(serial, "StopBits");
            Ping = Attr(serial, "Ping");
            ExpectedPingReply = Attr(serial, "ExpectedPingReply");
            ExpectedReturn = Attr(serial, "ExpectedReturn");
            StoreEeprom = Attr(serial, "StoreEEPROM");
            RestartCounter = Attr(serial, "RestartCounter");
            ReadDsn = Attr(serial, "ReadDSN");
            BaudRate = int.Parse(Attr(masterData.Descendants("BaudRate").First(), "Value"));

            foreach (XElement mode in functionCodes.Descendants("CounterMode"))
            {
                string id = Attr(mode, "Id");
                string write = Attr(mode, "WriteCommand");
                CounterTypeRead = Attr(mode, "ReadCommand");
                // "BFN W 2" carries the counter id as its last word; it is stored under "BFN R".
                counterModeWrites[write] = new KeyValuePair<string, string>(CounterTypeRead, write.Substring(write.LastIndexOf(' ') + 1));
                defaults.TryAdd(CounterTypeRead, id);

                foreach (XElement function in mode.Descendants("Function"))
                {
                    AddValueCommand(function);
                    string read = Attr(function, "ReadCommand");
                    if (read.Length > 0)
                    {
                        modeDefaults[id + "|" + read] = Attr(function, "DefaultValue");
                    }
                }
            }

            foreach (XElement value in functionCodes.Descendants("PresetPrescaler").Elements()
                .Concat(functionCodes.Descendants("UserTimes").Elements()))
            {
                AddValueCommand(value);
            }
        }

        /// <summary>The line terminator of every command and reply (CarriageReturn).</summary>
        public char CarriageReturn { get; }

        /// <summary>The first baud rate, which the program uses when it looks for devices.</summary>
        public int BaudRate { get; }

        /// <summary>Parity name, as System.IO.Ports.Parity.</summary>
        public string Parity { get; }

        /// <summary>Data bits of the link.</summary>
        public int DataBits { get; }

        /// <summary>Stop bits name, as System.IO.Ports.StopBits.</summary>
        public string StopBits { get; }

        /// <summary>The ping command.</summary>
        public string Ping { get; }

        /// <summary>The reply to the ping command.</summary>
        public string ExpectedPingReply { get; }

        /// <summary>The acknowledgement of every write, store and restart.</summary>
        public string ExpectedReturn { get; }

        /// <summary>The command that stores the working values.</summary>
        public string StoreEeprom { get; }

        /// <summary>The command that restarts the counter.</summary>
        public string RestartCounter { get; }

        /// <summary>The command that reads the device serial number.</summary>
        public string ReadDsn { get; }

        /// <summary>The read command of the counter type (the CounterMode ReadCommand).</summary>
        public string CounterTypeRead { get; private set; } = string.Empty;

        /// <summary>Loads the two data files embedded in this assembly.</summary>
        public static DeviceData LoadEmbedded()
        {
            return new DeviceData(LoadResource("MasterData.xml"), LoadResource("FunctionCodes.xml"));
        }

        /// <summary>Finds the read command a counter-mode write (a whole command) stores under, and its value.</summary>
        public bool TryGetCounterModeWrite(string command, out KeyValuePair<string, string> target)
        {
            return counterModeWrites.TryGetValue(command, out target);
        }

        /// <summary>Finds the read command a write prefix such as "F03 W" stores under; empty when it has none.</summary>
        public bool TryGetWritePrefix(string prefix, out string readCommand)
        {
            return writePrefixes.TryGetValue(prefix, out readCommand!);
        }

        /// <summary>Tells whether the command is a known read command.</summary>
        public bool IsReadCommand(string command)
        {
            return defaults.ContainsKey(command);
        }

        /// <summary>The value of a read command never written: the counter type's own default, else the first in the data.</summary>
        public string DefaultValue(string readCommand, string counterType)
        {
            return modeDefaults.TryGetValue(counterType + "|" + readCommand, out string? value) ? value : defaults[readCommand];
        }

        private void AddValueCommand(XElement element)
        {
            string read = Attr(element, "ReadCommand");
            writePrefixes.TryAdd(Attr(element, "WriteCommand"), read);
            if (read.Length > 0)
            {
                defaults.TryAdd(read, Attr(element, "DefaultValue"));
            }
        }

        private static string Attr(XElement element, string name)
        {
            return element.Attribute(name)?.Value
                ?? throw new InvalidDataException(element.Name + " has no " + name + " attribute.");
        }

        private static XDocument LoadResource(string name)
        {
            using Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name)
                ?? throw new InvalidDataException("Resource " + name + " is not embedded.");
            return XDocument.Load(stream);
        }
    }
}

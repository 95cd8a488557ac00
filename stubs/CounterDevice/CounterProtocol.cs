// Stand-in for the counter device (not the device's firmware), written from the commands the
// configurator sends. This file turns one command line into one reply line, with no I/O.
using System.Collections.Generic;

namespace CounterDevice
{
    /// <summary>Answers the configurator's commands from the loaded data and the values written so far.</summary>
    public sealed class CounterProtocol
    {
        /// <summary>The reply to an unknown or malformed command: neither the acknowledgement nor a read reply.</summary>
        public const string ErrorReply = "ERR";

        private readonly DeviceData data;
        private readonly string serialNumber;
        private Dictionary<string, string> working = new Dictionary<string, string>();
        private Dictionary<string, string> stored = new Dictionary<string, string>();

        /// <summary>Creates a device with every value at its default and the given serial number.</summary>
        public CounterProtocol(DeviceData data, string serialNumber)
        {
            this.data = data;
            this.serialNumber = serialNumber;
        }

        /// <summary>Returns the reply (without terminator) to one command (without terminator).</summary>
        public string Handle(string command)
        {
            string text = command.Trim();
            if (text == data.Ping)
            {
                return data.ExpectedPingReply;
            }

            if (text == data.StoreEeprom)
            {
                stored = new Dictionary<string, string>(working);
                return data.ExpectedReturn;
            }

            if (text == data.RestartCounter)
            {
                // A restart comes back with the stored values, as after power-up.
                working = new Dictionary<string, string>(stored);
                return data.ExpectedReturn;
            }

            if (text == data.ReadDsn)
            {
                return FirstWord(text) + " " + serialNumber;
            }

            if (data.TryGetCounterModeWrite(text, out KeyValuePair<string, string> mode))
            {
                working[mode.Key] = mode.Value;
                return data.ExpectedReturn;
            }

            if (data.IsReadCommand(text))
            {
                return FirstWord(text) + " " + Read(text);
            }

            // "<WriteCommand> <value>": the value is the last word and holds no space.
            int split = text.LastIndexOf(' ');
            if (split > 0 && data.TryGetWritePrefix(text.Substring(0, split), out string readCommand))
            {
                if (readCommand.Length > 0)
                {
                    working[readCommand] = text.Substring(split + 1);
                }

                return data.ExpectedReturn;
            }

            return ErrorReply;
        }

        private string Read(string readCommand)
        {
            if (working.TryGetValue(readCommand, out string? value))
            {
                return value;
            }

            string counterType = readCommand == data.CounterTypeRead ? string.Empty : Read(data.CounterTypeRead);
            return data.DefaultValue(readCommand, counterType);
        }

        private static string FirstWord(string command)
        {
            return command.Split(' ')[0];
        }
    }
}

// Stand-in for the counter device (not the device's firmware), written from the commands the
// configurator sends. This file opens the serial port and runs the command loop.
using System;
using System.IO.Ports;
using System.Text;

namespace CounterDevice
{
    /// <summary>Command line: <c>CounterDevice &lt;port&gt; [baud] [serial]</c>.</summary>
    public static class Program
    {
        private static volatile bool stopping;

        /// <summary>Opens the port and answers each CR-terminated command until Ctrl+C.</summary>
        public static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 3)
            {
                Console.Error.WriteLine("Usage: CounterDevice <port> [baud] [serial]");
                return 2;
            }

            DeviceData data = DeviceData.LoadEmbedded();
            int baud = args.Length > 1 ? int.Parse(args[1]) : data.BaudRate;
            string serial = args.Length > 2 ? args[2] : "123456";
            var protocol = new CounterProtocol(data, serial);
            using var port = new SerialPort(args[0], baud, Enum.Parse<Parity>(data.Parity), data.DataBits, Enum.Parse<StopBits>(data.StopBits))
            {
                Handshake = Handshake.None,
                Encoding = Encoding.ASCII,
                ReadTimeout = 200,
            };
            port.Open();
            Console.WriteLine($"Counter stand-in on {args[0]} at {baud} baud, {data.DataBits} data bits, parity {data.Parity}, stop bits {data.StopBits}, serial {serial}. Ctrl+C to stop.");

            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stopping = true;
            };

            Serve(port, protocol, data.CarriageReturn);
            Console.WriteLine("Stopped.");
            return 0;
        }

        private static void Serve(SerialPort port, CounterProtocol protocol, char terminator)
        {
            var line = new StringBuilder();
            while (!stopping)
            {
                int next;
                try
                {
                    next = port.ReadByte();
                }
                catch (TimeoutException)
                {
                    continue;
                }

                if (next < 0)
                {
                    break;
                }

                char c = (char)next;
                if (c != terminator)
                {
                    line.Append(c);
                    continue;
                }

                string command = line.ToString();
                line.Clear();
                string reply = protocol.Handle(command);
                Console.WriteLine("<- " + command);
                port.Write(reply + terminator);
                Console.WriteLine("-> " + reply);
            }
        }
    }
}

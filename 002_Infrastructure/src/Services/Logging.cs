/*
 * Writes log4net entries to a size-rolled file whose name and size limit come from Settings.xml.
 * Creating a Logging instance adds the file appender unless the configured level is None. The
 * static methods log method start and end lines and typed messages. Each one rereads the level
 * from Settings.xml and compares it with a threshold. Before writing, each one switches the shared
 * static log to a logger named after the sender.
 */
using System.Text;
using log4net;
using log4net.Appender;
using System;
using log4net.Repository.Hierarchy;
using log4net.Core;
using log4net.Layout;
using System.Globalization;


namespace Infrastructure.Services
{
    public class Logging
    {
        /// <summary>
        /// The ILog
        /// </summary>
        public static ILog log;

        /// <summary>
        /// Initializes a new instance of the <see cref="Logging"/> class.
        /// </summary>
        public Logging()
        {

            // The level is read as a short and compared with LoggingLevel values, so the
            // Settings.xml entry must be numeric or Parse throws.
            if (short.Parse(ApplicationSettings.LoggingLevel,CultureInfo.InvariantCulture) != (short)LoggingLevel.None)
            {
                ConfigureLogger();
            }

        }
        /// <summary>
        /// Several names are aliases: Error, ERROR, ErrorMessage and Fatal equal ErrorType, and
        /// Warning equals WarningType. This means LogMessages treats each alias like its base
        /// value.
        /// </summary>
        public  enum MelvadexMessageType
        {
            WarningType = 0,
            ErrorType = 1,
            InformationType = 2,
            None = -1,
            Error = ErrorType,
            ERROR = ErrorType,
            ErrorMessage = ErrorType,
            Fatal = ErrorType,
            Warning = WarningType,
        }


        /// <summary>
        /// Configures the logger.
        /// </summary>
        public static void ConfigureLogger()
        {
            // Each call adds one more appender to the root logger, so calling it twice writes
            // every entry twice. Marking the repository Configured lets loggers write without a
            // config file.
            Hierarchy hierarchy = (Hierarchy)LogManager.GetLoggerRepository();
            Logger rootLogger = hierarchy.Root;
            rootLogger.AddAppender(GetFileAppender());
            rootLogger.Repository.Configured = true;
        }

        /// <summary>
        /// Gets the file appender.
        /// </summary>
        /// <returns>An instance of RollingFileAppender</returns>
        private static FileAppender GetFileAppender()
        {
            RollingFileAppender fileAppender = new RollingFileAppender();
            fileAppender.Name = "File";
            fileAppender.AppendToFile = true;
            fileAppender.RollingStyle = RollingFileAppender.RollingMode.Size;
            // Files roll by size, and up to 100000 numbered backups are kept. MaxFileSize is read
            // from LogFileSize as an integer byte count. All options are set before
            // ActivateOptions, which applies them.
            fileAppender.MaxSizeRollBackups =  Constants.MelvadexConstants.MaxLogFileBackups;       

            // Maximum size of each log file, taken from the settings
            fileAppender.MaxFileSize = Convert.ToInt32(ApplicationSettings.LogFileSize, CultureInfo.InvariantCulture);

            // Match log file name
            fileAppender.File = ApplicationSettings.LogFileName;
            // Make sure the file name doesn't change!!
            fileAppender.StaticLogFileName = true;

            // Format the message in the log file
            fileAppender.Layout = new PatternLayout();

            // Make it active... Re-entrant
            fileAppender.ActivateOptions(); 
            return fileAppender;
        }

        /// <summary>
        /// Prints the name of the class.
        /// </summary>
        /// <param name="method">The method.</param>
        public static void ClassName(object method)
        {
            // A null sender leaves the previous logger in log, so entries go under the last class
            // name set.
            if (null != method)
            {
                log4net.NDC.Clear();
                //Clear log for the next instantiation
                string classDetail = method.ToString();
                //Remove unwanted parts
                classDetail = classDetail.Replace("ASP.", "");
                // The logger name is the sender's ToString with any "ASP." removed, which for most
                // objects is the type's full name.
                log = LogManager.GetLogger(classDetail);
            }
        }

        /// <summary>
        /// Starts the method.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="method">The method.</param>
        public static void StartMethod(object sender, string method)
        {
            // Start lines are written only when the level is above Information. The sender must be
            // non-null because ToString is called on it.
            if(short.Parse(ApplicationSettings.LoggingLevel, CultureInfo.InvariantCulture)> (short)LoggingLevel.Information)
            {
               
                ClassName(sender);
                log4net.NDC.Clear();
                StringBuilder sb = new StringBuilder();
                sb.AppendLine();
                sb.Append("Started ");
                sb.Append(method);
                sb.Append(" at time ");
                sb.Append(DateTime.Now.ToString());
                sb.Append(". The Sender is ");
                sb.Append(sender.ToString());
                log.Info(sb.ToString());
            }
        }

        /// <summary>
        /// Ends the method.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="method">The method.</param>
        public static void EndMethod(object sender, string method)
        {
            // Matches StartMethod except for the "Ended" wording, so start and end entries pair up
            // in the file.
            if (short.Parse(ApplicationSettings.LoggingLevel, CultureInfo.InvariantCulture) > (short)LoggingLevel.Information)
            {
               
                ClassName(sender);
                log4net.NDC.Clear();
                StringBuilder sb = new StringBuilder();
                sb.AppendLine();
                sb.Append("Ended ");
                sb.Append(method);
                sb.Append(" at time ");
                sb.Append(DateTime.Now.ToString());
                sb.Append(". The Sender is ");
                sb.Append(sender.ToString());
                log.Info(sb.ToString());
            }
        }

        /// <summary>
        /// Logs the message.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="message">The message.</param>
        /// <param name="type">The type.</param>
        public static void LogMessages(object sender, string message,MelvadexMessageType type)
        {
            // Each message type has its own threshold. Information needs a level above Warning,
            // warnings need one above Error, and errors need one above None. The level is reread
            // for every check, so Settings.xml is loaded up to three times per call.
            if (short.Parse(ApplicationSettings.LoggingLevel, CultureInfo.InvariantCulture) > (short)LoggingLevel.Warning && type == MelvadexMessageType.InformationType)
            {
                ClassName(sender);
                StringBuilder sb = new StringBuilder();
                sb.AppendLine();
                sb.Append("Information: ");
                sb.Append(message);
                sb.Append(" Sender: ");
                sb.Append(sender.ToString());
                sb.Append(" Time: ");
                sb.Append(DateTime.Now.ToString());
                log.Info(sb.ToString());
            }

            if (short.Parse(ApplicationSettings.LoggingLevel, CultureInfo.InvariantCulture) > (short)LoggingLevel.Error && type == MelvadexMessageType.WarningType)
            {
                ClassName(sender);
                StringBuilder sb = new StringBuilder();
                sb.AppendLine();
                sb.Append("Warning: ");
                sb.Append(message);
                sb.Append(" Sender: ");
                sb.Append(sender.ToString());
                sb.Append(" Time: ");
                sb.Append(DateTime.Now.ToString());
                log.Warn(sb.ToString());
            }

            // Error-type messages use log.Error, so they are written whenever logging is enabled
            // at all.
            if (short.Parse(ApplicationSettings.LoggingLevel, CultureInfo.InvariantCulture) > (short)LoggingLevel.None && type == MelvadexMessageType.ErrorType)
            {
                ClassName(sender);
                StringBuilder sb = new StringBuilder();
                sb.AppendLine();
                sb.Append("Exception: ");
                sb.Append(message);
                sb.Append(" Sender: ");
                sb.Append(sender.ToString());
                sb.Append(" Time: ");
                sb.Append(DateTime.Now.ToString());
                log.Error(sb.ToString());
            }
        }

    }
}

namespace Infrastructure.Constants
{
    /// <summary>
    /// The Melvadex Constants will store all the constants used across Melvadex
    /// </summary>
    public class MelvadexConstants
    {
        /// <summary>
        /// The Skins
        /// </summary>
        public enum Skin { Silver = 0, Blue, Black }

        /// <summary>
        /// The CommunicationMode
        /// </summary>
        public enum CommunicationMode { RS232 = 0, Usb }

        /// <summary>
        /// Counter Enum With 5 Counter Types
        /// </summary>
        public enum Counter { PulseCounter = 0, Tachometer, Timer, ShiftCounter, BatchCounter };

        /// <summary>
        /// The max log file backup constant
        /// </summary>
        public const int MaxLogFileBackups = 100000;

        /// <summary>
        /// The Settings file for the application.
        /// </summary>
        public const string Settings = @"Settings.xml";

        /// <summary>
        /// The master data file for the application.
        /// </summary>
        public const string MasterData = @"Data\MasterData.xml";

        /// <summary>
        /// Function codes File
        /// </summary>
        public const string FunctionCodes = @"Data\FunctionCodes.xml";

        /// <summary>
        /// The Data Folder.
        /// </summary>
        public const string Data = @"Data\";

        /// <summary>
        /// Skins Folder
        /// </summary>
        public const string Skins = @"\Skins\";     

        /// <summary>
        /// Configuration Path
        /// </summary>
        public const string ConfigurationPath = @"Configurations\";

        /// <summary>
        /// The HelpPath Path.
        /// </summary>
        public const string HelpPath = @"Help\";

        /// <summary>
        /// File Extension for Skins.
        /// </summary>
        public const string XamlExtension = ".xaml";

        /// <summary>
        /// The XML File Filter.
        /// </summary>
        public const string XmlFileFilter = "VR Project files (*.tprj)|*.tprj";

        /// <summary>
        /// The XPS file filter
        /// </summary>
        public const string XpsFileFilter = "Xps files (*.xps)|*.xps";

        /// <summary>
        /// The Report form date displayed.
        /// </summary>
        public const string ReportDateFormat = @"dd/MM/yyyy hh:mm tt";

        /// <summary>
        /// Application Configurations Record
        /// </summary>
        public const string ApplicationConfigurations = @"ApplicationConfigurations\";

        /// <summary>
        /// VR file extension
        /// </summary>
        public const string ConfigurationExtension = ".tprj";

        /// <summary>
        /// CFG file extension
        /// </summary>
        public const string ConfigurationFileExtension = ".CFG";

        /// <summary>
        /// CFG file filter
        /// </summary>
        public const string ConfigurationFileFilter = "configuration  files (*.CFG)|*.CFG";

        /// <summary>
        /// current Device ID
        /// </summary>
        public  static int CurrentDeviceID = 1;

        /// <summary>
        /// specifies the application configuration path
        /// </summary>
        public static string ApplicationConfigurationPath = string.Empty;

        /// <summary>
        /// specifies the USB file save path
        /// </summary>
        public static string USBFileSavePath = string.Empty;

        /// <summary>
        /// default user times value
        /// </summary>
        public const string DefaultPresetAndUserTimes = "0";

        /// <summary>
        /// specifies the default prescaler value
        /// </summary>
        public const string DefaultPrescaler = "1";

        /// <summary>
        /// specifies the devie serial number
        /// </summary>
        public static string DeviceSerialNo = string.Empty;

        /// <summary>
        /// maximum length for current time unit
        /// </summary>
        public  const int CurrentTimeUnitMaxLength = 9;

        /// <summary>
        /// maximum length for preset
        /// </summary>
        public  const int PresetMaxLength = 8;

        /// <summary>
        /// maximum length for user time
        /// </summary>
        public  const int UserTimeMaxLength = 6;

        /// <summary>
        /// specifies the constant path
        /// </summary>
        public static string PathConstant = "T_";

        /// <summary>
        /// Specifies the decimalpoint
        /// </summary>
        public static int CurrentDecimalPoint = 1;

        /// <summary>
        /// specifies the current time unit
        /// </summary>
        public  static int CurrentTimeUnit = 1;

        /// <summary>
        /// time unit default value
        /// </summary>
        public  const int DefaultTimeUnit = 1;

        /// <summary>
        /// specifies the timeunit function code
        /// </summary>
        public const string TimeUnitFunctionCode = "F1";

        /// <summary>
        /// specifies the decimalpoint for  function code
        /// </summary>
        public const string DecimalPointFunctionCode = "F13";

        /// <summary>
        /// specifies the timer function decimal point
        /// </summary>
        public const string DecimalPointTimerFunctionCode = "F2";

        /// <summary>
        /// specifies the prescalar function code
        /// </summary>
        public const string PrescalerFunctioncode = "F20";

        /// <summary>
        /// specifies the hi-index for time unit".
        /// </summary>
        public static int TimeUnitHIndex = 4;

        /// <summary>
        /// specifies the default decimal position for prescaler
        /// </summary>
        public const int DefaultPrescalerDecimalPosition = 4;

        /// <summary>
        /// specifies the default decimal position for user  times
        /// </summary>
        public const int DefaultUserTimesDecimalPosition = 2;

        /// <summary>
        /// used to show message box
        /// </summary>
        public static bool IsShowMessageValidation = true;

        /// <summary>
        /// indicats is programming 
        /// </summary>
        public static bool IsProgramming;

        /// <summary>
        /// specifies the default comport
        /// </summary>
        public static string DefaultComport =string.Empty;

        /// <summary>
        /// specifies the default baudrate
        /// </summary>
        public static string DefaultBaudRate = string.Empty;

        /// <summary>
        /// indicats file open status
        /// </summary>
        public static bool IsFileOpened;

        /// <summary>
        /// specifies to configure or read user times
        /// </summary>
        public static bool ConfigureUserTimes = true;

        /// <summary>
        /// specifies to read or configure prescaler
        /// </summary>
        public static bool configurePrescaler = true;

        /// <summary>
        /// specifies the current configuration path
        /// </summary>
        public static string CurrentConfigurationPath;

        /// <summary>
        /// "global data set number".
        /// </summary>
        public const string GlobalDSN = "000000";

        /// <summary>
        /// ReadMode
        /// </summary>
        public static bool IsReadMode = false;

        /// <summary>
        /// specifies the current coutner
        /// </summary>
        public static int CurrentCounter;

        /// <summary>
        /// specifies the user manual path
        /// </summary>
        public const string UsermanualPath = @"Usermanual\";

        /// <summary>
        /// specifies the Base view is loaded or not"
        /// </summary>
        public static bool IsBaseViewLoaded;

        /// <summary>
        /// specifies the configuration modified
        /// </summary>
        public static bool IsConfigurationModified;

        /// <summary>
        /// xml element variable to hold transfer log
        /// </summary>
        public static System.Xml.Linq.XElement TransferLog;

        /// <summary>
        /// Flag indicating to save Global DSN in Transfer log xml or
        /// individual serial number.
        /// </summary>
        public static bool Individual;

        /// <summary>
        /// The Transfer read log.
        /// </summary>
        public static System.Xml.Linq.XElement TransferReadLog;

        /// <summary>
        /// indicates preset and prescaler values has updated.
        /// </summary>
        public static bool IsUpdatedPresetPrescalerValues;

        /// <summary>
        /// Specifies the preset value length
        /// </summary>
        public const int PresetvalueLength = 6;

        /// <summary>
        /// specifies the current read log file
        /// </summary>
        public static System.Xml.Linq.XElement ReadLog;

        /// <summary>
        /// the devices connected to system
        /// </summary>
        public static int TotalDevicesConnectedToSystem;

        /// <summary>
        /// indicats the read device sr no status
        /// </summary>
        public static bool IsReadDeviceSerialNumber;

        /// <summary>
        /// freetxt field
        /// </summary>
        public static string Freetextfield = string.Empty;

    }
}

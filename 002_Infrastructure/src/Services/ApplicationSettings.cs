using System;
using System.Linq;
using System.Xml.Linq;
using System.IO.Compression;
using System.Globalization;
namespace Infrastructure.Services
{
    /// <summary>
    /// The class ApplicationSettings provides methods to save and retrive the application settings.
    /// </summary>
    public static class ApplicationSettings
    {
        /// <summary>
        /// Handling the Get and Set Property for Skin.
        /// It reads the xml which contains the settings for the application
        /// </summary>
        public static string Skin
        {
            // Every get and set reloads Settings.xml, so a value written through one setter is
            // seen by the next getter without any cache to refresh.
            get
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                // A missing DefaultSkin or Name element makes Element return null and this line
                // throw NullReferenceException.
                XElement xe = element.Element("DefaultSkin").Element("Name");
                return xe.Value;
            }

            // The setter reloads the whole file and saves it back, so two setters in a row each
            // write the full document.
            set
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                XElement xe = element.Element("DefaultSkin");
                // SetElementValue creates Name if it is absent, and removes it if value is null.
                xe.SetElementValue("Name", value);
                // The save path is built from BaseDirectory, so the file is always written next to
                // the executable, whatever the current directory is.
                element.Save(AppDomain.CurrentDomain.BaseDirectory + @"Settings.xml");
            }
        }

        /// <summary>
        /// Handling the Get and Set Property for Language.
        /// It reads the xml which contains the settings for the application.
        /// </summary>
        public static string Language
        {
            get
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                XElement xe = element.Element("DefaultLanguage").Element("Name");
                return xe.Value;
            }

            set
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                XElement xe = element.Element("DefaultLanguage");
                xe.SetElementValue("Name", value);
                element.Save(AppDomain.CurrentDomain.BaseDirectory + @"Settings.xml");
            }
        }

        /// <summary>
        /// Handling the Get and Set Property for the Logging Level.
        /// It reads the logging level from the xml which contains the settings for the application
        /// </summary>
        public static string LoggingLevel
        {
            get
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                XElement xe = element.Element("Logging").Element("LoggingLevel");
                return xe.Value;
            }
            set
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                XElement xe = element.Element("Logging").Element("LoggingLevel");                
                // SetValue throws ArgumentNullException on null, unlike SetElementValue used for
                // Skin and Language.
                xe.SetValue(value);
                element.Save(AppDomain.CurrentDomain.BaseDirectory + @"Settings.xml");
            }
        }

        /// <summary>
        /// Handling the Get Property for the LogFileName.
        /// It reads the log file name from the xml which contains the settings for the application
        /// </summary>
        public static string LogFileName
        {
            get
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                XElement xe = element.Element("Logging").Element("LogFileName");
                return xe.Value;
            }
        }

        /// <summary>
        /// Handling the Get Property for the LogFileSize.
        /// It reads the log file size from the xml which contains the settings for the application
        /// </summary>
        public static string LogFileSize
        {
            get
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                XElement xe = element.Element("Logging").Element("LogFileSize");
                return xe.Value;
            }
        }

        /// <summary>
        /// Handling the Get and Set Property for the DefaultCommunicationMode.
        /// </summary>
        public static int DefaultCommunicationMode
        {
            get
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                XElement xe = element.Element("DefaultCommunicationMode");
                // The value is parsed with the invariant culture, so it must be plain digits; a
                // missing element throws here and text that is not a number throws
                // FormatException.
                return Convert.ToInt32(xe.Value, CultureInfo.InvariantCulture);
            }

            set
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                XElement xe = element.Element("DefaultCommunicationMode");
                // SetValue writes the int through XML formatting, which the invariant parse in the
                // getter reads back.
                xe.SetValue(value);
                element.Save(AppDomain.CurrentDomain.BaseDirectory + @"Settings.xml");
            }
        }

        /// <summary>
        /// Handling the Get and Set Property for DefaultComPort.
        /// </summary>
        public static string DefaultComPort
        {
            get
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                XElement xe = element.Element("DefaultComPort");
                return xe.Value;
            }

            set
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                XElement xe = element.Element("DefaultComPort");
                xe.SetValue(value);
                element.Save(AppDomain.CurrentDomain.BaseDirectory + @"Settings.xml");
            }

        }

        /// <summary>
        /// Handling the Get and Set Property for DefaultBaudRate.
        /// </summary>
        public static string DefaultBaudRate
        {
            get
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                XElement xe = element.Element("DefaultBaudRate");
                return xe.Value;
            }

            set
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                XElement xe = element.Element("DefaultBaudRate");
                xe.SetValue(value);
                element.Save(AppDomain.CurrentDomain.BaseDirectory + @"Settings.xml");
            }

        }

        /// <summary>
        /// Handling the Get and Set Property for DefaultConfigurationPath
        /// </summary>
        public static string DefaultConfigurationPath
        {
            get
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                XElement xe = element.Element("DefaultConfigurationPath");
                return xe.Value;
               
            }

            set
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                XElement xe = element.Element("DefaultConfigurationPath");
                xe.SetValue(value);
                element.Save(AppDomain.CurrentDomain.BaseDirectory + @"Settings.xml");
            }
        }

        /// <summary>
        /// Handling the Get and Set Property for Quick Start flag.
        /// It reads the Quick Start flag from the xml which contains the settings for the application
        /// </summary>
        public static string ShowQuickStart
        {
            get
            {
                // This path has no verbatim prefix; with no backslash in it, it is the same file
                // as the other properties use.
                XElement element = XmlHandler.LoadXmlData("Settings.xml");
                XElement xe = element.Element("ShowQuickStart");
                return xe.Value;
            }
            set
            {
                XElement element = XmlHandler.LoadXmlData("Settings.xml");
                XElement xe = element.Element("ShowQuickStart");
                xe.SetValue(value);
                element.Save(AppDomain.CurrentDomain.BaseDirectory + @"Settings.xml");
            }
        }

        /// <summary>
        /// Handling the Get and Set Property for Show Validation Message flag.
        /// It reads the Show Validation Message from the xml which contains the settings for the application
        /// </summary>
        public static string ShowValidationMessage
        {
            get
            {
                XElement element = XmlHandler.LoadXmlData("Settings.xml");
                XElement xe = element.Element("ShowValidationMessage");
                return xe.Value;
            }
            set
            {
                XElement element = XmlHandler.LoadXmlData("Settings.xml");
                XElement xe = element.Element("ShowValidationMessage");
                xe.SetValue(value);
                element.Save(AppDomain.CurrentDomain.BaseDirectory + @"Settings.xml");
            }
        }

        /// <summary>
        /// Handling the Get Property for Company Name.
        /// It reads the Company name from the xml which contains the settings for the application
        /// </summary>
        public static string CompanyName
        {
            get
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                XElement xe = element.Element("ApplicationDetails").Element("CompanyName");
                return xe.Value;
            }
        }

        /// <summary>
        /// Handling the Get Property for Version.
        /// It reads the application version from the xml which contains the settings for the application
        /// </summary>
        public static string Version
        {
            get
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                XElement xe = element.Element("ApplicationDetails").Element("Version");
                return xe.Value;
            }
        }

        /// <summary>
        /// Handling the Get Property for Year.
        /// It reads the year from the xml which contains the settings for the application
        /// </summary>
        public static string Year
        {
            get
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                XElement xe = element.Element("ApplicationDetails").Element("Year");
                return xe.Value;
            }
        }

        /// <summary>
        /// Handling the Get and Set Property for GlobalFileName.
        /// It reads the global file name from the xml which contains the settings for the application
        /// </summary>
        public static string GlobalFileName
        {
            get
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                // The element name is lower-case "Globalfilename"; XML names are case-sensitive,
                // so it must match the file exactly.
                XElement xe = element.Element("Globalfilename");
                return xe.Value;
            }

            set
            {
                XElement element = XmlHandler.LoadXmlData(@"Settings.xml");
                XElement xe = element.Element("Globalfilename");
                xe.SetValue(value);
                element.Save(AppDomain.CurrentDomain.BaseDirectory + @"Settings.xml");
            }
        }

    }
}

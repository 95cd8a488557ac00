/*
 * Reads lists and document entries from Data\MasterData.xml, which each method loads again through
 * XmlHandler.LoadXmlData, and either returns them for selection lists or opens a per-language
 * document with the shell. The queries gather matching elements under every Devices/Device node,
 * so entries from several Device elements are concatenated in document order. The list loaders log
 * any failure and return whatever was collected before it. The Show methods rethrow
 * MelvadexException, turn native error code 1155 from Process.Start into a message key, and log
 * and drop any other exception. The port list comes from SerialPort.GetPortNames rather than from
 * the XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Infrastructure.Services;

namespace CybeLio.Services
{
    /// <summary>
    /// This class provides common operations which would be used across different modules.
    /// </summary>
    public class CommonService : ICommonService
    {
        #region General Information
        /// <summary>
        /// This method opens the general information help file for the current language in the default viewer on Windows.
        /// </summary>
        public void ShowGeneralInformation()
        {
            // Logging.EndMethod is reached only on the success path; on failure the catch blocks
            // log the error instead, so a start entry without an end entry marks a failed call.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                XElement xContent = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                // Only Document elements whose Language attribute equals
                // ApplicationSettings.Language exactly pass the filter; a Document without that
                // attribute makes .Value throw NullReferenceException, which the general catch
                // logs and drops.
                IEnumerable<XElement> languageContents = xContent.Elements("Devices").Elements("Device").Elements("GeneralHelp").Elements("Document")
                                                           .Where(helpdocument => helpdocument.Attribute("Language").Value == ApplicationSettings.Language);

                // A language with no document gives the same message key as a missing file.
                if (languageContents.Count() == 0 || !File.Exists(AppDomain.CurrentDomain.BaseDirectory + "Help\\" + languageContents.ElementAt(0).Attribute("FileName").Value))
                    throw new MelvadexException("IDS_Melvadex_MSG21");

                // When several documents share the language, the first one wins. Process.Start
                // hands the path to the shell, which opens it with the viewer associated with its
                // extension; with FileName "x.pdf" the path is BaseDirectory followed by
                // Help\x.pdf.
                System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory + "Help\\" + languageContents.ElementAt(0).Attribute("FileName").Value);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tcex)
            {
                Logging.LogMessages(this, tcex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                // MelvadexException is rethrown so the caller can show its message key.
                throw;
            }
            catch (Exception ex)
            {
                // Exceptions other than MelvadexException are logged here and, unless they pass
                // the check below, swallowed, so the method returns normally to the caller.
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);

                Win32Exception win32Exception = ex as Win32Exception;
                // Only a Win32Exception carrying native code 1155 becomes a MelvadexException; it
                // is thrown from inside this catch, so the sibling catch above does not log it a
                // second time.
                if (win32Exception != null && win32Exception.NativeErrorCode == 1155)
                {
                    throw new MelvadexException("IDS_Melvadex_MSG34");
                }
            }
        }
        #endregion

        #region Communication Mode
        /// <summary>
        /// Loads the communication mode.
        /// </summary>
        /// <returns></returns>
        public string[] LoadCommunicationMode()
        {
            List<string> communicationModeContents = new List<string>();

            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                XElement xContent = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                // Collects CommunicationMode elements from every Device in document order;
                // duplicates are kept.
                var communicationModes = (from communicationMode in xContent.Elements("Devices").Elements("Device").Elements("CommunicationModes").Elements("CommunicationMode")
                                          select communicationMode);

                communicationModeContents = new List<string>();

                foreach (XElement communicationMode in communicationModes)
                {
                    // Names are upper-cased with the invariant culture, so "usb" becomes "USB"
                    // whatever the current culture is; an element without a Name attribute throws,
                    // and the array returned holds only the entries added before it.
                    communicationModeContents.Add(communicationMode.Attribute("Name").Value.ToUpper(CultureInfo.InvariantCulture));
                }
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }

            // If loading the XML fails, this returns an empty array, not null.
            return communicationModeContents.ToArray();
        }
        #endregion

        #region Baudrate
        /// <summary>
        /// This method loads baudrate values.
        /// </summary>
        /// <returns></returns>
        public string[] LoadBaudRates()
        {
            List<string> baudrates = new List<string>();

            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                XElement xContent = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                var baudrateContents = (from baudrate in xContent.Elements("Devices").Elements("Device").Elements("BaudRates").Elements("BaudRate")
                                        select baudrate);

                baudrates = new List<string>();
                foreach (XElement baudrate in baudrateContents)
                {
                    // Values are returned as the raw attribute strings, unparsed and in document
                    // order; a missing Value attribute ends the loop, and the partial list is
                    // returned.
                    baudrates.Add(baudrate.Attribute("Value").Value);
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }

            return baudrates.ToArray();
        }
        #endregion

        #region Comport
        /// <summary>
        /// Loads the comports.
        /// </summary>
        /// <returns></returns>
        public string[] LoadComports()
        {
            string[] ports = null;

            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                // Port names are read from the operating system at call time, so a later call
                // reflects ports added or removed since.
                ports = SerialPort.GetPortNames();

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }

            // Unlike the XML loaders, this returns null rather than an empty array when
            // GetPortNames throws, so callers must check for null.
            return ports;
        }
        #endregion 

        #region Usermanual
        /// <summary>
        /// This method opens the user manual file for the current language in the default viewer on Windows.
        /// </summary>
        public void ShowUserManual()
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                XElement xContent = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                IEnumerable<XElement> languageContents = xContent.Elements("Devices").Elements("Device").Elements("Usermanual").Elements("Document")
                                                           .Where(helpdocument => helpdocument.Attribute("Language").Value == ApplicationSettings.Language);

                // Same lookup as ShowGeneralInformation but in the Usermanual folder; a language
                // with no document gives the same message key as a missing file.
                if (languageContents.Count() == 0 || !File.Exists(AppDomain.CurrentDomain.BaseDirectory + "Usermanual\\" + languageContents.ElementAt(0).Attribute("FileName").Value))
                    throw new MelvadexException("IDS_Melvadex_MSG63");

                // The path is BaseDirectory followed by Usermanual\ and the FileName of the first
                // matching document.
                System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory + "Usermanual\\" + languageContents.ElementAt(0).Attribute("FileName").Value);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);

            }
            catch (MelvadexException tcex)
            {
                Logging.LogMessages(this, tcex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                // As in ShowGeneralInformation, the MelvadexException is rethrown so the caller
                // can show its message key.
                throw;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);

                Win32Exception win32Exception = ex as Win32Exception;
                // Code 1155 here maps to MSG64, not the MSG34 used for the Help documents.
                if (win32Exception != null && win32Exception.NativeErrorCode == 1155)
                {
                    throw new MelvadexException("IDS_Melvadex_MSG64");
                }
            }
        }
        #endregion

        #region Supplementary Usermanual
        /// <summary>
        /// This method opens the supplementary user manual file for the current language in the default viewer on Windows.
        /// </summary>
        public void ShowSupplementaryUserManual()
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                XElement xContent = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                // Reads SupplementaryUsermanual documents but resolves the file in the same
                // Usermanual folder and reports the same keys, MSG63 and MSG64, as ShowUserManual,
                // so the key alone does not tell which manual failed.
                IEnumerable<XElement> languageContents = xContent.Elements("Devices").Elements("Device").Elements("SupplementaryUsermanual").Elements("Document")
                                                           .Where(helpdocument => helpdocument.Attribute("Language").Value == ApplicationSettings.Language);

                if (languageContents.Count() == 0 || !File.Exists(AppDomain.CurrentDomain.BaseDirectory + "Usermanual\\" + languageContents.ElementAt(0).Attribute("FileName").Value))
                    throw new MelvadexException("IDS_Melvadex_MSG63");

                System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory + "Usermanual\\" + languageContents.ElementAt(0).Attribute("FileName").Value);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tcex)
            {
                Logging.LogMessages(this, tcex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);

                Win32Exception win32Exception = ex as Win32Exception;
                if (win32Exception != null && win32Exception.NativeErrorCode == 1155)
                {
                    throw new MelvadexException("IDS_Melvadex_MSG64");
                }
            }
        }
        #endregion

        #region General Application
        /// <summary>
        /// This method opens the help file of a general application for the current language in the default viewer on Windows.
        /// </summary>
        /// <param name="applicationId">The application id.</param>
        public void ShowGeneralApplicationInformation(int applicationId)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                XElement xContent = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                // Id is compared as text against the invariant-culture string of applicationId, so
                // 7 matches Id="7" but not Id="07".
                IEnumerable<XElement> getfileInfo = xContent.Elements("Devices").Elements("Device").Elements("GeneralApplications").Elements("GeneralApplication")
                .Where(application => application.Attribute("Id").Value == applicationId.ToString(System.Globalization.CultureInfo.InvariantCulture));

                // No application with that Id gives the same key, MSG21, as a missing file.
                if (getfileInfo.Count() == 0)
                {
                    throw new MelvadexException("IDS_Melvadex_MSG21");
                }

                // Documents are taken from every matching application, and each one whose language
                // matches is checked and opened in turn. If none matches the language, nothing
                // opens and no error is raised.
                foreach (XElement applicationInfo in getfileInfo.Elements("Document"))
                {
                    if (applicationInfo.Attribute("Language").Value == ApplicationSettings.Language)
                    {
                        // A missing file stops the loop here, after any earlier matching documents
                        // have already been opened.
                        if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + "Help\\" + applicationInfo.Attribute("FileName").Value))
                            throw new MelvadexException("IDS_Melvadex_MSG21");

                        System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory + "Help\\" + applicationInfo.Attribute("FileName").Value);
                    }
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException tcex)
            {
                Logging.LogMessages(this, tcex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                throw;
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);

                Win32Exception win32Exception = ex as Win32Exception;
                // As in ShowGeneralInformation, error 1155 from Process.Start maps to MSG34.
                if (win32Exception != null && win32Exception.NativeErrorCode == 1155)
                {
                    throw new MelvadexException("IDS_Melvadex_MSG34");
                }
            }
        }
        #endregion

        #region Load Languages
        /// <summary>
        /// Loads the languages.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> LoadLanguages()
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            Dictionary<string, string> languages = new Dictionary<string, string>();

            try
            {
                XElement xContent = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                var languageContents = (from language in xContent.Elements("Devices").Elements("Device").Elements("Languages").Elements("Language")
                                        select language);

                foreach (XElement language in languageContents)
                    languages.Add(language.Attribute("Culture").Value, language.Attribute("CultureName").Value);

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }

            return languages;
        }
        #endregion

        #region Load Skins
        /// <summary>
        /// Loads the skins.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> LoadSkins()
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            Dictionary<string, string> skins = new Dictionary<string, string>();

            try
            {
                XElement xContent = XmlHandler.LoadXmlData("Data\\MasterData.xml");
                var skinContents = (from language in xContent.Elements("Devices").Elements("Device").Elements("Skins").Elements("Skin")
                                    select language);

                foreach (XElement skin in skinContents)
                    skins.Add(skin.Attribute("Name").Value, skin.Attribute("Name").Value);

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }

            return skins;
        }
        #endregion

        #region General Application
        /// <summary>
        /// Loads the general applications.
        /// </summary>
        /// <returns></returns>
        public XElement LoadGeneralApplications()
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            XElement generalApplication = null;

            try
            {
                XElement xContent = XmlHandler.LoadXmlData("Data\\MasterData.xml");

                // Takes the first GeneralApplications element across all Device nodes and returns
                // the element itself rather than a list. If there is none, ElementAt throws
                // ArgumentOutOfRangeException, which is logged, and the method returns null.
                generalApplication = xContent.Elements("Devices").Elements("Device").Elements("GeneralApplications").ElementAt(0);

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }

            return generalApplication;
        }

        #endregion
    }
}

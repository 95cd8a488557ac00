/*
 * Loads the application's XML data from its base folder, creating missing files from copies
 * embedded in the assembly and checking existing ones against embedded schemas. LoadXmlData
 * handles three fixed names; LoadXmlConfiguration handles configuration files by path. A seeded
 * copy is written to disk and returned without schema validation, so a later call on the same file
 * takes the validation path. Schema problems reach InvalidXmlHandler, which logs and throws
 * MelvadexException. On failure LoadXmlData shows a message and ends the process, while
 * LoadXmlConfiguration throws MelvadexException to its caller.
 */
namespace Infrastructure.Services
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Schema;

    public class XmlHandler
    {
        /// <summary>
        /// Method is used to load Master configuration file.
        /// MasterData.xml defines overall values for channel configuration.
        /// </summary>
        /// <param name="xmlType">Type of xml.</param>
        public static XElement LoadXmlData(string xmlType)
        {
            XElement xmlTree = null;
            Stream stream = null;
            string embeddedXml = null;
            string embeddedXsd = null;
            try
            {
                // Any other name leaves both resource names null; GetManifestResourceStream then
                // throws ArgumentNullException, which ends the process through the general catch.
                if (xmlType == "Settings.xml")
                {
                    embeddedXml = "Infrastructure.Resources.Settings.Settings.xml";
                    embeddedXsd = "Infrastructure.Resources.Settings.Settings.xsd";
                }
                else if (xmlType == "Data\\MasterData.xml")
                {
                    embeddedXml = "Infrastructure.Resources.MasterXml.MasterData.xml";
                    embeddedXsd = "Infrastructure.Resources.MasterXml.MasterData.xsd";
                }
                else if (xmlType == "Data\\FunctionCodes.xml")
                {
                    embeddedXml = "Infrastructure.Resources.MasterXml.FunctionCodes.xml";
                    embeddedXsd = "Infrastructure.Resources.MasterXml.FunctionCodes.xsd";
                }

                // Load the XML if file is not present in the physical path.
                if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + xmlType))
                {
                    // The Data folder is created whenever a file is missing, even for
                    // Settings.xml, which is read from the base folder itself.
                    if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "Data\\"))
                    {
                        Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "Data\\");
                    }

                    stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(embeddedXml);
                    xmlTree = XElement.Load(XmlReader.Create(stream));
                    // Saving the embedded copy means the next load finds the file and validates it
                    // instead.
                    xmlTree.Save(AppDomain.CurrentDomain.BaseDirectory + xmlType);
                    return xmlTree;
                }
                else // if xml file is present in the physical path, compare with equivalent XSD.
                {
                    stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(embeddedXsd);
                    XmlSchema schema = XmlSchema.Read(stream, new ValidationEventHandler(InvalidXmlHandler));
                    var xmlDocument = new XmlDocument();
                    // With no resolver, loading fetches no external DTDs or entities referenced by
                    // the file.
                    xmlDocument.XmlResolver = null;
                    xmlDocument.Schemas.Add(schema);
                    xmlDocument.Load(AppDomain.CurrentDomain.BaseDirectory + xmlType);
                    // The handler throws on the first reported problem, so Validate stops there
                    // and the MelvadexException catch below takes over.
                    xmlDocument.Validate(new ValidationEventHandler(InvalidXmlHandler));

                    xmlTree = XElement.Load(AppDomain.CurrentDomain.BaseDirectory + xmlType);
                }
            }
            catch (MelvadexException ex)
            {
                MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG27"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.LogMessages("XmlHandler", ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ErrorType);
                // The process ends here with exit code 0, so callers never receive a failed load.
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                var xmlException = ex as XmlException;
                MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG27"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
                // SourceUri is added only for an XmlException, such as a malformed file; other
                // exceptions log just their message.
                Logging.LogMessages("XmlHandler", (xmlException != null ? xmlException.SourceUri : string.Empty) + " : " + ex.Message, Logging.MelvadexMessageType.ErrorType);
                Environment.Exit(0);
            }
            finally
            {
                // Runs on every exit path, including the early return after seeding.
                if (stream != null)
                {
                    stream.Dispose();
                }
            }

            return xmlTree;
        }

        /// <summary>
        /// Load the Configuration file.
        /// </summary>
        public static XElement LoadXmlConfiguration(string filePath)
        {
            XElement xmlTree = null;
            Stream stream = null;
            string embeddedXml = null;
            string embeddedXsd = null;
            try
            {
                // Seeding applies only to missing files inside the ApplicationConfigurations
                // folder, matched case-sensitively on the path; a missing file elsewhere fails in
                // Load below and becomes MelvadexException.
                if (filePath.Contains(AppDomain.CurrentDomain.BaseDirectory + "Data\\ApplicationConfigurations\\") && !File.Exists(filePath))
                {

                    if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "Data\\ApplicationConfigurations\\"))
                    {
                        Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "Data\\ApplicationConfigurations\\");
                    }

                    // Text after the last backslash selects the embedded copy: a path ending in
                    // \A.xml loads resource
                    // "Infrastructure.Resources.MasterXml.ApplicationConfigurations.A.xml". A name
                    // with no such resource makes XmlReader.Create throw, which the catch turns
                    // into MelvadexException.
                    var filename = filePath.Substring(filePath.LastIndexOf("\\", StringComparison.OrdinalIgnoreCase) + 1);
                    embeddedXml = "Infrastructure.Resources.MasterXml.ApplicationConfigurations." + filename;
                    stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(embeddedXml);
                    xmlTree = XElement.Load(XmlReader.Create(stream));
                    xmlTree.Save(filePath);
                    return xmlTree;
                }

                // Every configuration file, whatever its name, is checked against the one
                // Configuration.xsd schema.
                embeddedXsd = "Infrastructure.Resources.MasterXml.Configuration.xsd";
                stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(embeddedXsd);
                XmlSchema schema = XmlSchema.Read(stream, new ValidationEventHandler(InvalidXmlHandler));
                var xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.Schemas.Add(schema);
                xmlDocument.Load(filePath);
                xmlDocument.Validate(new ValidationEventHandler(InvalidXmlHandler));
                xmlTree = XElement.Load(filePath);
                return xmlTree;
            }
            catch
            {
                throw new MelvadexException("IDS_Melvadex_MSG5");
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }

        /// <summary>
        /// Raise exception if XML doesn't match with its equivalent XSD.
        /// </summary>
        private static void InvalidXmlHandler(object sender, ValidationEventArgs e)
        {
            // Called for schema reading and document validation alike; it throws whatever the
            // event's severity, so a warning also aborts the load.
            Logging.LogMessages("XmlHandler", e.Exception.SourceUri + " : " + e.Message, Logging.MelvadexMessageType.ErrorType);
            throw new MelvadexException("IDS_Melvadex_MSG5");
        }
    }
}

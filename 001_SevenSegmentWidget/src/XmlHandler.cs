/*
 * Loads the seven-segment character set as an XElement. On the first run, when no CharacterSet.xml
 * exists in the application base directory, it reads the embedded copy, writes it there and
 * returns it without validation. On later runs it validates the file on disk against the embedded
 * schema. Any schema or validation event sets the shared static Error, which makes the method
 * return null.
 */
using System;
using System.Xml.Linq;
using System.Xml;
using System.IO;

namespace SevenSegmentWidget
{
    public class XmlHandler
    {
        /// <summary>
        /// Function to load default xml into memory for reference.
        /// </summary>
        /// <returns>Object containing XML data for default character set.</returns>
        public static XElement LoadCharacterXmlData()
        {
            XElement characterSet=null;
            Stream stream=null;
            System.Xml.Schema.XmlSchema xmlSchema=null;
            string defaultCharacterSetXml = "CharacterSet.xml";
            string defaultXmlPath = @"_7SegmentWidget.Resources.CharacterSet.xml";
            string defaultXsdPath = @"_7SegmentWidget.Resources.CharacterSet.xsd";

            // The file on disk is the editable copy, and its absence is taken to mean a first run.
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + defaultCharacterSetXml))
            {
                using (stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(defaultXmlPath))
                using (XmlReader reader = XmlReader.Create(stream))
                {
                    characterSet = XElement.Load(reader);
                }
                // After this save, later loads take the validating path below.
                characterSet.Save(AppDomain.CurrentDomain.BaseDirectory + defaultCharacterSetXml);
                return characterSet;
            }

            using (stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(defaultXsdPath))
            {
                xmlSchema = System.Xml.Schema.XmlSchema.Read(stream, InvalidXmlHandler);
            }

            XmlDocument characterSetDocument = new XmlDocument();
            // With no resolver, loading does not fetch external resources referenced by the
            // document.
            characterSetDocument.XmlResolver = null;
            characterSetDocument.Schemas.Add(xmlSchema);
            characterSetDocument.Load(AppDomain.CurrentDomain.BaseDirectory + defaultCharacterSetXml);
            characterSetDocument.Validate(InvalidXmlHandler);

            if (!string.IsNullOrEmpty(Error))
            {
                // Error is static and shared, so it is reset here so that the next call starts
                // clean.
                Error = string.Empty;
                return null;
            }

            characterSet = XElement.Load(AppDomain.CurrentDomain.BaseDirectory + defaultCharacterSetXml);
            return characterSet;
        }

        private static void InvalidXmlHandler(object sender, System.Xml.Schema.ValidationEventArgs e)
        {
            // Only records the failure; validation keeps going and the caller checks Error
            // afterwards.
            Error = "Invalid File Format";
        }

        public static string Error = string.Empty;
    }
}

/*
 * Checks the data embedded in the Infrastructure and seven-segment assemblies. Each shipped XML
 * file is validated against its embedded schema, and every schema or validation event becomes an
 * exception. Each general application's configuration is checked against the function code master,
 * and the value ids are checked to be list positions. The character set loader is run with no
 * local copy and then with an invalid one. Load and Validate fail with the resource name when a
 * stream is missing.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Xunit;

namespace VersaCountXP.Tests
{
    /// <summary>
    /// The shipped data against its schemas, as XmlHandler checks a file on disk: any validation
    /// event, a warning too, makes the program exit.
    /// </summary>
    public class DataTests
    {
        /// <summary>
        /// LocalizedStrings serves only to reach the Infrastructure assembly through typeof.
        /// </summary>
        private static readonly Assembly Infrastructure = typeof(Infrastructure.Services.LocalizedStrings).Assembly;
        /// <summary>
        /// Manifest resource names are the default namespace plus the folder path joined by dots,
        /// so this prefix plus a file name addresses a file under Resources/MasterXml.
        /// </summary>
        private const string MasterXml = "Infrastructure.Resources.MasterXml.";

        /// <summary>
        /// GetManifestResourceStream gives null for an unknown name, so the assert reports that
        /// name instead of letting a null reference fail later.
        /// </summary>
        private static XDocument Load(Assembly assembly, string name)
        {
            using (Stream stream = assembly.GetManifestResourceStream(name))
            {
                Assert.True(stream != null, name + " is not embedded");
                return XDocument.Load(stream);
            }
        }

        /// <summary>
        /// Reads the schema, then validates a fresh XmlDocument copy of the document. With no
        /// resolver, nothing outside the document and schema is fetched.
        /// </summary>
        private static void Validate(XDocument document, Assembly assembly, string schemaName)
        {
            XmlSchema schema;
            using (Stream stream = assembly.GetManifestResourceStream(schemaName))
            {
                Assert.True(stream != null, schemaName + " is not embedded");
                // Any error or warning raised while the schema itself is read is rethrown at once.
                schema = XmlSchema.Read(stream, (sender, e) => throw e.Exception);
            }
            var xmlDocument = new XmlDocument { XmlResolver = null };
            xmlDocument.Schemas.Add(schema);
            // Serialising to text and reloading gives XmlDocument its own tree to validate against
            // the added schema.
            xmlDocument.LoadXml(document.ToString());
            // The severity is put into the message, so a failing run shows whether a warning or an
            // error stopped it.
            xmlDocument.Validate((sender, e) => throw new XmlSchemaValidationException(e.Severity + ": " + e.Message));
        }

        /// <summary>
        /// Each name is used twice, with .xml for the data and .xsd for its schema, so every listed
        /// file must ship with a schema of the same name.
        /// </summary>
        [Theory]
        [InlineData("Infrastructure.Resources.Settings.Settings")]
        [InlineData(MasterXml + "MasterData")]
        [InlineData(MasterXml + "FunctionCodes")]
        public void ShippedDataFileMatchesItsSchema(string name)
        {
            Validate(Load(Infrastructure, name + ".xml"), Infrastructure, name + ".xsd");
        }

        [Fact]
        public void EachGeneralApplicationShipsAValidConfiguration()
        {
            var applications = Load(Infrastructure, MasterXml + "MasterData.xml").Descendants("GeneralApplication").ToList();
            // Requiring at least two applications stops an empty master file from passing through
            // an empty loop.
            Assert.True(applications.Count >= 2);
            XDocument functionCodes = Load(Infrastructure, MasterXml + "FunctionCodes.xml");
            foreach (XElement application in applications)
            {
                // FileName already includes the extension and is appended to the
                // ApplicationConfigurations resource folder.
                XDocument configuration = Load(Infrastructure, MasterXml + "ApplicationConfigurations." + application.Attribute("FileName").Value);
                Validate(configuration, Infrastructure, MasterXml + "Configuration.xsd");
                // Every function of its counter is set, to a value the counter has.
                string counter = configuration.Root.Element("CounterMode").Attribute("ID").Value;
                // A saved configuration spells the attribute ID while FunctionCodes spells it Id.
                // Single fails if no counter mode, or more than one, has the counter's id.
                var master = functionCodes.Descendants("CounterMode").Single(mode => mode.Attribute("Id").Value == counter).Descendants("Function").ToList();
                var saved = configuration.Descendants("Function").ToList();
                // Assert.Equal compares the sequences in order, so the saved codes must follow the
                // master's order, not just form the same set.
                Assert.Equal(master.Select(f => f.Attribute("Code").Value), saved.Select(f => f.Attribute("Code").Value));
                foreach (XElement function in saved)
                {
                    // The highest value id of that function in the master is the upper bound. For
                    // example, a function with values 0, 1 and 2 allows a saved Value from 0 to 2.
                    int maxId = master.Single(f => f.Attribute("Code").Value == function.Attribute("Code").Value).Element("Values").Elements("Value").Max(v => (int)v.Attribute("Id"));
                    Assert.InRange((int)function.Attribute("Value"), 0, maxId);
                }
            }
        }

        [Fact]
        public void FunctionValueIdsAreTheirListPositions()
        {
            XDocument functionCodes = Load(Infrastructure, MasterXml + "FunctionCodes.xml");
            // The counter modes must be exactly 0 to 4 in document order.
            Assert.Equal(new[] { "0", "1", "2", "3", "4" }, functionCodes.Descendants("CounterMode").Select(mode => mode.Attribute("Id").Value));
            foreach (XElement values in functionCodes.Descendants("Values"))
            {
                var ids = values.Elements("Value").Select(v => (int)v.Attribute("Id"));
                // Range(0, n) is the only sequence accepted, so a gap, a duplicate or a shifted
                // start fails. For example, ids 0 and 2 on two values give 0, 2 against 0, 1.
                Assert.Equal(Enumerable.Range(0, values.Elements("Value").Count()), ids);
            }
        }

        /// <summary>
        /// Removes any local CharacterSet.xml so that the loader falls back to the embedded copy.
        /// Then it reads the local copy that load wrote, and finally breaks that copy and expects
        /// null.
        /// </summary>
        [Fact]
        public void CharacterSetIsReadFromTheEmbeddedCopyAndRejectedWhenInvalid()
        {
            string local = AppDomain.CurrentDomain.BaseDirectory + "CharacterSet.xml";
            // File.Delete does nothing when the file is absent, so the test starts the same way on
            // a clean folder.
            File.Delete(local);
            try
            {
                XElement characterSet = SevenSegmentWidget.XmlHandler.LoadCharacterXmlData();
                // A spot check of one known entry shows the embedded set was the one read.
                Assert.Equal("11111110", characterSet.Elements("Character").Single(c => c.Attribute("Name").Value == "8").Attribute("Value").Value);
                // The schema resource prefix is _7SegmentWidget, which differs from the
                // SevenSegmentWidget namespace.
                Validate(new XDocument(characterSet), typeof(SevenSegmentWidget.XmlHandler).Assembly, "_7SegmentWidget.Resources.CharacterSet.xsd");
                // The first call wrote the local copy, which is now read and validated.
                Assert.NotNull(SevenSegmentWidget.XmlHandler.LoadCharacterXmlData());

                // A four-character Value is saved over the local copy, and the loader is expected
                // to reject it by returning null rather than throwing.
                characterSet.Elements("Character").First().SetAttributeValue("Value", "1111");
                characterSet.Save(local);
                Assert.Null(SevenSegmentWidget.XmlHandler.LoadCharacterXmlData());
            }
            finally
            {
                // The broken copy is removed even when an assert fails, so later runs see no local
                // file.
                File.Delete(local);
            }
        }
    }
}

/*
 * Runs ConfigurationService, FunctionService, CommonService, DecimalPointConverter and Logging
 * against the files under the test binaries' Data folder and a temporary folder for each instance.
 * Many of these calls read or set static MelvadexConstants state: the counter, decimal point, time
 * unit, Individual, serial number and USB path. The constructor resets that state and each test
 * sets what its case needs, while Dispose deletes the folder. DeviceSettings builds the device
 * XML, and WriteUsbFile writes it through WriteToGlobalFile and reads the result back.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CybeLio.Services;
using Infrastructure.Constants;
using Infrastructure.Converters;
using Infrastructure.Services;
using Xunit;

namespace VersaCountXP.Tests
{
    /// <summary>
    /// Open, save, the USB files, the general applications, the transfer and the read, through
    /// the services as the presenters call them, with the state the programming view sets.
    /// </summary>
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// The GUID gives each test instance its own folder, so leftovers from one test cannot
        /// reach another.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "VersaCountXP.Tests." + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Turns on the user times and the prescaler, and sets counter 0, decimal point 1 and time
        /// unit 1 as the baseline; timer and decimal tests change these afterwards.
        /// </summary>
        public ServiceTests()
        {
            LocalizedStrings.CreateLanguageManager();
            LocalizedStrings.CurrentLanguage = new CultureInfo("en-US");
            Directory.CreateDirectory(folder);
            MelvadexConstants.CurrentCounter = 0;
            MelvadexConstants.CurrentDecimalPoint = 1;
            MelvadexConstants.CurrentTimeUnit = 1;
            MelvadexConstants.ConfigureUserTimes = true;
            MelvadexConstants.configurePrescaler = true;
        }

        /// <summary>
        /// Deletes the folder together with the USB files and saved projects written into it.
        /// </summary>
        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Flattens the child elements to name=value strings in order. For example, a
        /// PresetPrescaler whose Preset1 holds 0 gives Preset1=0, so two sections match only with
        /// the same names, values and order.
        /// </summary>
        private static string[] Values(XElement parent)
        {
            return parent.Elements().Select(element => element.Name + "=" + element.Value).ToArray();
        }

        [Fact]
        public void EachGeneralApplicationOpensAndAValueAboveItsRangeGivesMsg5()
        {
            var applications = XmlHandler.LoadXmlData("Data\\MasterData.xml").Descendants("GeneralApplication").ToList();
            Assert.NotEmpty(applications);
            foreach (XElement application in applications)
            {
                // The path GeneralApplicationsPresenter builds; the first open writes the shipped copy there.
                string file = AppDomain.CurrentDomain.BaseDirectory + "Data\\ApplicationConfigurations\\" + application.Attribute("FileName").Value;
                // OpenConfiguration returns sections keyed by name, and the file's Value attribute
                // comes back as CurrentValue in the Functions section.
                var configuration = new ConfigurationService().OpenConfiguration(file);
                // The file is read only after OpenConfiguration, which relies on that open having
                // written it.
                XElement shipped = XElement.Load(file);
                // Opening a configuration sets the static CurrentCounter to the file's CounterMode
                // ID.
                Assert.Equal((int)shipped.Element("CounterMode").Attribute("ID"), MelvadexConstants.CurrentCounter);
                Assert.Equal(shipped.Descendants("Function").Select(f => f.Attribute("Code").Value + "=" + f.Attribute("Value").Value),
                    configuration["Functions"].Elements("Function").Select(f => f.Attribute("Code").Value + "=" + f.Attribute("CurrentValue").Value));
                Assert.Equal(Values(shipped.Descendants("PresetPrescaler").Single()), Values(configuration["PresetPrescaler"]));
            }

            // A saved file whose F3 holds a value the input type does not have.
            XElement machineRunTime = XElement.Load(AppDomain.CurrentDomain.BaseDirectory + "Data\\ApplicationConfigurations\\MachineRunTime.xml");
            machineRunTime.Descendants("Function").Single(f => f.Attribute("Code").Value == "F3").SetAttributeValue("Value", 2);
            // The changed copy is saved in the temporary folder, so the shipped MachineRunTime.xml
            // is left as it was.
            string tooHigh = Path.Combine(folder, "TooHigh.tprj");
            machineRunTime.Save(tooHigh);
            // The counter is set to 0 just before the open, so the assert after the throw shows
            // that the failed open left the counter unchanged.
            MelvadexConstants.CurrentCounter = 0;
            // Melvadex772ErrorId holds the resource id rather than the text, so this check does
            // not depend on the language.
            Assert.Equal("IDS_Melvadex_MSG5", Assert.Throws<MelvadexException>(() => new ConfigurationService().OpenConfiguration(tooHigh)).Melvadex772ErrorId);
            Assert.Equal(0, MelvadexConstants.CurrentCounter);
        }

        [Fact]
        public void SavedConfigurationOpensAgainWithTheSameCounterValuesPresetsAndText()
        {
            // The shape ProgrammingView.SaveConfiguration builds: a timer in hh:mm:ss with the prescaler on.
            var values = new[] { "F0=0", "F1=3", "F2=0", "F3=1", "F20=1" };
            // Device and CounterMode use ID here, as a saved file does. CounterMode ID 2 is what
            // the open must set as CurrentCounter.
            var saved = new XElement("Device", new XAttribute("ID", 1),
                new XElement("CounterMode", new XAttribute("ID", 2),
                    new XElement("Functions", values.Select(v => new XElement("Function", new XAttribute("Code", v.Split('=')[0]), new XAttribute("Value", v.Split('=')[1])))),
                    new XElement("PresetPrescaler", new XElement("Preset1", "01:00:00"), new XElement("Preset2", "00:30:00"), new XElement("Preset3", "0"), new XElement("Prescaler", "2.5")),
                    new XElement("UserTimes", new XElement("UserTimes1", "0.5"), new XElement("UserTimes2", "0"), new XElement("UserTimes3", "0")),
                    new XElement("FreeTextField", new XElement("Text", "Line 3 oven"))));
            string file = Path.Combine(folder, "Oven.tprj");
            // Saving also records the written path as CurrentConfigurationPath.
            new FunctionService().SaveConfiguration(file, saved);
            Assert.Equal(file, MelvadexConstants.CurrentConfigurationPath);

            var opened = new ConfigurationService().OpenConfiguration(file);
            Assert.Equal(2, MelvadexConstants.CurrentCounter);
            // Opening this timer file sets the hour unit, which later preset checks use to expect
            // hh:mm:ss.
            Assert.Equal(MelvadexConstants.TimeUnitHIndex, MelvadexConstants.CurrentTimeUnit);
            // The functions must come back in the saved order, each with CurrentValue equal to the
            // saved Value.
            Assert.Equal(values, opened["Functions"].Elements("Function").Select(f => f.Attribute("Code").Value + "=" + f.Attribute("CurrentValue").Value));
            Assert.Equal(Values(saved.Descendants("PresetPrescaler").Single()), Values(opened["PresetPrescaler"]));
            Assert.Equal(Values(saved.Descendants("UserTimes").Single()), Values(opened["UserTimes"]));
            Assert.Equal("Line 3 oven", opened["FreeTextField"].Element("Text").Value);

            // A save that cannot be written is reported to the caller.
            Assert.ThrowsAny<IOException>(() => new FunctionService().SaveConfiguration(Path.Combine(folder, "Missing", "Oven.tprj"), saved));
        }

        /// <summary>The device XML ProgrammingView.TransferFunctionCodePresetPrescaler builds from the screen.</summary>
        private static XElement DeviceSettings(int counter, string[] presetPrescaler, string[] userTimes)
        {
            // Loads the master function codes and keeps only the chosen counter mode. Single fails
            // if that id is absent or repeated.
            XElement functionCodes = XmlHandler.LoadXmlData("Data\\FunctionCodes.xml");
            XElement mode = functionCodes.Descendants("CounterMode").Single(m => (int)m.Attribute("Id") == counter);
            // Each function keeps its code and its read and write commands, with F3 at 1 and every
            // other function at 0. An absent attribute comes through as null, which the XElement
            // constructor skips.
            var functions = new XElement("Functions", mode.Descendants("Function").Select(f => new XElement("Function", new XAttribute("Code", f.Attribute("Code").Value),
                new XAttribute("Value", f.Attribute("Code").Value == "F3" ? "1" : "0"), f.Attribute("ReadCommand"), f.Attribute("WriteCommand"))));
            // Single requires exactly one preset/prescaler template and one user-time template in
            // the file.
            XElement presets = functionCodes.Descendants("PresetPrescaler").Single();
            XElement times = functionCodes.Descendants("UserTimes").Single();
            // Values are paired with the template children in order, which the USB test reads as
            // prescaler then presets 1 to 3. Zip stops at the shorter list, so extra values are
            // dropped and an unmatched element gets no Value.
            foreach (var (element, value) in presets.Elements().Zip(presetPrescaler).Concat(times.Elements().Zip(userTimes)))
            {
                element.SetAttributeValue("Value", value);
            }

            // The Functions element was already filled from the mode, because the XElement
            // constructor enumerates its content at once. That makes it possible to clear the mode
            // here and rebuild it.
            mode.RemoveNodes();
            mode.Add(presets, times, functions);
            // The device root uses Id, not the ID of a saved configuration file.
            return new XElement("Device", new XAttribute("Id", 1), mode);
        }

        private string[] WriteUsbFile(XElement settings, string fileName)
        {
            // The USB path is static and is set on every call, so each write goes to this test's
            // folder. The caller passes the expected file name because it depends on Individual
            // and the serial number.
            MelvadexConstants.USBFileSavePath = Path.Combine(folder, "USB");
            new ConfigurationService().WriteToGlobalFile(settings);
            return File.ReadAllLines(MelvadexConstants.USBFileSavePath + "\\" + fileName);
        }

        [Fact]
        public void UsbFilesHoldTheCommandsInDeviceForm()
        {
            // A pulse counter with two decimals: prescaler, presets 1 to 3, then the user times.
            MelvadexConstants.CurrentDecimalPoint = 3;
            // With these settings, 12.34 goes out as PS0 W 001234 and -5.00 as PS1 W -000500, and
            // the blank preset as 000000. The prescaler 1.5 becomes 015000, and the user times 0.5
            // and 12 become 00050 and 01200, with blanks as 00000.
            XElement settings = DeviceSettings(0, new[] { "1.5", "12.34", "-5.00", "" }, new[] { "0.5", "12", "" });
            var functions = settings.Descendants("Function").Select(f => f.Attribute("WriteCommand").Value + " " + f.Attribute("Value").Value);
            // The function lines keep the master order in which DeviceSettings built them.
            var commands = new[] { "BFN W 0", "EEP S", "RST" }.Concat(functions).Concat(new[] { "EEP S", "RST",
                "PSC W 015000", "PS0 W 001234", "PS1 W -000500", "PS2 W 000000", "UT1 W 00050", "UT2 W 01200", "UT3 W 00000", "EEP S" });
            // Checks that the expected list itself holds F3's write command with the 1 that
            // DeviceSettings set.
            Assert.Contains("F03 W 1", commands);

            // When not individual, the file takes the global name plus .CFG and begins with serial
            // 000000.
            MelvadexConstants.Individual = false;
            Assert.Equal(new[] { "DSN W 000000" }.Concat(commands), WriteUsbFile(settings, ApplicationSettings.GlobalFileName + ".CFG"));

            // When individual, the file is named T_ plus the serial and begins by writing that
            // serial.
            MelvadexConstants.Individual = true;
            MelvadexConstants.DeviceSerialNo = "123456";
            Assert.Equal(new[] { "DSN W 123456" }.Concat(commands), WriteUsbFile(settings, "T_123456.CFG"));

            // A timer in hh:mm:ss with the prescaler off sends neither the prescaler nor the colons.
            MelvadexConstants.Individual = false;
            MelvadexConstants.CurrentCounter = 2;
            MelvadexConstants.CurrentTimeUnit = MelvadexConstants.TimeUnitHIndex;
            MelvadexConstants.configurePrescaler = false;
            // The leading 1 fills the prescaler slot, which must not be written while the
            // prescaler is off.
            string[] timer = WriteUsbFile(DeviceSettings(2, new[] { "1", "01:00:00", "00:30:00", "" }, new[] { "", "", "" }), ApplicationSettings.GlobalFileName + ".CFG");
            // PSC also starts with PS, so getting exactly three PS lines shows that no prescaler
            // line was written. The hour presets lose their colons: 01:00:00 becomes 010000.
            Assert.Equal(new[] { "PS0 W 010000", "PS1 W 003000", "PS2 W 000000" }, timer.Where(line => line.StartsWith("PS", StringComparison.Ordinal)));
        }

        [Fact]
        public void TransferSendsThePrescalerAndUserTimesInDeviceForm()
        {
            // Presets and decimal entries go as in the USB files; here a German entry and whole
            // numbers, the prescaler's "1" being the default of a blank box.
            Assert.Equal("025000", DecimalPointConverter.PrescalerConversion("2,5"));
            Assert.Equal("010000", DecimalPointConverter.PrescalerConversion("1"));
            // User times become five digits with two decimals: 5 gives 00500 and 123 gives 12300.
            Assert.Equal("00500", DecimalPointConverter.UserTimesConversion("5"));
            Assert.Equal("12300", DecimalPointConverter.UserTimesConversion("123"));
        }

        [Fact]
        public void ReadTurnsRepliesIntoScreenValues()
        {
            // As ProgrammingView.UpdateConfiguration: the reply's value with the decimal places of
            // the moment, or as hh:mm:ss in the hour unit.
            Assert.Equal("0012.34", DecimalPointConverter.ConvertReadDataToDecimal("PS0 001234", 2));
            Assert.Equal("-0005.00", DecimalPointConverter.ConvertReadDataToDecimal("PS1 -000500", 2));
            Assert.Equal("0.005", DecimalPointConverter.ConvertReadDataToDecimal("PS2 5", 3));
            // With no decimals, the digits come back unchanged.
            Assert.Equal("001234", DecimalPointConverter.ConvertReadDataToDecimal("PS0 001234", 0));
            // Time replies are cut into two-digit fields from the left, so 010000 gives 01:00:00
            // and the four digits 1234 give 12:34:00.
            Assert.Equal("01:00:00", DecimalPointConverter.ConvertReadDataToTimeUnit("PS0 010000"));
            Assert.Equal("12:34:00", DecimalPointConverter.ConvertReadDataToTimeUnit("PS1 1234"));
        }

        [Fact]
        public void HelpInALanguageWithNoDocumentGivesTheMissingFileMessage()
        {
            // ApplicationSettings.Language is static, so the finally block restores it; otherwise
            // it would stay fr-FR for later tests.
            string language = ApplicationSettings.Language;
            ApplicationSettings.Language = "fr-FR";
            try
            {
                var service = new CommonService();
                // In fr-FR, the general information gives MSG21 and both manuals give MSG63, each
                // thrown as a MelvadexException.
                Assert.Equal("IDS_Melvadex_MSG21", Assert.Throws<MelvadexException>(() => service.ShowGeneralInformation()).Melvadex772ErrorId);
                Assert.Equal("IDS_Melvadex_MSG63", Assert.Throws<MelvadexException>(() => service.ShowUserManual()).Melvadex772ErrorId);
                Assert.Equal("IDS_Melvadex_MSG63", Assert.Throws<MelvadexException>(() => service.ShowSupplementaryUserManual()).Melvadex772ErrorId);
            }
            finally
            {
                ApplicationSettings.Language = language;
            }
        }

        [Fact]
        public void AMasterFileThatDoesNotLoadGivesEmptyCommunicationLists()
        {
            string master = AppDomain.CurrentDomain.BaseDirectory + "Data\\MasterData.xml";
            // LoadXmlData runs once before the text is read, so the text saved for the restore is
            // the file as it stands after a normal load.
            XmlHandler.LoadXmlData("Data\\MasterData.xml");
            string shipped = File.ReadAllText(master);
            // A lone <Devices> is not well-formed XML. The master fails to load, and both lists
            // are expected to come back empty rather than throw.
            File.WriteAllText(master, "<Devices>");
            try
            {
                Assert.Empty(new CommonService().LoadCommunicationMode());
                Assert.Empty(new CommonService().LoadBaudRates());
            }
            finally
            {
                // Restores the shipped text even on failure, since other tests load MasterData.xml
                // from the same path.
                File.WriteAllText(master, shipped);
            }
        }

        [Fact]
        public void AnErrorIsLoggedAtErrorLevel()
        {
            var memory = new log4net.Appender.MemoryAppender();
            // The appender is attached to the root of the repository used by the Logging class's
            // assembly, and the repository is marked configured first.
            var root = ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository(typeof(Logging).Assembly)).Root;
            root.Repository.Configured = true;
            root.AddAppender(memory);
            try
            {
                Logging.LogMessages(this, "The COM port could not be opened.", Logging.MelvadexMessageType.Error);
                // Single requires exactly one event, so the call must log once, at the Error
                // level.
                Assert.Equal(log4net.Core.Level.Error, memory.GetEvents().Single().Level);
            }
            finally
            {
                // Removed in finally, so later logging in the run is not collected into this
                // appender.
                root.RemoveAppender(memory);
            }
        }
    }
}

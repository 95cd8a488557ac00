/*
 * Code-behind for a WPF user control that lists a device's function codes, where each row has a
 * popup of selectable values, next to text boxes for three presets, a prescaler, three user times,
 * free text and a device serial number. The list binds straight to Function XElement nodes, so
 * choosing a value in a popup writes a CurrentValue attribute into that XML. SaveConfiguration and
 * TransferFunctionCodePresetPrescaler later read those attributes back to build Device XML.
 * Several methods both read and set static members of the shared constants class, such as
 * CurrentCounter, CurrentDecimalPoint, CurrentTimeUnit, configurePrescaler and ConfigureUserTimes.
 * Popups are reached by walking each generated row container down to the fourth child of its
 * GridViewRowPresenter, which is why lstFunctions_Loaded runs the first highlighting and
 * localisation pass. Printing splits the function list across FixedDocument pages with
 * CreateFirstVisual, which advances the reportCount field one page at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Microsoft.Practices.Composite.Events;
using System.Xml.Linq;
using Infrastructure.Services;
using Infrastructure.Constants;
using Infrastructure.Converters;
using MelvadexMessageType = Infrastructure.Services.Logging.MelvadexMessageType;

namespace VersaCountXPProgramming.Views
{
    /// <summary>
    /// Interaction logic for ProgrammingView.xaml
    /// </summary>
    public partial class ProgrammingView : UserControl, IProgramming
    {
        #region Variables and Properties

        /// <summary>
        /// Property to hold opened configuration.
        /// </summary>
        public XElement OpenedConfiguration { get; set; }

        /// <summary>
        /// Variable to hold Reports Count
        /// </summary>
        private int reportCount = 0;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the XAML tree, then applies the skin. Any exception is only logged, so the
        /// constructor always returns a control. If InitializeComponent throws, LoadSkin never runs
        /// and the named elements may be missing.
        /// </summary>
        public ProgrammingView()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                //Loads the XAML for the view.
                InitializeComponent();

                //Loads the Skin for the view.
                LoadSkin(ApplicationSettings.Skin);

                // The end marker is logged only when nothing threw. Every try block in this class
                // follows this pattern: on an exception, the catch blocks log an error in place of
                // the end marker.
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ce)
            {   // Handling of specific custom exception to log error.
                // The project's own exception type is logged through its dedicated error-message
                // property, while any other exception is logged by its Message.
                Logging.LogMessages(this, ce.Melvadex772ErrorMessage, MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Event for removing all event handlers
        /// </summary>
        public event EventHandler<EventArgs> RemoveSubscriptions = delegate { };

        /// <summary>
        /// Raised by AssignCounterModeLabel, with CurrentCounter as its data, every time the
        /// counter caption is set. Because it starts as an empty delegate, raising it needs no
        /// subscribers.
        /// </summary>
        public event EventHandler<DataEventArgs<int>> Counterchange = delegate { };

        /// <summary>
        /// Triggers when the check multiple devices connected to method need to be called
        /// </summary>
        public event EventHandler<EventArgs> CheckDevicesConnected = delegate { };

        #endregion 

        #region Public Methods

        /// <summary>
        /// Loads the Languages from localisation saved in resource dictionary.
        /// </summary>
        public void LoadLanguages()
        {
            // The selected index is read before the collection view is refreshed, and
            // LoadLocalizationStrings puts it back afterwards. That restores the same function row
            // and gives it focus once the labels are re-read.
            int selectedIndex = lstFunctions.SelectedIndex;
            // Refreshes the default collection view over the bound Function elements, so the rows
            // are evaluated again before the headers and popups are relocalised.
            ICollectionView view = CollectionViewSource.GetDefaultView(lstFunctions.ItemsSource);
            view.Refresh();
            this.Refresh();
            LoadLocalizationStrings(selectedIndex);
        }

        /// <summary>
        /// Relabels every header and caption for the current language, applies default values to
        /// empty boxes, sets the counter caption and raises Counterchange. It then localises each
        /// row's popup, attaches the row mouse handlers, and restores the selection and focus.
        /// Every row container must exist. A row whose container has not been generated yields
        /// null, the step that uses it throws, and the catch only logs it, so the steps after it,
        /// including restoring the selection, do not run.
        /// </summary>
        public void LoadLocalizationStrings(int selectedIndex)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Each header is looked up by its resource key, with the header's present text
                // passed as the second argument. The report in LoadLocalizedReportStrings uses the
                // same keys for its matching columns.
                expPresetPrescaler.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL97", expPresetPrescaler.Header.ToString());
                grdCode.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL52", grdCode.Header.ToString());
                grdDisplayLine1.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL49", grdDisplayLine1.Header.ToString());
                grFunctionName.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL105", grFunctionName.Header.ToString());
                grdDisplayLine2.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL50", grdDisplayLine2.Header.ToString());
                grdValueDescription.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL104", grdValueDescription.Header.ToString());
                // Relabels the preset and user-time captions, sets the preset MaxLength for the
                // current time unit, and fills empty boxes with 0, or 1 for the prescaler.
                AssignPresetPrescalerValues();
                AssignUserTimeValues();
                txtblDSN.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL171", txtblDSN.Text); ;
                chkDSNRead.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL176", chkDSNRead.Content.ToString());

                // Because the counter caption is set on every relocalisation, Counterchange
                // subscribers are also notified each time the language changes.
                AssignCounterModeLabel();

                // Localises the value popups' column headers and sets their placement callback for
                // every row, before the row mouse handlers are attached below.
                PopUpLocalisationandSetEventHandlers();
                // The value popups are declared with StaysOpen=True, so they stay open when the
                // application is deactivated; this handler closes the open one. It is attached
                // once however often this method runs.
                Application.Current.Deactivated -= new EventHandler(Current_Deactivated);
                Application.Current.Deactivated += new EventHandler(Current_Deactivated);
                // Each row's handler is removed before it is added, so calling this method again
                // leaves one PreviewMouseLeftButtonDown handler per row container, not a growing
                // number.
                for (int i = 0; i < lstFunctions.Items.Count; i++)
                {
                    ListViewItem lvi = (ListViewItem)lstFunctions.ItemContainerGenerator.ContainerFromIndex(i);
                    lvi.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(lstViewItem_PreviewMouseLeftButtonDown);
                    lvi.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(lstViewItem_PreviewMouseLeftButtonDown);
                }

                // Restores the selection passed by the caller. lstFunctions_Loaded passes 0, which
                // selects the first function.
                lstFunctions.SelectedIndex = selectedIndex;
                // Focus goes to the restored row, so the Enter, Right, Left and Escape keys
                // handled by lstFunctions_KeyDown act on it at once.
                Keyboard.Focus((ListViewItem)lstFunctions.ItemContainerGenerator.ContainerFromIndex(selectedIndex));
                // Sets the Windows Forms current cursor back to the default arrow once the
                // relabelling is done.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
            catch (MelvadexException ce)
            {   // Handling of specific custom exception to log error.
                Logging.LogMessages(this, ce.Melvadex772ErrorMessage, MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Loads the skin set by user.
        /// </summary>
        /// <param name="skin">Skin saved in application settings.</param>
        public void LoadSkin(string skin)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                Skins.LoadSkin(this);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ce)
            {   // Handling of specific custom exception to log error.
                Logging.LogMessages(this, ce.Melvadex772ErrorMessage, MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Function to load the function codes
        /// </summary>
        /// <param name="functionCodeXml">Parameter to hold the Function Xml</param>
        public void LoadFunctionCodes(XElement functionCodeXml)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Clearing the box raises txtDSN_TextChanged whenever it held text, and that
                // handler also empties DeviceSerialNo in the shared constants.
                txtDSN.Text = String.Empty;
                // The query is deferred: each time the list reads its items, it enumerates the
                // Function children of every Functions element of the passed XML. The rows bind to
                // those same XElement instances, so value choices write into this XML tree.
                lstFunctions.ItemsSource = from functions in functionCodeXml.Elements("Functions").Elements("Function")
                                           select functions;

                // Takes a snapshot of the freshly loaded state. SaveConfiguration also fills empty
                // preset, prescaler and user-time boxes with defaults and sets the prescaler and
                // user-time enable flags from the new functions.
                OpenedConfiguration = SaveConfiguration();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ce)
            {   // Handling of specific custom exception to log error.
                Logging.LogMessages(this, ce.Melvadex772ErrorMessage, MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Method to open configuration for Programming view.
        /// </summary>
        /// <param name="configurationElement">Configuration Element</param>
        public void OpenConfiguration(Dictionary<string, XElement> configurationElement)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Sets the counter caption, and so raises Counterchange, before any value from the
                // file is loaded.
                AssignCounterModeLabel();

                // The dictionary must hold Functions, PresetPrescaler, UserTimes and
                // FreeTextField. A missing key throws KeyNotFoundException, which is logged, and
                // every box after that point keeps its previous text.
                XElement functions = configurationElement["Functions"];
                lstFunctions.ItemsSource = functions.Elements("Function");

                XElement presetprescaler = configurationElement["PresetPrescaler"];
                // Reads children named Preset1 to Preset3, Prescaler, UserTimes1 to UserTimes3 and
                // Text, the names SaveConfiguration writes, so a saved configuration comes back
                // into the same boxes. The text goes in as stored, with no decimal conversion.
                txtPreset1.Text = presetprescaler.Element("Preset1").Value;
                txtPreset2.Text = presetprescaler.Element("Preset2").Value;
                txtPreset3.Text = presetprescaler.Element("Preset3").Value;
                txtPrescaler.Text = presetprescaler.Element("Prescaler").Value;

                XElement usertimes = configurationElement["UserTimes"];
                txtUserTime1.Text = usertimes.Element("UserTimes1").Value;
                txtUserTime2.Text = usertimes.Element("UserTimes2").Value;
                txtUserTime3.Text = usertimes.Element("UserTimes3").Value;

                XElement freeTextField = configurationElement["FreeTextField"];
                txtFreetxtfield1.Text = freeTextField.Element("Text").Value;

                // Marks a configuration file as open in the shared constants before the snapshot
                // is taken.
                MelvadexConstants.IsFileOpened = true;
                // The snapshot is rebuilt from the boxes just filled, so it reflects the opened
                // file after defaults are applied.
                OpenedConfiguration = SaveConfiguration();

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ce)
            {   // Handling of specific custom exception to log error.
                Logging.LogMessages(this, ce.Melvadex772ErrorMessage, MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Method to update the configuration after getting counter mode
        /// </summary>
        /// <param name="configurationElement">Parameter to hold the Configuration Element</param>
        public void UpdateConfiguration(Dictionary<string, XElement> configurationElement)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                AssignCounterModeLabel();

                XElement functions = configurationElement["Functions"];
                // Binds the device's Function elements directly. Unlike LoadFunctionCodes, this
                // leaves the serial number box untouched.
                lstFunctions.ItemsSource = functions.Elements("Function");

                XElement presetprescaler = configurationElement["PresetPrescaler"];
                // In time-unit mode the presets are converted to time text. Otherwise
                // CurrentDecimalPoint - 1 is passed as the decimal position, because
                // CurrentDecimalPoint is stored one above the chosen value: F2 set to 3 gives
                // CurrentDecimalPoint 4, and 3 is passed here. Children Preset0 to Preset2 fill
                // boxes 1 to 3.
                if (MelvadexConstants.CurrentTimeUnit == MelvadexConstants.TimeUnitHIndex)
                {
                    txtPreset1.Text = DecimalPointConverter.ConvertReadDataToTimeUnit(presetprescaler.Element("Preset0").Value);
                    txtPreset2.Text = DecimalPointConverter.ConvertReadDataToTimeUnit(presetprescaler.Element("Preset1").Value);
                    txtPreset3.Text = DecimalPointConverter.ConvertReadDataToTimeUnit(presetprescaler.Element("Preset2").Value);
                }
                else
                {
                    txtPreset1.Text = DecimalPointConverter.ConvertReadDataToDecimal(presetprescaler.Element("Preset0").Value, MelvadexConstants.CurrentDecimalPoint-1);
                    txtPreset2.Text = DecimalPointConverter.ConvertReadDataToDecimal(presetprescaler.Element("Preset1").Value, MelvadexConstants.CurrentDecimalPoint-1);
                    txtPreset3.Text = DecimalPointConverter.ConvertReadDataToDecimal(presetprescaler.Element("Preset2").Value, MelvadexConstants.CurrentDecimalPoint-1);
                }
                // The prescaler is filled when the device sent it; with F20 at 0 it does not.
                if (presetprescaler.Element("Prescaler") != null)
                {
                    txtPrescaler.Text = DecimalPointConverter.ConvertReadDataToDecimal(presetprescaler.Element("Prescaler").Value, MelvadexConstants.DefaultPrescalerDecimalPosition);
                }

                // User times are read only when ConfigureUserTimes is set. The previous
                // SaveConfiguration clears that flag for the Tachometer counter, and then the
                // UserTimes key is not looked up at all.
                if (MelvadexConstants.ConfigureUserTimes == true)
                {
                    XElement usertimes = configurationElement["UserTimes"];
                    txtUserTime1.Text = DecimalPointConverter.ConvertReadDataToDecimal(usertimes.Element("UserTime1").Value, MelvadexConstants.DefaultUserTimesDecimalPosition);
                    txtUserTime2.Text = DecimalPointConverter.ConvertReadDataToDecimal(usertimes.Element("UserTime2").Value, MelvadexConstants.DefaultUserTimesDecimalPosition);
                    txtUserTime3.Text = DecimalPointConverter.ConvertReadDataToDecimal(usertimes.Element("UserTime3").Value, MelvadexConstants.DefaultUserTimesDecimalPosition);
                }
                // The new snapshot reads the functions just bound, so ConfigureUserTimes and the
                // prescaler lock are evaluated again for the device's values.
                OpenedConfiguration = SaveConfiguration();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ce)
            {   // Handling of specific custom exception to log error.
                Logging.LogMessages(this, ce.Melvadex772ErrorMessage, MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Method to obtain the Function Code
        /// </summary>
        /// <returns>Function codes Xml</returns>
        public XElement TransferFunctionCodePresetPrescaler()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            XElement deviceElements = null;
            try
            {
                // The items are the bound Function elements, whose CurrentValue attributes hold
                // the user's choices.
                IEnumerable functionItems = lstFunctions.ItemsSource;
                // The Device element is created before anything can fail, so on an exception the
                // caller still gets it back with only its Id attribute, because the children are
                // added only at the end.
                deviceElements = new XElement("Device", new XAttribute("Id", MelvadexConstants.CurrentDeviceID));
                XElement UpdatedFunctionElements = new XElement("Functions");
                // Each function contributes its Code, ReadCommand and WriteCommand, with
                // CurrentValue written out as Value. A function that lacks any of these attributes
                // throws here.
                foreach (XElement function in functionItems)
                {
                    XElement updatedFunction = new XElement("Function", new XAttribute("Code", function.Attribute("Code").Value), new XAttribute("Value", function.Attribute("CurrentValue").Value), new XAttribute("ReadCommand", function.Attribute("ReadCommand").Value), new XAttribute("WriteCommand", function.Attribute("WriteCommand").Value));
                    UpdatedFunctionElements.Add(updatedFunction);
                }

                // Gets the template document that supplies the CounterMode, PresetPrescaler and
                // UserTimes elements filled in below.
                XElement xElem = XmlHandler.LoadXmlData("Data\\FunctionCodes.xml");

                //To remove old data in function nodes
                var counterMode = from communicationMode in xElem.Descendants("CounterMode")
                                  where communicationMode.Attribute("Id").Value == MelvadexConstants.CurrentCounter.ToString(CultureInfo.InvariantCulture)
                                  select communicationMode;

                // The first CounterMode whose Id equals CurrentCounter, compared as invariant
                // text, is emptied so that only the current values end up under it. With no match,
                // ElementAt(0) throws and only the bare Device element is returned.
                counterMode.ElementAt(0).RemoveNodes();


                // The matching CounterMode was emptied just above, so this lazy search finds the
                // first PresetPrescaler still in the document, which lies outside that
                // CounterMode.
                IEnumerable<XElement> FunctionCodePresetPrescaler = (from communicationMode in xElem.Descendants("PresetPrescaler") select communicationMode);
                XElement PresetPrescalerElement = FunctionCodePresetPrescaler.ElementAt(0);
                // Box 1 maps to Preset0, box 2 to Preset1 and box 3 to Preset2, the same offset
                // UpdateConfiguration uses when reading. The text is trimmed but not converted, so
                // it is sent as displayed.
                PresetPrescalerElement.Element("Preset0").Attribute("Value").Value = txtPreset1.Text.Trim();
                PresetPrescalerElement.Element("Preset1").Attribute("Value").Value = txtPreset2.Text.Trim();
                PresetPrescalerElement.Element("Preset2").Attribute("Value").Value = txtPreset3.Text.Trim();
                PresetPrescalerElement.Element("Prescaler").Attribute("Value").Value = txtPrescaler.Text.Trim();


                // The user-time boxes map one to one onto UserTime1 to UserTime3 of the first
                // UserTimes element, as trimmed text.
                IEnumerable<XElement> FunctionCodeUserTimes = (from communicationMode in xElem.Descendants("UserTimes") select communicationMode);
                XElement UserTimesElement = FunctionCodeUserTimes.ElementAt(0);
                UserTimesElement.Element("UserTime1").Attribute("Value").Value = txtUserTime1.Text.Trim();
                UserTimesElement.Element("UserTime2").Attribute("Value").Value = txtUserTime2.Text.Trim();
                UserTimesElement.Element("UserTime3").Attribute("Value").Value = txtUserTime3.Text.Trim();

                // counterMode is still the deferred query. It is evaluated again here and still
                // matches the emptied CounterMode, which Add copies because it already has a
                // parent in the template document.
                deviceElements.Add(counterMode);
                // Element picks the first CounterMode just added. It receives PresetPrescaler,
                // UserTimes, then Functions, in that order. Template elements that already have a
                // parent are copied, not moved.
                deviceElements.Element("CounterMode").Add(PresetPrescalerElement);
                deviceElements.Element("CounterMode").Add(UserTimesElement);
                deviceElements.Element("CounterMode").Add(UpdatedFunctionElements);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
            return deviceElements;
        }

        /// <summary>
        /// Method which returns the fixed document to print.
        /// </summary>
        /// <param name="printDialog">Parameter to hold the print dialog</param>
        /// <returns>Fixed Document</returns>
        public FixedDocument ProgrammingFixedDocument(PrintDialog printDialog)
        {
            // Returns the document with whatever pages were built before any exception, since
            // failures inside the try are only logged.
            FixedDocument doc = null;
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                doc = new FixedDocument();
                PrintCapabilities capabilities;

                Size printSize;
                double fixedImageableAreaExtentWidth;
                double fixedImageableAreaExtentHeight;
                double fixedOriginWidth;

                try
                {
                    // The page geometry comes from the print queue's capabilities for the dialog's
                    // ticket. The left origin of the imageable area later offsets each page's
                    // content.
                    capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
                    fixedImageableAreaExtentWidth = capabilities.PageImageableArea.ExtentWidth;
                    fixedImageableAreaExtentHeight = capabilities.PageImageableArea.ExtentHeight;
                    fixedOriginWidth = capabilities.PageImageableArea.OriginWidth;
                    // Each page is sized to the dialog's printable area.
                    printSize = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
                    Size dimensions = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight);
                }
                catch
                {
                    // If querying the printer throws, fixed values of 816 by 1056 with a zero left
                    // origin are used instead.
                    fixedImageableAreaExtentWidth = 816.00;
                    fixedImageableAreaExtentHeight = 1056.00;
                    fixedOriginWidth = 0.00;
                    printSize = new Size(fixedImageableAreaExtentWidth, fixedImageableAreaExtentHeight);
                    Size dimensions = new Size(fixedImageableAreaExtentWidth, fixedImageableAreaExtentHeight);
                }
                // reportCount is reset for each print and serves as the page cursor. Each
                // CreateFirstVisual call sets it to the number of functions placed so far, and the
                // loop ends once it reaches n.
                reportCount = 0;
                // With an empty function list the loop never runs, and an empty FixedDocument is
                // returned.
                int n = lstFunctions.Items.Count;
                while (reportCount < n)
                {
                    SummaryReportModel summaryReport = null;
                    // The first page keeps 300 units of height back for the report details, and
                    // later pages keep back 50. A printable height of 1056 leaves 756 for the
                    // list, which is 18 functions at 40 units each on the first page.
                    if (reportCount == 0)
                    {
                        summaryReport = CreateFirstVisual(true, (printSize.Height - 300)); // Finding number of functions to be printed in first page  
                    }
                    else
                    {
                        summaryReport = CreateFirstVisual(false, (printSize.Height - 50));
                    }

                    // Each page gets its own new report control, wrapped in a FixedPage inside a
                    // PageContent that is added to the document before it is laid out.
                    PageContent pageContent = new PageContent();
                    FixedPage fixedPage = new FixedPage();
                    ((IAddChild)pageContent).AddChild(fixedPage);
                    doc.Pages.Add(pageContent);
                    fixedPage.Width = printSize.Width;
                    fixedPage.Height = printSize.Height;

                    // The Viewbox is 20 units narrower than the page and stretches the report with
                    // Fill to that width.
                    Viewbox viewbox = new Viewbox();
                    viewbox.Width = (printSize.Width - 20);
                    viewbox.Stretch = System.Windows.Media.Stretch.Fill;
                    viewbox.StretchDirection = StretchDirection.Both;
                    viewbox.Child = summaryReport as SummaryReportModel;

                    // Shifts the content by the imageable area's left origin, which is 0 when the
                    // fallback sizes are in use.
                    FixedPage.SetLeft(viewbox, fixedOriginWidth);
                    fixedPage.ContentBox = new Rect(0, 0, printSize.Width, printSize.Height);
                    fixedPage.Children.Add(viewbox);
                    // Each page is measured, arranged and updated right away, so its visuals are
                    // laid out before the document is returned for printing.
                    fixedPage.Measure(printSize);
                    fixedPage.Arrange(new Rect(printSize));
                    fixedPage.UpdateLayout();

                }

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ce)
            {   // Handling of specific custom exception to log error.
                Logging.LogMessages(this, ce.Melvadex772ErrorMessage, MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
            return doc;
        }

        /// <summary>
        /// Builds a Device/CounterMode XML snapshot of the functions and boxes. Along the way it
        /// sets the user-time and prescaler enable states and flags, fills empty boxes with
        /// defaults and closes the selected row's popup. Callers such as the load methods rely on
        /// these side effects as well as on the returned XML.
        /// </summary>
        public XElement SaveConfiguration()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            XElement deviceElements = null;
            try
            {
                // The Tachometer counter disables the user-time group and clears
                // ConfigureUserTimes, which UpdateConfiguration checks before reading user times.
                // Every other counter enables both.
                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Tachometer)
                {
                    grdusertimes.IsEnabled = false;
                    MelvadexConstants.ConfigureUserTimes = false;
                }
                else
                {
                    grdusertimes.IsEnabled = true;
                    MelvadexConstants.ConfigureUserTimes = true;
                }

                IEnumerable functionItems = lstFunctions.ItemsSource;
                // Free text that is only whitespace is replaced by an empty string before it is
                // saved.
                if (string.IsNullOrEmpty(txtFreetxtfield1.Text.Trim()))
                {
                    txtFreetxtfield1.Text = string.Empty;
                }
                // Both the Device and the CounterMode element carry an ID attribute, taken from
                // CurrentDeviceID and CurrentCounter.
                deviceElements = new XElement("Device", new XAttribute("ID", MelvadexConstants.CurrentDeviceID), new XElement("CounterMode", new XAttribute("ID", MelvadexConstants.CurrentCounter)));
                XElement FunctionElements = new XElement("Functions");
                // Only Code and CurrentValue, saved as Value, are kept for each function. A
                // function without either attribute throws, and the Device element is returned
                // with an empty CounterMode.
                foreach (XElement function in functionItems)
                {
                    XElement savedFunction = new XElement("Function", new XAttribute("Code", function.Attribute("Code").Value), new XAttribute("Value", function.Attribute("CurrentValue").Value));
                    FunctionElements.Add(savedFunction);
                }

                // On the Timer, F20 decides the prescaler: 0 forces the box to 1, disables it and
                // clears configurePrescaler, and any other value enables it. The temporary element
                // exists only to run the query over the saved functions. With no F20, or with a
                // non-numeric value, the method throws and returns a partly built Device element.
                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    XElement presetprescaler = new XElement("prescaler");
                    presetprescaler.Add(FunctionElements);
                    IEnumerable<XElement> getAllFunctions = presetprescaler.Descendants("Functions").Elements("Function");
                    var codeprescaler = getAllFunctions.Where(Functioncode => Functioncode.Attribute("Code").Value == "F20");
                    if (Convert.ToInt32(codeprescaler.Attributes("Value").First().Value) == 0)
                    {
                        // Because the box is set before the PresetPrescaler element is built
                        // below, F20 at 0 always saves a Prescaler of 1.
                        txtPrescaler.Text = "1";
                        txtPrescaler.IsEnabled = false;
                        MelvadexConstants.configurePrescaler = false;
                    }
                    else
                    {
                        txtPrescaler.IsEnabled = true;
                        MelvadexConstants.configurePrescaler = true;
                    }
                }
                else
                {
                    txtPrescaler.IsEnabled = true;
                    MelvadexConstants.configurePrescaler = true;
                }
                // Blank boxes get 0 for the presets and user times and 1 for the prescaler, both
                // on screen and in the XML, so none of these values is ever saved empty.
                if (string.IsNullOrEmpty(txtUserTime1.Text.Trim()))
                {
                    txtUserTime1.Text = "0";
                }
                if (string.IsNullOrEmpty(txtUserTime2.Text.Trim()))
                {
                    txtUserTime2.Text = "0";
                }
                if (string.IsNullOrEmpty(txtUserTime3.Text.Trim()))
                {
                    txtUserTime3.Text = "0";
                }
                if (string.IsNullOrEmpty(txtPreset1.Text.Trim()))
                {
                    txtPreset1.Text = "0";
                }
                if (string.IsNullOrEmpty(txtPreset2.Text.Trim()))
                {
                    txtPreset2.Text = "0";
                }
                if (string.IsNullOrEmpty(txtPreset3.Text.Trim()))
                {
                    txtPreset3.Text = "0";
                }
                if (string.IsNullOrEmpty(txtPrescaler.Text.Trim()))
                {
                    txtPrescaler.Text = "1";
                }

                // The child names UserTimes1 to UserTimes3 and Preset1 to Preset3 are the ones
                // OpenConfiguration reads back.
                XElement usertimes = new XElement("UserTimes", new XElement("UserTimes1", txtUserTime1.Text.Trim()), new XElement("UserTimes2", txtUserTime2.Text.Trim()), new XElement("UserTimes3", txtUserTime3.Text.Trim()));
                XElement presetPrescaler = new XElement("PresetPrescaler", new XElement("Preset1", txtPreset1.Text.Trim()), new XElement("Preset2", txtPreset2.Text.Trim()), new XElement("Preset3", txtPreset3.Text.Trim()), new XElement("Prescaler", txtPrescaler.Text.Trim()));
               
                if (string.IsNullOrEmpty(txtFreetxtfield1.Text.Trim()))
                {
                    txtFreetxtfield1.Text = string.Empty;
                }
                XElement freeText = new XElement("FreeTextField", new XElement("Text", txtFreetxtfield1.Text.Trim()));
                // CounterMode receives Functions, PresetPrescaler, UserTimes and FreeTextField, in
                // that order.
                deviceElements.Element("CounterMode").Add(FunctionElements);
                deviceElements.Element("CounterMode").Add(presetPrescaler);
                deviceElements.Element("CounterMode").Add(usertimes);
                deviceElements.Element("CounterMode").Add(freeText);

                // Closes the selected row's popup. Every load path calls this method, so loading
                // also closes it. With nothing selected, HideCurrentPopup fails inside its own
                // catch, which only logs the error.
                HideCurrentPopup();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
            return deviceElements;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Assigns localised values for textbox properties of Preset prescaler User times.
        /// </summary>
        private void AssignPresetPrescalerValues()
        {
            //Assigning Preset and Prescaler values
            txtblPreset1.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL46", txtblPreset1.Text);
            // Each caption is looked up by its resource key, with its current text passed as the
            // second argument, as in LoadLocalizationStrings.
            txtblPreset2.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL47", txtblPreset2.Text); ;
            txtblPreset3.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL48", txtblPreset3.Text);
            txtblprescaler.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL45", txtblprescaler.Text);
            //Handling textbox properties of Preset and Prescaler values depends on Time unit.
            if (MelvadexConstants.CurrentTimeUnit == MelvadexConstants.TimeUnitHIndex)
            {
                // In time-unit mode the preset boxes are limited to CurrentTimeUnitMaxLength, and
                // otherwise to PresetMaxLength. The prescaler box's length is not changed.
                txtPreset1.MaxLength = MelvadexConstants.CurrentTimeUnitMaxLength;
                txtPreset2.MaxLength = MelvadexConstants.CurrentTimeUnitMaxLength;
                txtPreset3.MaxLength = MelvadexConstants.CurrentTimeUnitMaxLength;
            }
            else
            {
                txtPreset1.MaxLength = MelvadexConstants.PresetMaxLength;
                txtPreset2.MaxLength = MelvadexConstants.PresetMaxLength;
                txtPreset3.MaxLength = MelvadexConstants.PresetMaxLength;
            }
            txtPreset1.Text = txtPreset1.Text;
            txtPreset2.Text = txtPreset2.Text;
            txtPreset3.Text = txtPreset3.Text;
            txtPrescaler.Text = txtPrescaler.Text;
            // An empty preset becomes 0 and an empty prescaler becomes 1. Unlike
            // SaveConfiguration, these checks do not trim, so a box holding only spaces stays as
            // it is.
            if (string.IsNullOrEmpty(txtPreset1.Text))
            {
                txtPreset1.Text = "0";
            }
            if (string.IsNullOrEmpty(txtPreset2.Text))
            {
                txtPreset2.Text = "0";
            }
            if (string.IsNullOrEmpty(txtPreset3.Text))
            {
                txtPreset3.Text = "0";
            }
            if (string.IsNullOrEmpty(txtPrescaler.Text))
            {
                txtPrescaler.Text = "1";
            }
        }

        /// <summary>
        /// Assigns localised values for textbox properties of user times.
        /// </summary>
        private void AssignUserTimeValues()
        {
            // Assigning User Times
            txtblUserTime1.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL168", txtblUserTime1.Text); 
            // The user-time captions use the same keys as the report's user-time headers.
            txtblUserTime2.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL169", txtblUserTime2.Text);
            txtblUserTime3.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL170", txtblUserTime3.Text); 
            txtUserTime1.Text = txtUserTime1.Text;
            txtUserTime2.Text = txtUserTime2.Text;
            txtUserTime3.Text = txtUserTime3.Text;
            // An empty user-time box becomes 0. Whitespace is not trimmed here.
            if (string.IsNullOrEmpty(txtUserTime1.Text))
            {
                txtUserTime1.Text = "0";
            }
            if (string.IsNullOrEmpty(txtUserTime2.Text))
            {
                txtUserTime2.Text = "0";
            }
            if (string.IsNullOrEmpty(txtUserTime3.Text))
            {
                txtUserTime3.Text = "0";
            }
        }

        /// <summary>
        /// Method to trigger on remove event subscription
        /// </summary>
        public void OnRemoveSubscriptions()
        {
            // Raises RemoveSubscriptions with this control as sender and empty event data.
            if (RemoveSubscriptions != null)
                RemoveSubscriptions(this, new EventArgs());

        }

        /// <summary>
        /// Method which sets the text for counter label based on counter number.
        /// </summary>
        private void AssignCounterModeLabel()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            // Counters AB, F, A and T each get their own caption. Any other CurrentCounter value,
            // not only D, falls through to the D caption. Each call passes the counter's enum name
            // as the second argument.
            try
            {
                //Handling of Counter label for all languages supported.
                if (MelvadexConstants.CurrentCounter == Convert.ToInt32(MelvadexConstants.Counter.AB, CultureInfo.InvariantCulture))
                    lblCounterMode.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10", MelvadexConstants.Counter.AB.ToString());
                else if (MelvadexConstants.CurrentCounter == Convert.ToInt32(MelvadexConstants.Counter.F, CultureInfo.InvariantCulture))
                    lblCounterMode.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", MelvadexConstants.Counter.F.ToString());
                else if (MelvadexConstants.CurrentCounter == Convert.ToInt32(MelvadexConstants.Counter.A, CultureInfo.InvariantCulture))
                    lblCounterMode.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", MelvadexConstants.Counter.A.ToString());
                else if (MelvadexConstants.CurrentCounter == Convert.ToInt32(MelvadexConstants.Counter.T, CultureInfo.InvariantCulture))
                    lblCounterMode.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13", MelvadexConstants.Counter.T.ToString());
                else
                    lblCounterMode.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14", MelvadexConstants.Counter.D.ToString());

                //Notifying subscribers of the current counter
                if (Counterchange != null)
                {
                    // Raised on every call, including each relocalisation and each configuration
                    // load, with CurrentCounter as its data.
                    Counterchange(this, new DataEventArgs<int>(MelvadexConstants.CurrentCounter));
                }

               
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ce)
            {   // Handling of specific custom exception to log error.
                Logging.LogMessages(this, ce.Melvadex772ErrorMessage, MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Create a visual for the top half of the fixed document.
        /// </summary>
        /// <returns>Summary Report Model</returns>
        public SummaryReportModel CreateFirstVisual(bool firstPage, double listHeight)
        {
            // Each call creates a new report control, which is returned even when filling it
            // fails. In that case it is partly filled, and reportCount is unchanged if the failure
            // came before it was updated.
            SummaryReportModel objSummaryMode = new SummaryReportModel();
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                IEnumerable functionItems = lstFunctions.ItemsSource;
                XElement documentElements = new XElement("ReportSource");
                int listSize = (int)(listHeight / 40);   // By this count , we can identify the number of functions for a page.
                // On the first page, i counts the functions placed and stops at listSize, for
                // example 18 for a list height of 756. It then becomes the new reportCount.
                int i = 0;
                if (firstPage)
                {
                    // With a listSize of 0 or less, i never equals it after the increment, so the
                    // first page then takes every function.
                    foreach (XElement function in functionItems)
                    {
                        // Each bound function already has a parent, so Add places a copy in
                        // documentElements. The report shows a snapshot, and nothing done to it
                        // reaches lstFunctions.
                        documentElements.Add(function);
                        i++;
                        if (i == listSize)
                            break;
                    }
                }
                else
                {
                    // On later pages the first branch skips functions until i passes reportCount.
                    // With reportCount 18, functions 0 to 17 raise i to 18, and function 18 raises
                    // it to 19 and is the first one taken.
                    int functionCount = 0;
                    foreach (XElement function in functionItems)
                    {
                        if (i <= reportCount)
                            i++;
                        // Later pages take listSize functions, e.g. 25 for a list height of
                        // 1006.
                        if (i > reportCount && functionCount < listSize)
                        {
                            documentElements.Add(function);
                            functionCount++;
                            i++;
                        }
                    }
                    // reportCount becomes the number of functions placed so far, e.g. 18 after a
                    // first page of 18 and 43 after a second page of 25.
                    i = reportCount + functionCount;
                }
                // The new count is stored only after the functions are collected, and
                // ProgrammingFixedDocument's loop reads it to decide whether another page is
                // needed.
                reportCount = i;
                // The report list binds to the copied Function elements. SelectedIndex -1 leaves
                // no row highlighted on the printout.
                objSummaryMode.lstFunction.ItemsSource = from functions in documentElements.Elements("Function")
                                                         select functions;
                objSummaryMode.lstFunction.SelectedIndex = -1;

                // Each page is stamped with the current time, formatted through
                // LocalizedStrings.CurrentLanguage.
                objSummaryMode.Date.Text = DateTime.Now.ToString(LocalizedStrings.CurrentLanguage);
                LoadLocalizedReportStrings(objSummaryMode);

                XElement presetprescaler;
                string Prescalervalue;
                string Preset1value;
                string Preset2value;
                string Preset3value;
                string ut1value;
                string ut2value;
                string ut3value;
                // Only the first page carries the counter type, serial number, free text and a
                // single Settings row of presets, prescaler and user times. Blank boxes print as
                // 0, or 1 for the prescaler, and the boxes themselves are not changed.
                if (firstPage)
                {
                    objSummaryMode.txtCounterType.Text = lblCounterMode.Content.ToString();
                    objSummaryMode.txtDSN.Text = txtDSN.Text.ToString();
                    objSummaryMode.TXTfreetxtfieldtext.Text=txtFreetxtfield1.Text.ToString();
                    Prescalervalue = !string.IsNullOrEmpty(txtPrescaler.Text.Trim()) ? txtPrescaler.Text : "1";
                    Preset1value = !string.IsNullOrEmpty(txtPreset1.Text.Trim()) ? txtPreset1.Text : "0";
                    Preset2value = !string.IsNullOrEmpty(txtPreset2.Text.Trim()) ? txtPreset2.Text : "0";
                    Preset3value = !string.IsNullOrEmpty(txtPreset3.Text.Trim()) ? txtPreset3.Text : "0";
                    ut1value = !string.IsNullOrEmpty(txtUserTime1.Text.Trim()) ? txtUserTime1.Text : "0";
                    ut2value = !string.IsNullOrEmpty(txtUserTime2.Text.Trim()) ? txtUserTime2.Text : "0";
                    ut3value = !string.IsNullOrEmpty(txtUserTime3.Text.Trim()) ? txtUserTime3.Text : "0";
                    presetprescaler = new XElement("Counter", new XElement("Settings", new XAttribute("Preset1", Preset1value), new XAttribute("Preset2", Preset2value), new XAttribute("Preset3", Preset3value), new XAttribute("Prescaler", Prescalervalue), new XAttribute("UserTime1", ut1value), new XAttribute("UserTime2", ut2value), new XAttribute("UserTime3", ut3value)));
                    objSummaryMode.lstPresetPrescalar.ItemsSource = from setting in presetprescaler.Elements("Settings")
                                                                    select setting;
                }
                else
                {

                    // Later pages hide the details area and move the function list up to grid row
                    // 2.
                    objSummaryMode.ReportDetails.Visibility = Visibility.Hidden;
                    Grid.SetRow(objSummaryMode.stckFunction, 2);
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ce)
            {   // Handling of specific custom exception to log error.
                Logging.LogMessages(this, ce.Melvadex772ErrorMessage, MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
            return objSummaryMode;
        }

        /// <summary>
        /// Method to Load Localized Strings
        /// </summary>
        /// <param name="objSummaryModel">Parameter to hold the summary model Object</param>
        private void LoadLocalizedReportStrings(SummaryReportModel objSummaryModel)
        {
            // Relabels the new report's title, section captions and column headers. It reuses the
            // resource keys of the matching on-screen labels, so both follow the same language.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                objSummaryModel.lblTitle.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL99", objSummaryModel.lblTitle.Content.ToString());
                objSummaryModel.txtCounter.Text= LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL96", objSummaryModel.txtCounter.Text.ToString());
                objSummaryModel.txtPresetPrescaler.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL97", objSummaryModel.txtPresetPrescaler.Text.ToString());
                objSummaryModel.txtFunctionCode.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL98", objSummaryModel.txtFunctionCode.Text.ToString());
                objSummaryModel.txtDeviceSerialNumber.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL171", objSummaryModel.txtDeviceSerialNumber.Text.ToString());
                objSummaryModel.grdPrescaler.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL100", objSummaryModel.grdPrescaler.Header.ToString());
                objSummaryModel.grdPreset1.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL101", objSummaryModel.grdPreset1.Header.ToString());
                objSummaryModel.grdPreset2.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL102", objSummaryModel.grdPreset2.Header.ToString());
                objSummaryModel.grdPreset3.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL103", objSummaryModel.grdPreset3.Header.ToString());
                objSummaryModel.grdUserTime1.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL168", objSummaryModel.grdUserTime1.Header.ToString());
                objSummaryModel.grdUserTime2.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL169", objSummaryModel.grdUserTime2.Header.ToString());
                objSummaryModel.grdUserTime3.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL170", objSummaryModel.grdUserTime3.Header.ToString());
                objSummaryModel.grdCode.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL52", objSummaryModel.grdCode.Header.ToString());
                objSummaryModel.grdDisplayRow1.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL49", objSummaryModel.grdDisplayRow1.Header.ToString());
                objSummaryModel.grdFunctionName.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL105", objSummaryModel.grdFunctionName.Header.ToString());
                objSummaryModel.grdDisplayRow2.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL50", objSummaryModel.grdDisplayRow2.Header.ToString());
                objSummaryModel.grdValueDescription.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL104", objSummaryModel.grdValueDescription.Header.ToString());

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Method to assign the popup localised values for popup settings and assigning the event handlers for popups.
        /// </summary>
        private void PopUpLocalisationandSetEventHandlers()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Every row container must already be generated. A missing one ends the whole loop
                // in the catch, which leaves the later rows' popups unlocalised and without the
                // placement callback.
                for (int i = 0; i < lstFunctions.Items.Count; i++)
                {
                    ListViewItem container = (ListViewItem)lstFunctions.ItemContainerGenerator.ContainerFromIndex(i);
                    // The row presenter is found depth-first. Its child at index 3 is the
                    // ContentPresenter of the fourth column, whose cell template holds the popup
                    // named ValuesPopUp. Reordering the columns breaks this lookup here and in
                    // every method that repeats it.
                    GridViewRowPresenter presenter = this.FindVisualChild<GridViewRowPresenter>(container);
                    DependencyObject contentPresenter = VisualTreeHelper.GetChild(presenter, 3);
                    DataTemplate itemTemplate = (contentPresenter as ContentPresenter).ContentTemplate;
                    // FindName on the template, with this cell's presenter, resolves the popup
                    // instance that belongs to this row, not to the template in general.
                    Popup popup = (Popup)itemTemplate.FindName("ValuesPopUp", (FrameworkElement)contentPresenter);

                    // PlacePopup supplies the candidate positions each time this popup opens.
                    popup.CustomPopupPlacementCallback = PlacePopup;

                    ListView lvvalues = (ListView)popup.FindName("lstValues");

                    GridView gvvalues = (GridView)lvvalues.View;
                    // Columns 0 to 3 of the value list get localised headers. Column 3 is the one
                    // that ValuesPopUp_Opened widens or collapses for rule messages.
                    gvvalues.Columns[0].Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL117", gvvalues.Columns[0].Header.ToString());
                    gvvalues.Columns[1].Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL50", gvvalues.Columns[1].Header.ToString());
                    gvvalues.Columns[2].Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL104", gvvalues.Columns[2].Header.ToString());
                    gvvalues.Columns[3].Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL124", gvvalues.Columns[3].Header.ToString());
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Method to Highlight the item in popup list
        /// </summary>
        private void HighlightDefaultItemInPopup()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                for (int i = 0; i < lstFunctions.Items.Count; i++)
                {
                    ListViewItem container = (ListViewItem)lstFunctions.ItemContainerGenerator.ContainerFromIndex(i);
                    GridViewRowPresenter presenter = this.FindVisualChild<GridViewRowPresenter>(container);
                    DependencyObject contentPresenter = VisualTreeHelper.GetChild(presenter, 3);
                    DataTemplate itemTemplate = (contentPresenter as ContentPresenter).ContentTemplate;
                    Popup popup = (Popup)itemTemplate.FindName("ValuesPopUp", (FrameworkElement)contentPresenter);
                    ListView lvvalues = (ListView)popup.FindName("lstValues");
                   
                    XElement selectedFunction = (XElement)container.DataContext;
                    // Selects the popup row at the position given by CurrentValue, so value 2
                    // selects the third row. A non-numeric CurrentValue throws and stops the loop
                    // at that function.
                    lvvalues.SelectedIndex = Convert.ToInt32(selectedFunction.Attribute("CurrentValue").Value, CultureInfo.InvariantCulture);

                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Method which returns the child item of type requested.
        /// </summary>
        /// <typeparam name="childItem">Child Item typecast</typeparam>
        /// <param name="obj">Parameter to hold object</param>
        /// <returns>Child Item</returns>
        private childItem FindVisualChild<childItem>(DependencyObject obj)
           where childItem : DependencyObject
        {
            // Searches depth-first and returns the first descendant of the requested type or of a
            // type derived from it, testing each child before descending into it. Returns null
            // when none is found.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        /// <summary>
        /// Method which focuses on the Popup functions
        /// </summary>
        /// <param name="value">Boolean Value</param>
        private void FocusOnPop(bool value)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Works on the selected function row. Opening moves keyboard focus to the popup's
                // selected value row, and closing moves it back to the function row.
                ListViewItem container = (ListViewItem)lstFunctions.ItemContainerGenerator.ContainerFromIndex(lstFunctions.SelectedIndex);
                GridViewRowPresenter presenter = this.FindVisualChild<GridViewRowPresenter>(container);
                DependencyObject contentPresenter = VisualTreeHelper.GetChild(presenter, 3);
                DataTemplate itemTemplate = (contentPresenter as ContentPresenter).ContentTemplate;
                Popup popup = (Popup)itemTemplate.FindName("ValuesPopUp", (FrameworkElement)contentPresenter);
                popup.IsOpen = value;
                ListView selectedValues = (ListView)popup.FindName("lstValues");
                if (value)
                {
                    // Focus goes to the value row at the list's SelectedIndex, which
                    // HighlightDefaultItemInPopup and ValuesPopUp_Opened set from CurrentValue.
                    Keyboard.Focus((ListViewItem)selectedValues.ItemContainerGenerator.ContainerFromIndex(selectedValues.SelectedIndex));
                }
                else
                {
                    Keyboard.Focus(container);
                }
                // Gives the selected function row a blue border and a red background each time its
                // popup is opened or closed from the keyboard.
                container.BorderBrush = Brushes.Blue;
                container.Background = Brushes.Red;
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Method to Get the Framework Element by Name
        /// </summary>
        /// <typeparam name="T">Type to cast</typeparam>
        /// <param name="referenceElement">Parameter to hold the referenceElement</param>
        /// <param name="name">Parameter to hold the name</param>
        /// <returns>Framework Element</returns>
        public T GetFrameworkElementByName<T>(FrameworkElement referenceElement, string name) where T : FrameworkElement
        {
            // Searches depth-first for a FrameworkElement with the given Name whose exact type is
            // T, so a subclass does not match. Returns null when no element matches, including
            // when the last child searched was not a FrameworkElement.
            FrameworkElement child = null;
            for (Int32 i = 0; i < VisualTreeHelper.GetChildrenCount(referenceElement); i++)
            {
                child = VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
                if (child != null && child.Name == name && child.GetType() == typeof(T))
                {
                    break;
                }
                else if (child != null)
                {
                    child = GetFrameworkElementByName<T>(child, name);
                    // A match inside this child ends the search, so a later child does not
                    // replace it.
                    if (child != null)
                    {
                        break;
                    }
                }
            }
            return child as T;
        }

        /// <summary>
        /// Method to show the current Popup
        /// </summary>
        /// <param name="sender">Object</param>
        private void ShowCurrentPopup(object sender)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // This runs on preview mouse-down, so SelectedIndex still points at the previously
                // selected row. Hiding it first closes the old popup before the clicked row's
                // popup opens.
                HideCurrentPopup();
                ListViewItem container = (ListViewItem)sender;
                GridViewRowPresenter presenter = this.FindVisualChild<GridViewRowPresenter>(container);
                DependencyObject contentPresenter = VisualTreeHelper.GetChild(presenter, 3);
                DataTemplate itemTemplate = (contentPresenter as ContentPresenter).ContentTemplate;
                Popup popup = (Popup)itemTemplate.FindName("ValuesPopUp", (FrameworkElement)contentPresenter);
                // The popup that opens belongs to the clicked row, which is passed in as sender,
                // not necessarily to the selected one.
                popup.IsOpen = true;
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Method to Hide the current Popup
        /// </summary>
        private void HideCurrentPopup()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Closes only the selected row's popup, while HideAnyPop closes all the others.
                // With no selection or an ungenerated row, the lookup fails and the error is only
                // logged.
                ListViewItem container = (ListViewItem)lstFunctions.ItemContainerGenerator.ContainerFromIndex(lstFunctions.SelectedIndex);
                GridViewRowPresenter presenter = this.FindVisualChild<GridViewRowPresenter>(container);
                DependencyObject contentPresenter = VisualTreeHelper.GetChild(presenter, 3);
                DataTemplate itemTemplate = (contentPresenter as ContentPresenter).ContentTemplate;
                Popup popup = (Popup)itemTemplate.FindName("ValuesPopUp", (FrameworkElement)contentPresenter);
                popup.IsOpen = false;
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Method to Enable the Popup Values in list
        /// </summary>
        /// <param name="lvCurrentValueSet">Parameter to hold the ListView</param>
        private void EnableAllValues(ListView lvCurrentValueSet)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Resets every value row: clears its txtError text and enables it again, undoing
                // what the last ValuesPopUp_Opened set, so the rules are applied afresh on each
                // opening.
                for (int i = 0; i < lvCurrentValueSet.Items.Count; i++)
                {
                    // Each value row's container must be generated. A missing one throws, and the
                    // rows after it keep their old state.
                    ListViewItem container = (ListViewItem)lvCurrentValueSet.ItemContainerGenerator.ContainerFromIndex(i);
                    GridViewRowPresenter presenter = this.FindVisualChild<GridViewRowPresenter>(container);
                    TextBlock txterror = GetFrameworkElementByName<TextBlock>(presenter, "txtError");
                    txterror.Text = string.Empty;
                    container.IsEnabled = true;
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Returns true only when no box has a binding validation error and, in time-unit mode,
        /// every preset passes ValidateTimeUnit. Checking stops at the first failure. Defaults are
        /// applied first, so empty boxes are checked as 0, or 1 for the prescaler.
        /// </summary>
        public bool ValidatePresetPrescalerUserTimes()
        {
            // Also resets the captions and the preset MaxLength for the current time unit before
            // anything is checked.
            InitializeDefaultValues();
            // Outside time-unit mode, the presets rely on the validation errors of their bindings.
            // In time-unit mode, their text is parsed directly.
            if (MelvadexConstants.CurrentTimeUnit != MelvadexConstants.TimeUnitHIndex)
            {
                if(Validation.GetErrors(txtPreset1).Count() != 0)
                    return false;
                if (Validation.GetErrors(txtPreset2).Count() != 0)
                    return false;
                if (Validation.GetErrors(txtPreset3).Count() != 0)
                    return false;
            }
            else
            {
                // A part that is not a number makes Convert.ToInt32 throw inside ValidateTimeUnit,
                // and no catch here stops it from reaching the caller.
                if (ValidateTimeUnit(txtPreset1.Text) == false)
                    return false;
                if (ValidateTimeUnit(txtPreset2.Text) == false)
                    return false;
                if (ValidateTimeUnit(txtPreset3.Text) == false)
                    return false;
            }

            // The prescaler and the user times are checked only through binding validation errors,
            // whatever the time unit.
            if (Validation.GetErrors(txtPrescaler).Count() != 0)
                return false;
            if (Validation.GetErrors(txtUserTime1).Count() != 0)
                return false;
            if (Validation.GetErrors(txtUserTime2).Count() != 0)
                return false;
            if (Validation.GetErrors(txtUserTime3).Count() != 0)
                return false;
            return true;
        }
        /// <summary>
        /// Method to initialise default values
        /// </summary>
        private void InitializeDefaultValues()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                AssignPresetPrescalerValues();
                AssignUserTimeValues();
              
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Using ValidateTimeUnit method we will get whether the entered time unit is valid or not.
        /// </summary>
        /// <param name="timeUnit">Time unit text in the form hh:mm:ss</param>
        /// <returns>True if the time unit is valid</returns>
        private bool ValidateTimeUnit(string timeUnit)
        {
            // Accepts text of at least 8 characters with at least three colon-separated parts,
            // whose first three are at most 99, 59 and 59. For example, 12:30:45 passes and
            // 12:60:00 fails. Extra parts are ignored, and the length test runs before any
            // parsing, so 1:2:3 fails without being parsed.
            string [] time = timeUnit.Split(':');
            if (timeUnit.Length < 8 || time.Length < 3 || Convert.ToInt32(time[0]) > 99 || Convert.ToInt32(time[1]) > 59 || Convert.ToInt32(time[2]) > 59)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Method to set the value to function by double clicking or pressing Enter in list.
        /// </summary>
        /// <param name="sender">Parameter to hold the object</param>
        private void SetValueToFunction(object sender)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // sender is the value ListView inside a popup. The DataContext of its selected row
                // is a value element whose grandparent is the Function element being edited.
                ListView lvvalues = (ListView)sender;

                ListViewItem lvit = (ListViewItem)lvvalues.ItemContainerGenerator.ContainerFromIndex(lvvalues.SelectedIndex);
                // Nothing is changed when no row container is found for the selection or when the
                // row is disabled. A row is disabled when ValuesPopUp_Opened matched a Mandatory 1
                // rule for it.
                if (lvit != null && lvit.IsEnabled)
                {
                    XElement elementValue = (XElement)lvit.DataContext;
                    // The chosen value's Id is kept as text, compared below with "1", and passed
                    // to the decimal and prescaler updates.
                    string currentValue = elementValue.Attribute("Id").Value;

                    // Writes the choice straight into the bound XML, so the list, later snapshots
                    // and the transfer XML all see the new CurrentValue.
                    elementValue.Parent.Parent.SetAttributeValue("CurrentValue", currentValue);

                    // Ancestors("Functions") yields every Function sibling of the edited one, used
                    // below to apply defaults and to look up the decimal-point function.
                    IEnumerable<XElement> functions = elementValue.Ancestors("Functions").Elements("Function");
                    string currentFunction = elementValue.Parent.Parent.Attribute("Code").Value;

                    // The value list's parent is its popup, which is closed before any dialog can
                    // appear.
                    Popup popup = (Popup)lvvalues.Parent;
                    popup.IsOpen = false;
                    //Setting Default values for Preset Prescaler.
                    if (currentValue == "1" && currentFunction == "F0")
                    {
                        // Choosing 1 for F0 asks for OK or Cancel. OK copies every function's
                        // DefaultValue into its CurrentValue and reselects those values in all
                        // popups.
                        if (System.Windows.MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG15"), "Melvadex 772", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            foreach (XElement function in functions)
                            {
                                // Every function needs a DefaultValue. A missing one throws
                                // part-way through, and the functions already processed stay
                                // reset.
                                function.SetAttributeValue("CurrentValue", function.Attribute("DefaultValue").Value);
                            }
                            // Updates the selected value in every row's popup, not only the one
                            // just closed.
                            HighlightDefaultItemInPopup();
                        }
                        else
                        {
                            // Cancel selects the first value and writes CurrentValue 0 back,
                            // replacing the 1 written above.
                            lvvalues.SelectedIndex = 0;

                            elementValue.Parent.Parent.SetAttributeValue("CurrentValue", 0);
                        }
                    }

                    // Runs after any defaults are applied, so the decimal point is read from the
                    // final F2 or F13 value.
                    UpdateCurrentDecimalPointAndTimeUnit(currentValue, functions, currentFunction);

                    UpdatePrescalerTextBox(currentValue, functions, currentFunction);

                    // Returns keyboard focus to the selected function row once the popup is
                    // closed.
                    Keyboard.Focus((ListViewItem)lstFunctions.ItemContainerGenerator.ContainerFromItem(lstFunctions.SelectedItem));
                   
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Only F20 on the timer controls the prescaler: 0 locks it at 1, 1 unlocks it, and any
        /// other value leaves it unchanged. Choices for other functions on the timer leave it
        /// alone; on other counters it is always unlocked.
        /// </summary>
        private void UpdatePrescalerTextBox(string currentValue, IEnumerable<XElement> functions, string currentFunction)
        {

            if(MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
            {
                 if(currentFunction == "F20")
                {
                    // A non-numeric Id makes Convert.ToInt32 throw, and SetValueToFunction's catch
                    // logs it.
                    if(Convert.ToInt32(currentValue) == 0)
                    {
                        txtPrescaler.Text = "1";
                        txtPrescaler.IsEnabled = false;
                        MelvadexConstants.configurePrescaler = false;
                   }
                     // Any F20 value other than 0 or 1, for example 2, keeps the current lock
                     // state here, but a later SaveConfiguration unlocks the box for it.
                     if (Convert.ToInt32(currentValue) == 1)
                    {
                    txtPrescaler.IsEnabled = true;
                    MelvadexConstants.configurePrescaler = true;
                    }
                }
            }
            else
            {
                txtPrescaler.IsEnabled = true;
                MelvadexConstants.configurePrescaler = true;
            }

        }

        /// <summary>
        /// F2 sets the decimal point on the Timer and F13 sets it on the other counters, while F1
        /// sets the time unit on the Timer. Each stored value is the chosen Id plus one, so
        /// choosing 3 for F2 gives CurrentDecimalPoint 4, which readers turn back into 3 by
        /// subtracting one. Either change refreshes the box limits and defaults and shows a
        /// ValidationMessage.
        /// </summary>
        private void UpdateCurrentDecimalPointAndTimeUnit(string currentValue, IEnumerable<XElement> functions, string currentFunction)
        {
            if ((currentFunction == "F2" && MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer) || (currentFunction == "F13" && MelvadexConstants.CurrentCounter != (int)MelvadexConstants.Counter.Timer))
            {
                // Captions, preset MaxLength and defaults are refreshed for the new point, then a
                // ValidationMessage view is shown with its don't-show check box collapsed.
                MelvadexConstants.CurrentDecimalPoint = Convert.ToInt32(currentValue, CultureInfo.InvariantCulture) + 1;
                AssignPresetPrescalerValues();
                AssignUserTimeValues();
                ValidationMessage validationview = new ValidationMessage();
                validationview.chkDontShow.Visibility=Visibility.Collapsed;
                validationview.ShowView();
            }
            else if (currentFunction == "F1" && MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
            {
                // CurrentTimeUnit also becomes the Id plus one. When it equals TimeUnitHIndex, the
                // preset boxes switch to time entry, time validation and time key rules.
                MelvadexConstants.CurrentTimeUnit = Convert.ToInt32(currentValue, CultureInfo.InvariantCulture) + 1;
                AssignPresetPrescalerValues();
                AssignUserTimeValues();
                ValidationMessage validationview = new ValidationMessage();
                validationview.chkDontShow.Visibility = Visibility.Collapsed;
                validationview.ShowView();
            }
            // Whatever function was changed, CurrentDecimalPoint is then recomputed from the
            // current F2 on the Timer or F13 elsewhere, so it also follows values set by the F0
            // defaults. If that function is missing, First throws.
            if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
            {
                var decimalPointTimeUnit = functions.Where(decimalPoint => decimalPoint.Attribute("Code").Value == "F2");
                MelvadexConstants.CurrentDecimalPoint = Convert.ToInt32(decimalPointTimeUnit.Attributes("CurrentValue").First().Value, CultureInfo.InvariantCulture) + 1;
            }
            else
            {
                var decimalPointTimeUnit = functions.Where(decimalPoint => decimalPoint.Attribute("Code").Value == "F13");
                MelvadexConstants.CurrentDecimalPoint = Convert.ToInt32(decimalPointTimeUnit.Attributes("CurrentValue").First().Value, CultureInfo.InvariantCulture) + 1;
            }
        }

        /// <summary>
        /// This method is used to handle the events when keys are pressed whil selection
        /// changes in lstFunctions
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Key Event Args</param>
        private void lstFunctions_KeyDown(object sender, KeyEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                if (e.IsDown)
                {
                    // Escape or Left closes the selected row's popup and focuses the row. Enter or
                    // Right opens the popup and focuses its selected value. Other keys are
                    // ignored.
                    if (e.Key == Key.Escape || e.Key == Key.Left)
                    {
                        FocusOnPop(false);
                    }
                    else if (e.Key == Key.Enter || e.Key == Key.Right)
                    {
                        FocusOnPop(true);
                    }
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }


        /// <summary>
        /// Method which triggers when the lstfunctions are loaded
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Event Arguments</param>
        private void lstFunctions_Loaded(object sender, RoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Selects each row's current value in its popup, then localises with selection 0.
                // Both steps walk the row containers and need them to exist, which is why they run
                // from this handler.
                HighlightDefaultItemInPopup();
                LoadLocalizationStrings(0);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This method is used to handle the event when the application is deactiated.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">Event Arguments</param>
        void Current_Deactivated(object sender, EventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                HideCurrentPopup();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Method to Preview Mouse Left Button Down
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Event Arguments</param>
        void lstViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // e.Handled is left false, so the list still selects the pressed row after its
                // popup is opened.
                ShowCurrentPopup(sender);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This method is to focus the lstSelectedValues
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">eventArgs</param>
        private void ValuesPopUp_Opened(object sender, EventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // sender is the popup that just opened, and its value list is found by name inside
                // it.
                Popup pop = (Popup)sender;
                bool isErrorDisplay = false;
                ListView lvvalues = (ListView)pop.FindName("lstValues");
                GridView gvvalues = (GridView)lvvalues.View;
                // The value list's DataContext is the row's Function element. Its siblings supply
                // the current values of the functions that its Rules refer to.
                IEnumerable<XElement> functions = ((XElement)lvvalues.DataContext).Ancestors("Functions").Elements("Function");
                XElement currentFunction = (XElement)lvvalues.DataContext;
                // Each Rules/Value entry holds a dependent function code (Code), that function's
                // value that triggers it (RuleID), the value row it affects (ID), its kind
                // (Mandatory) and an ErrorDescription resource key.
                IEnumerable<XElement> functionDependencies = currentFunction.Elements("Rules");
                ListViewItem errorRow = null;
                string _currentFunctionCode = currentFunction.Attribute("Code").Value;
                // Only functions with Rules reset their rows through EnableAllValues. Functions
                // without rules just collapse column 3.
                if (functionDependencies.Count() != 0)
                {
                    EnableAllValues(lvvalues);
                    // The distinct function codes the rules mention. The join below keeps those
                    // present in the list, paired with their CurrentValue.
                    IEnumerable<string> functionDependenciesCodes = (from rule in functionDependencies.Elements("Value").Attributes("Code") select rule.Value).Distinct();
                    var joinedFunctions = from function in functions
                                          join dependentFunction in functionDependenciesCodes on function.Attribute("Code").Value equals dependentFunction.ToString()
                                          select new { Code = function.Attribute("Code").Value, CurrentValue = function.Attribute("CurrentValue").Value };
                    // sbError and errorCount accumulate across all dependent functions for
                    // Mandatory 5 rules, while sberrorMsg is rebuilt for each matched rule.
                    StringBuilder sbError = new StringBuilder();
                    int errorCount = 0;
                    foreach (var joinedFunction in joinedFunctions)
                    {
                        // For example, a rule with Code F3, RuleID 1 and ID 2 matches when F3's
                        // CurrentValue is 1, and it then targets the third value row of this
                        // popup.
                        var joinedErrorIDs = from rule in functionDependencies.Elements("Value").Where(valueRule => valueRule.Attribute("Code").Value == joinedFunction.Code && valueRule.Attribute("RuleID").Value == joinedFunction.CurrentValue)
                                             select new { ID = rule.Attribute("ID").Value, IsMandatory = rule.Attribute("Mandatory").Value };
                        if (joinedErrorIDs != null && joinedErrorIDs.Count() != 0)
                        {
                            isErrorDisplay = true;
                            foreach (var joinedErrorID in joinedErrorIDs)
                            {
                                // ID is used as a row index, so the value rows must be listed in
                                // Id order and their containers generated.
                                errorRow = (ListViewItem)lvvalues.ItemContainerGenerator.ContainerFromIndex(Convert.ToInt32(joinedErrorID.ID.ToString(), CultureInfo.InvariantCulture));
                                GridViewRowPresenter presenter = this.FindVisualChild<GridViewRowPresenter>(errorRow);
                                TextBlock txterrorMsg = GetFrameworkElementByName<TextBlock>(presenter, "txtError");
                                // The ErrorDescription texts of the rules matching this function,
                                // value and row. The first one is resolved as a resource key for
                                // the last line of the message.
                                IEnumerable<string> errors = from errorrule in functionDependencies.Elements("Value").Where(descriptionRule => descriptionRule.Attribute("RuleID").Value == joinedFunction.CurrentValue && descriptionRule.Attribute("Code").Value == joinedFunction.Code.ToString() && descriptionRule.Attribute("ID").Value == joinedErrorID.ID.ToString()) select errorrule.Attribute("ErrorDescription").Value;
                                StringBuilder sberrorMsg = new StringBuilder();
                                if (errorRow != null)
                                {
                                    // Mandatory 1 names both sides of the conflict, for example
                                    // F5=2 blocked by F3=1 between localised texts, and later
                                    // disables the row. Kinds 2, 3 and 4 add shorter texts, kind 5
                                    // is described above, and any other kind uses the generic
                                    // message.
                                    if (joinedErrorID.IsMandatory == "1")
                                    {
                                        sberrorMsg.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL126"));
                                        sberrorMsg.Append(_currentFunctionCode.ToString() + "=" + joinedErrorID.ID.ToString());
                                        sberrorMsg.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL127"));
                                        sberrorMsg.Append(joinedFunction.Code + "=" + joinedFunction.CurrentValue);
                                        sberrorMsg.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL140"));
                                        sberrorMsg.Append("\n" + LocalizedStrings.GetResourceValues(errors.ElementAt(0).ToString()));
                                    }
                                    else if (joinedErrorID.IsMandatory == "2")
                                    {
                                        sberrorMsg.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL128"));
                                        sberrorMsg.Append(joinedFunction.Code + "=" + joinedFunction.CurrentValue);

                                    }
                                    else if (joinedErrorID.IsMandatory == "3")
                                    {
                                        sberrorMsg.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL177"));
                                    }
                                    else if (joinedErrorID.IsMandatory == "4")
                                    {
                                        sberrorMsg.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL141"));
                                    }
                                    else if (joinedErrorID.IsMandatory == "5")
                                    {
                                        // Mandatory 5 text is collected in sbError across all
                                        // dependent functions. The first such rule puts only the
                                        // IDS_Melvadex_LBL141 text on its row. The second puts the
                                        // combined text of both rules on its row. Any later one
                                        // again adds only IDS_Melvadex_LBL141, while sbError keeps
                                        // growing.
                                        errorCount++;
                                        if (errorCount == 2)
                                        {
                                            sbError.Append("\n");
                                        }
                                        sbError.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL128"));
                                        sbError.Append(joinedFunction.Code + "=" + joinedFunction.CurrentValue);
                                        sbError.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL141"));
                                        sbError.Append("\n" + LocalizedStrings.GetResourceValues(errors.ElementAt(0).ToString()));
                                        if (errorCount == 2)
                                        {
                                            sberrorMsg = sbError;
                                        }
                                        else
                                        {
                                            sberrorMsg.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL141"));
                                        }
                                    }
                                    else
                                    {
                                        sberrorMsg.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL128"));
                                        sberrorMsg.Append(joinedFunction.Code + "=" + joinedFunction.CurrentValue);
                                        sberrorMsg.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL141"));
                                        sberrorMsg.Append("\n" + LocalizedStrings.GetResourceValues(errors.ElementAt(0).ToString()));
                                    }
                                    // Several rules can hit the same row, and their texts are
                                    // joined with newlines. EnableAllValues emptied every row at
                                    // the start, so nothing from an earlier opening remains.
                                    if (string.IsNullOrEmpty(txterrorMsg.Text))
                                    {
                                        txterrorMsg.Text = sberrorMsg.ToString();
                                    }
                                    else
                                    {
                                        txterrorMsg.Text = txterrorMsg.Text + "\n" + sberrorMsg.ToString();
                                    }
                                    // Only Mandatory 1 disables the row, which makes
                                    // SetValueToFunction ignore it. Every other kind leaves the
                                    // row selectable with its text shown.
                                    if (joinedErrorID.IsMandatory == "1")
                                    {
                                        errorRow.IsEnabled = false;
                                    }
                                    else
                                    {
                                        errorRow.IsEnabled = true;
                                    }
                                }
                            }
                            // A Width of NaN lets the error column size to its content. It is
                            // collapsed to 0 below only when no rule matched at all.
                            gvvalues.Columns[3].SetValue(GridViewColumn.WidthProperty, double.NaN);
                        }
                    }
                    if (!isErrorDisplay)
                    {
                        gvvalues.Columns[3].Width = 0;
                    }
                }
                else
                {
                    gvvalues.Columns[3].Width = 0;
                }
                // Selects the row at the position given by CurrentValue, relying on the same
                // Id-equals-position ordering. It runs on every opening, so the highlight follows
                // choices made in SetValueToFunction and resets to defaults.
                lvvalues.SelectedIndex = Convert.ToInt32(currentFunction.Attribute("CurrentValue").Value, CultureInfo.CurrentCulture);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// To restrict users from entering special characters apart from ':'
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Key Event Args</param>
        private void Presets_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Setting Handled blocks a key. In time-unit mode, Shift with Oem1 or OemPeriod passes
            // for the colon. In decimal mode, the decimal, period and comma keys pass. Ctrl+V, C
            // or X pass, while plain V, C and X are blocked. Digits, Back, Delete and Subtract
            // pass only without Shift. Navigation keys, Tab and OemMinus always pass. Everything
            // else is blocked. Pasted text is not filtered here.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                if ((e.KeyboardDevice.IsKeyDown(Key.LeftShift) || e.KeyboardDevice.IsKeyDown(Key.RightShift)) && (e.Key == Key.Oem1 || e.Key == Key.OemPeriod) && MelvadexConstants.CurrentTimeUnit == MelvadexConstants.TimeUnitHIndex)
                {
                    e.Handled = false; // Allow ':' to enter as data in Textbox for time unit
                }
                else if ((e.Key == Key.Decimal || e.Key == Key.OemPeriod || e.Key == Key.OemComma) && MelvadexConstants.CurrentTimeUnit != MelvadexConstants.TimeUnitHIndex)
                {
                    e.Handled = false;
                }
                else if (e.Key == Key.V || e.Key == Key.C || e.Key == Key.X)
                {
                    if (e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl))
                    {
                        e.Handled = false;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
                else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.End || e.Key == Key.Home || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Tab || e.Key == Key.OemMinus || e.Key == Key.Subtract)
                {
                    if (e.Key == Key.End || e.Key == Key.Home || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Tab || e.Key == Key.OemMinus)
                    {
                        e.Handled = false;
                    }
                    else if (!e.KeyboardDevice.IsKeyDown(Key.LeftShift) && !e.KeyboardDevice.IsKeyDown(Key.RightShift))
                    {
                        e.Handled = false;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
                else
                {
                    e.Handled = true;
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Custom placement callback for popup placement.
        /// </summary>
        /// <param name="popupSize">Popup size</param>
        /// <param name="targetSize">Target size</param>
        /// <param name="offset">Offset</param>
        /// <returns>Popup array</returns>
        public CustomPopupPlacement[] PlacePopup(Size popupSize, Size targetSize, Point offset)
        {

            // Offers two positions relative to the target's top-left corner: 35 units down on the
            // vertical axis first, then 10 right and 20 down on the horizontal axis. WPF takes the
            // first one that fits on screen.
            return new CustomPopupPlacement[]
            {
                new CustomPopupPlacement(new Point(0, 35), PopupPrimaryAxis.Vertical),
                new CustomPopupPlacement(new Point(10, 20), PopupPrimaryAxis.Horizontal) 
            };
        }

        /// <summary>
        /// To restrict users from entering special characters apart from decimals
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Key Event Args</param>
        private void Prescaler_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The same filter as for the presets, without the time-unit colon. Decimal separators
            // and Ctrl+V, C or X pass, digits, Back and Delete pass only without Shift, and
            // navigation keys and Tab always pass. Minus keys and everything else are blocked.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                if (e.Key == Key.Decimal || e.Key == Key.OemPeriod || e.Key == Key.OemComma) // Allow decimal separators in textbox 
                {
                    e.Handled = false;
                }
                else if (e.Key == Key.V || e.Key == Key.C || e.Key == Key.X)
                {
                    if (e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl)) //Shortcut keys for cut copy and paste with only in using numbers in textbox
                    {
                        e.Handled = false;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
                else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.End || e.Key == Key.Home || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Tab)
                {
                    if (e.Key == Key.End || e.Key == Key.Home || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Tab)
                    {
                        e.Handled = false;
                    }
                    else if (!e.KeyboardDevice.IsKeyDown(Key.LeftShift) && !e.KeyboardDevice.IsKeyDown(Key.RightShift))
                    {
                        e.Handled = false;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
                else
                {
                    e.Handled = true;
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// To restrict users from entering special characters apart from decimals
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Key Event Args</param>
        private void UserTimes_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Applies exactly the same key rules as Prescaler_PreviewKeyDown, to the user-time
            // boxes.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                if (e.Key == Key.Decimal || e.Key == Key.OemPeriod || e.Key == Key.OemComma)
                {
                    e.Handled = false;
                }
                else if (e.Key == Key.V || e.Key == Key.C || e.Key == Key.X)
                {
                    if (e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl))
                    {
                        e.Handled = false;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
                else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.End || e.Key == Key.Home || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Tab)
                {
                    if (e.Key == Key.End || e.Key == Key.Home || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Tab)
                    {
                        e.Handled = false;
                    }
                    else if (!e.KeyboardDevice.IsKeyDown(Key.LeftShift) && !e.KeyboardDevice.IsKeyDown(Key.RightShift))
                    {
                        e.Handled = false;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
                else
                {
                    e.Handled = true;
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Method which triggers when the left mouse button is double clicked on the Values List
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Event Arguments</param>
        private void lstValues_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // A double-click commits the value list's current selection, which is the row just
                // clicked.
                SetValueToFunction(sender);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// To allow function value to be assigned when Enter is pressed
        /// </summary>
        /// <param name="sender">Parameter to hold the object</param>
        /// <param name="e">Event Arguments</param>
        private void lstValues_KeyDown(object sender, KeyEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Enter commits the selected value. Marking it handled keeps the rest of its route
                // from reacting to the same key press.
                if (e.Key == Key.Enter)
                {
                    SetValueToFunction(sender);
                    e.Handled = true;
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Method which triggers when the list is scrolled
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Scroll Changed Arguments</param>

        private void lstFunctions_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // While the selected row's popup is open, any scroll brings that row back into
                // view, so the row the popup is attached to stays on screen.
                if (lstFunctions.SelectedItem != null)
                {
                    ListViewItem container = lstFunctions.ItemContainerGenerator.ContainerFromItem(lstFunctions.SelectedItem) as ListViewItem;
                    GridViewRowPresenter presenter = this.FindVisualChild<GridViewRowPresenter>(container);

                    DependencyObject contentPresenter = VisualTreeHelper.GetChild(presenter, 3);

                    DataTemplate itemTemplate = (contentPresenter as ContentPresenter).ContentTemplate;
                    Popup popup = (Popup)itemTemplate.FindName("ValuesPopUp", (FrameworkElement)contentPresenter);
                    if (popup.IsOpen)
                    {
                        lstFunctions.ScrollIntoView(lstFunctions.SelectedItem);
                    }
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This event is used to perform no action when mouse right button is pressed.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Mouse Button Arguments</param>
        private void lstFunctions_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Marking the right press handled stops the list's own right-button handling, such
                // as selecting the row under the pointer.
                e.Handled = true;
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Trims the box that raised the change. Setting Text raises TextChanged again, but the
        /// second pass finds the text already trimmed, assigns the same value and raises nothing
        /// more.
        /// </summary>
        private void txtPreset1_TextChanged(object sender, TextChangedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                TextBox txtbox = (TextBox)e.OriginalSource;
                txtbox.Text = txtbox.Text.Trim();
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Method which triggers when the programming Usercontrol is lost its focus.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">KeyboardFocusChangedEventArgs</param>

        private void ProgrammingUserControl_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Closes the selected row's popup when focus moves to an element whose type name
                // lacks "List", such as a TextBox. Moving into a ListView or ListViewItem, such as
                // the popup's value list, keeps it open, and so does a null NewFocus.
                if (e.NewFocus != null && !e.NewFocus.GetType().Name.Contains("List"))
                {
                    HideCurrentPopup();  // Outside control 
                }
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This method is called when the selected function changes.
        /// </summary>
        /// <param name="sender">Parameter Object</param>
        /// <param name="e">Selection Changed Event</param>

        private void lstFunctions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Once the list has loaded, every popup except the newly selected row's is closed.
                // Before loading, the row containers may not exist yet.
                if (lstFunctions.IsLoaded)
                {
                    HideAnyPop();
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Method which will hide the Popup.
        /// </summary>
        private void HideAnyPop()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                for (int i = 0; i < lstFunctions.Items.Count; i++)
                {
                    // The selected row is skipped, so a popup that the preview mouse handler just
                    // opened for it stays open.
                    if (i != lstFunctions.SelectedIndex)
                    {
                        ListViewItem container = (ListViewItem)lstFunctions.ItemContainerGenerator.ContainerFromIndex(i);
                        GridViewRowPresenter presenter = this.FindVisualChild<GridViewRowPresenter>(container);
                        DependencyObject contentPresenter = VisualTreeHelper.GetChild(presenter, 3);
                        DataTemplate itemTemplate = (contentPresenter as ContentPresenter).ContentTemplate;
                        Popup popup = (Popup)itemTemplate.FindName("ValuesPopUp", (FrameworkElement)contentPresenter);
                        popup.IsOpen = false;
                    }
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Method but trigger when the txtDSN is Text Changed
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Text Changed Event Arguments</param>
        private void txtDSN_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every edit, including changes made in code, copies the trimmed serial number into
            // DeviceSerialNo, which chkDSNread_Checked then tests.
            MelvadexConstants.DeviceSerialNo = txtDSN.Text.Trim();
        }

        /// <summary>
        /// Method which triggers when the chkDSNREad is checked.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RoutedEvent Arguments</param>
        private void chkDSNread_Checked(object sender, RoutedEventArgs e)
        {
            // Sets the read flag and asks subscribers to update TotalDevicesConnectedToSystem. It
            // accepts only exactly one device with a non-empty DeviceSerialNo. No device, more
            // than one, or a single device without a serial number each shows a message and undoes
            // the check.
            MelvadexConstants.IsReadDeviceSerialNumber = true;
            // The event runs its handlers synchronously, so the device count tested below is read
            // after every subscriber has run.
            CheckMultipleDevicesConnected();
            if (MelvadexConstants.TotalDevicesConnectedToSystem == 0)
            {
                MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL146"),
                LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK,
                  MessageBoxImage.Information);
                UncheckDSN();
            }
            else if (MelvadexConstants.TotalDevicesConnectedToSystem > 1)
            {
                MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG59"),
                LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK,
                  MessageBoxImage.Information);
                UncheckDSN();
            }
            else if (MelvadexConstants.TotalDevicesConnectedToSystem == 1 && string.IsNullOrEmpty(MelvadexConstants.DeviceSerialNo))
            {
                MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG61"),
                LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK,
                  MessageBoxImage.Information);
                UncheckDSN();

            }
            else
            {
                // The serial number is shown read-only. Assigning it raises txtDSN_TextChanged,
                // which writes the trimmed value back into DeviceSerialNo.
                txtDSN.Text = MelvadexConstants.DeviceSerialNo;
                txtDSN.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Method to Uncheck the DSN
        /// </summary>
        private void UncheckDSN()
        {
            // Clearing the check box raises chkDSNread_Unchecked, which repeats these resets.
            // Either way the box ends up editable, with its text selected and focused.
            chkDSNRead.IsChecked = false;
            MelvadexConstants.IsReadDeviceSerialNumber = false;
            txtDSN.IsEnabled = true;
            txtDSN.IsReadOnly = false;
            txtDSN.Select(0, txtDSN.Text.Length);
            txtDSN.Focus();
        }

        /// <summary>
        /// Method Which Triggers when the chkDSNRead got unchecked.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Event Arguments</param>
        private void chkDSNread_Unchecked(object sender, RoutedEventArgs e)
        {
            MelvadexConstants.IsReadDeviceSerialNumber = false;
            txtDSN.IsReadOnly = false;
            txtDSN.IsEnabled = true;
            txtDSN.Select(0, txtDSN.Text.Length);
            txtDSN.Focus();
        }

        /// <summary>
        /// Method which check whether the Multiple devices connected to system or not
        /// </summary>
        private void CheckMultipleDevicesConnected()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Subscriber exceptions are logged here and not rethrown, so chkDSNread_Checked
                // goes on with whatever device count has been set.
                CheckDevicesConnected(this, new EventArgs());
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ce)
            {   // Handling of specific custom exception to log error.
                Logging.LogMessages(this, ce.Melvadex772ErrorMessage, MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Method which triggers when the Key is Pressed
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Key Event Arguments</param>
        private void txtPreset1_KeyDown(object sender, KeyEventArgs e)
        {

        }
        /// <summary>
        /// Shows a ValidationMessage view with its don't-show box already checked, but only while
        /// IsShowMessageValidation is set. The preset GotFocus handlers test the same flag before
        /// calling.
        /// </summary>
        private void ShowValidationMessage()
        {
            if (MelvadexConstants.IsShowMessageValidation)
            {
                ValidationMessage dontshow = new ValidationMessage();  
                dontshow.chkDontShow.IsChecked=true;
                dontshow.ShowView();
            }


        }



        /// <summary>
        /// Method which triggers when the Text Box lost its focus.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Routed Event Arguments</param>
        private void txtPreset1_LostFocus(object sender, RoutedEventArgs e)
        {
            // A box left empty or holding only spaces becomes 0. e.OriginalSource is the box that
            // lost focus, so one handler can serve several boxes.
            if (string.IsNullOrEmpty(((TextBox)e.OriginalSource).Text.Trim()))
            {
                ((TextBox)e.OriginalSource).Text = "0";
            }
       }



        /// <summary>
        /// Method which will trigger when the text box lost its focus.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Routed Event Arguements</param>
        private void txtPrescaler_LostFocus(object sender, RoutedEventArgs e)
        {
            // A blank prescaler becomes 1. The text then goes through PrescalerConversion, and a
            // point is inserted DefaultPrescalerDecimalPosition characters from the end, so a
            // result of 1000 with a position of 3 would show 1.000. A shorter result makes Insert
            // throw, and this handler has no catch.
            if (string.IsNullOrEmpty(((TextBox)e.OriginalSource).Text.Trim()))
            {
                ((TextBox)e.OriginalSource).Text = "1";
            }
            string presVal = DecimalPointConverter.PrescalerConversion(txtPrescaler.Text);
            txtPrescaler.Text = presVal.Insert(presVal.Length - MelvadexConstants.DefaultPrescalerDecimalPosition, ".");

        }


        /// <summary>
        /// Method to Update the Preset Values
        /// </summary>
        public void UpdatePresetValues()
        {
            // Checks, in decimal mode with a prescaler above 1, whether each preset fits the
            // prescaler. If any does not, it proposes rounded-up values in a Yes/No dialog. Yes
            // writes them into the boxes, and No keeps the typed ones.
            // IsUpdatedPresetPrescalerValues records the outcome, and it is set true whenever no
            // check is needed.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // In time-unit mode no check is made, and the flag is set true straight away.
                if (MelvadexConstants.CurrentTimeUnit != MelvadexConstants.TimeUnitHIndex)
                {
                    // The prescaler keeps its fraction, with a comma read as a point. The presets
                    // have their separator removed, so 12.50 and 12,50 both become 1250 and are
                    // compared as whole digit strings.
                    double prescaler = txtPrescaler.Text.Contains(',') ? double.Parse(txtPrescaler.Text.Replace(",", "."), CultureInfo.InvariantCulture) : double.Parse(txtPrescaler.Text, CultureInfo.InvariantCulture);
                    double preset1 = txtPreset1.Text.Contains(',') ? double.Parse(txtPreset1.Text.Replace(",", ""), CultureInfo.InvariantCulture) : double.Parse(txtPreset1.Text.Replace(".", ""), CultureInfo.InvariantCulture);
                    double preset2 = txtPreset2.Text.Contains(',') ? double.Parse(txtPreset2.Text.Replace(",", ""), CultureInfo.InvariantCulture) : double.Parse(txtPreset2.Text.Replace(".", ""), CultureInfo.InvariantCulture);
                    double preset3 = txtPreset3.Text.Contains(',') ? double.Parse(txtPreset3.Text.Replace(",", ""), CultureInfo.InvariantCulture) : double.Parse(txtPreset3.Text.Replace(".", ""), CultureInfo.InvariantCulture);
                    // A prescaler of 1 or less accepts every preset.
                    if (prescaler > 1)
                    {
                        // The dialog appears when any preset is neither a multiple of the
                        // prescaler, after rounding the remainder to CurrentDecimalPoint - 1
                        // places and comparing it with ConvertToDecimal's result for "0", nor
                        // equal to its truncated next multiple. For example, with prescaler 3 a
                        // preset of 1000 leaves 1 over and qualifies.
                        if (Math.Round(preset1 % prescaler, MelvadexConstants.CurrentDecimalPoint - 1) != Convert.ToDouble(DecimalPointConverter.ConvertToDecimal("0", MelvadexConstants.CurrentDecimalPoint - 1), CultureInfo.InvariantCulture) && (int)((int)(preset1 / prescaler + 1) * prescaler) != preset1 || Math.Round(preset2 % prescaler, MelvadexConstants.CurrentDecimalPoint - 1) != Convert.ToDouble(DecimalPointConverter.ConvertToDecimal("0", MelvadexConstants.CurrentDecimalPoint - 1), CultureInfo.InvariantCulture) && (int)((int)(preset2 / prescaler + 1) * prescaler) != preset2 || Math.Round(preset3 % prescaler, MelvadexConstants.CurrentDecimalPoint - 1) != Convert.ToDouble(DecimalPointConverter.ConvertToDecimal("0", MelvadexConstants.CurrentDecimalPoint - 1), CultureInfo.InvariantCulture) && (int)((int)(preset3 / prescaler + 1) * prescaler) != preset3)
                        {
                            // All three presets go through CalculatePresetValue, which leaves
                            // those that already fit unchanged. For example, 1000 with prescaler 3
                            // becomes 1002.
                            preset1 = CalculatePresetValue(prescaler, preset1);
                            preset2 = CalculatePresetValue(prescaler, preset2);
                            preset3 = CalculatePresetValue(prescaler, preset3);
                            String messageContent = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG56");

                            // Each proposed value is formatted with CurrentDecimalPoint - 1 as its
                            // decimal position, using a comma where the user typed one, and the
                            // values are joined with " / " between the two message texts.
                            if (txtPreset1.Text.Contains(','))
                            {
                                messageContent = messageContent + " " + DecimalPointConverter.ConvertToDecimal(preset1.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1).Replace('.', ',');
                            }
                            else
                            {
                                messageContent = messageContent + " " + DecimalPointConverter.ConvertToDecimal(preset1.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1);
                            }
                            if (txtPreset2.Text.Contains(','))
                            {
                                messageContent = messageContent + " / " + DecimalPointConverter.ConvertToDecimal(preset2.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1).Replace('.', ',');
                            }
                            else
                            {
                                messageContent = messageContent + " / " + DecimalPointConverter.ConvertToDecimal(preset2.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1);
                            }
                            if (txtPreset3.Text.Contains(','))
                            {
                                messageContent = messageContent + " / " + DecimalPointConverter.ConvertToDecimal(preset3.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1).Replace('.', ',');
                            }
                            else
                            {
                                messageContent = messageContent + " / " + DecimalPointConverter.ConvertToDecimal(preset3.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1);
                            }
                            messageContent = messageContent + ". " + LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG57");
                            MessageBoxResult msgResult = MessageBox.Show(messageContent, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.YesNo, MessageBoxImage.Information);
                            // Yes writes the proposals into the boxes in that same format and sets
                            // IsUpdatedPresetPrescalerValues. No clears the flag and puts focus
                            // back in the first preset box.
                            if (msgResult.Equals(MessageBoxResult.Yes))
                            {
                                txtPreset1.Text = txtPreset1.Text.Contains(',') ? DecimalPointConverter.ConvertToDecimal(preset1.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1).Replace('.', ',') : DecimalPointConverter.ConvertToDecimal(preset1.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1);
                                txtPreset2.Text = txtPreset2.Text.Contains(',') ? DecimalPointConverter.ConvertToDecimal(preset2.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1).Replace('.', ',') : DecimalPointConverter.ConvertToDecimal(preset2.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1);
                                txtPreset3.Text = txtPreset3.Text.Contains(',') ? DecimalPointConverter.ConvertToDecimal(preset3.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1).Replace('.', ',') : DecimalPointConverter.ConvertToDecimal(preset3.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1);
                                MelvadexConstants.IsUpdatedPresetPrescalerValues = true;
                            }
                            else
                            {
                                MelvadexConstants.IsUpdatedPresetPrescalerValues = false;
                                txtPreset1.Focus();
                            }
                        }
                        else
                        {
                            MelvadexConstants.IsUpdatedPresetPrescalerValues = true;
                        }
                    }
                    else
                    {
                        MelvadexConstants.IsUpdatedPresetPrescalerValues = true;
                    }
                }
                else
                {
                    MelvadexConstants.IsUpdatedPresetPrescalerValues = true;
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                // A parse failure, for example an empty or non-numeric box, ends up here and
                // leaves IsUpdatedPresetPrescalerValues as it was before.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Calculates the preset value based on PreScaler
        /// </summary>
        /// <param name="preScalerValue">PreScaler Value</param>
        /// <param name="presetValue">Preset Value</param>
        /// <returns>Preset Value</returns>
        private double CalculatePresetValue(double preScalerValue, double presetValue)
        {
            // Applies the same test as UpdatePresetValues. When the test holds, the preset is
            // raised to the next multiple of the prescaler and truncated to an integer. For
            // example, 7 with prescaler 2.5 leaves 2 over, but (int)(2.8 + 1) * 2.5 = 7.5
            // truncates to 7, which equals the preset, so 7 is returned unchanged.
            if (preScalerValue > 1 && Math.Round(presetValue % preScalerValue, MelvadexConstants.CurrentDecimalPoint - 1) != Convert.ToDouble(DecimalPointConverter.ConvertToDecimal("0", MelvadexConstants.CurrentDecimalPoint - 1), CultureInfo.InvariantCulture) && (int)((int)(presetValue / preScalerValue + 1) * preScalerValue) != presetValue)
            {
                presetValue = (int)((int)(presetValue / preScalerValue + 1) * preScalerValue ); // Calculating preset value based on preScalar
            }
            return presetValue;
        }

        /// <summary>
        /// Method which triggers when the text box lost focus.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RoutedEvent Arguments</param>
        private void txtUserTime1_LostFocus(object sender, RoutedEventArgs e)
        {
            // A blank user-time box becomes 0 when it loses focus, as the preset boxes do.
            if (string.IsNullOrEmpty(((TextBox)e.OriginalSource).Text.Trim()))
            {
                ((TextBox)e.OriginalSource).Text = "0";
            }
        }

        /// <summary>
        /// Method to PreviewKeyDownEvent
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Keyboards EventArgs</param>
        private void txtDSN_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Digits, Back and Delete pass only without Shift, navigation keys and Tab always
            // pass, and Ctrl+V, C or X pass. Every other key, including decimal separators and
            // minus, is blocked. Typing is limited to digits, but pasted text is not filtered.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                if (e.Key == Key.V || e.Key == Key.C || e.Key == Key.X)
                {
                    if (e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) || e.KeyboardDevice.IsKeyDown(Key.RightCtrl))
                    {
                        e.Handled = false;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
                else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.End || e.Key == Key.Home || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Tab)
                {
                    if (e.Key == Key.End || e.Key == Key.Home || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Tab || e.Key == Key.OemMinus)
                    {
                        e.Handled = false;
                    }
                    else if (!e.KeyboardDevice.IsKeyDown(Key.LeftShift) && !e.KeyboardDevice.IsKeyDown(Key.RightShift))
                    {
                        e.Handled = false;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
                else
                {
                    e.Handled = true;
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {   // Handling to log general unexpected error message.
                Logging.LogMessages(this, ex.Message, MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Method which triggers when the Text is changed in txtPrescaler textbox.
        /// </summary>
        /// <param name="sender">object</param>
        private void txtPrescaler_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((TextBox)e.OriginalSource).Text = ((TextBox)e.OriginalSource).Text.Trim();
        }

        /// <summary>
        /// Method which triggers when the text is changed in txtUserTime1 textbox.
        /// </summary>
        /// <param name="sender">object</param>
        private void txtUserTime1_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((TextBox)e.OriginalSource).Text = ((TextBox)e.OriginalSource).Text.Trim();
        }

        /// <summary>
        /// Method which triggers when the key is pressed onn txtPreset2 textbox.
        /// </summary>
        /// <param name="sender">object</param>
        private void txtPreset2_KeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Method which triggers when the key is pressed om txtpreset3 textbox.
        /// </summary>
        /// <param name="sender">Parameter to hold the sender</param>
        /// <param name="e">Event Argument</param>
        private void txtPreset3_KeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Method to get the preset xinteger length
        /// </summary>
        /// <param name="textboxtext">Preset Value</param>
        /// <returns>Preset Value</returns>
        private int GetPresetIntegerLength(string textboxtext)
        {
            // Counts the characters, minus one for a decimal separator and one for a minus sign.
            // For example, -12.5 gives 3 and 0. gives 1. A second separator, or a point and a
            // comma together, still counts as a character.
            int length = textboxtext.Length;
            if (textboxtext.Contains(".") || textboxtext.Contains(","))  // it takes value '0.' as well 
            {
                length = length - 1;
            }
            if (textboxtext.Contains("-"))  // By this we can neglect '-' symbol
            {
                length = length - 1;
            }
            return length;
        }

        /// <summary>
        /// Method to check the PreScaler text Box state.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Key Event Args</param>
        private void txtPrescaler_keydown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Method to check whether the text Box gets focous
        /// </summary>
        /// <param name="sender">Parameter to hold the object</param>
        /// <param name="e">Event Argument</param>
        private void txtPreset1_GotFocus(object sender, RoutedEventArgs e)
        {
            // Shows the ValidationMessage every time the box gains focus while
            // IsShowMessageValidation is set, and ShowValidationMessage checks the flag again.
            if(MelvadexConstants.IsShowMessageValidation)
            {
                ShowValidationMessage();
            }
        }

        /// <summary>
        /// Method to check whether the text box gets focused
        /// </summary>
        /// <param name="sender">Parameter to hold the object</param>
        /// <param name="e">Event Argument</param>
        private void txtPreset2_GotFocus(object sender, RoutedEventArgs e)
        {
            // Behaves the same as the first preset box on focus.
            if (MelvadexConstants.IsShowMessageValidation)
            {
                ShowValidationMessage();
            }
        }

        /// <summary>
        /// Method to check whether the text box gets focused
        /// </summary>
        /// <param name="sender">Parameter to hold the object</param>
        /// <param name="e">Event Argument</param>
        private void txtPreset3_GotFocus(object sender, RoutedEventArgs e)
        {
            // Behaves the same as the first preset box on focus.
            if (MelvadexConstants.IsShowMessageValidation)
            {
                ShowValidationMessage();
            }
        }
        #endregion 
    }
}

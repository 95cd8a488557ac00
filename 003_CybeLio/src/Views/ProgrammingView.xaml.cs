/*
 * Code-behind for a WPF user control that edits a counter device's function codes, three presets,
 * prescaler, three user times, free text and device serial number, and turns them into XML for
 * saving, transfer and printing. LoadFunctionCodes, OpenConfiguration and UpdateConfiguration bind
 * the list to live Function elements and fill the boxes, then store a SaveConfiguration snapshot
 * in OpenedConfiguration. Each row's fourth cell holds a popup of values: mouse and key handlers
 * open it, ValuesPopUp_Opened applies dependency rules, and SetValueToFunction writes the pick
 * back into the XML. Those picks also update the decimal point, time unit and prescaler lock,
 * which live in static fields of a shared constants class. Printing pages through the list by way
 * of the reportCount field, and most methods log exceptions as warnings instead of throwing.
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
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using Infrastructure.Constants;
using Infrastructure.Converters;
using Infrastructure.Services;
using Microsoft.Practices.Composite.Events;

namespace CybeLio.Views
{
    #region Class

    /// <summary>
    /// Interaction logic for ProgrammingView.xaml
    /// </summary>
    public partial class ProgrammingView : UserControl, IProgramming
    {
        #region Member Variables

        /// <summary>
        /// report count variable.
        /// </summary>
        private int reportCount;

        /// <summary>
        ///  represent the colletion of the openend configurations.
        /// </summary>
        private XElement openedConfiguration;

        #endregion

        #region Properties

        /// <summary>
        /// holds the opened configuration details 
        /// </summary>
        public XElement OpenedConfiguration
        {
            get
            {
                return openedConfiguration;
            }

            set
            {
                // Every load method assigns the SaveConfiguration result here, so the property
                // holds the view's state as it was just loaded, before any user edit.
                openedConfiguration = value;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Method to raise remove subscriptions event.
        /// </summary>
        private EventHandler<EventArgs> removeSubscriptions = (e, i) =>
        {
        };

        /// <summary>
        /// Event is raised when Remove Subscriptions.
        /// </summary>
        public event EventHandler<EventArgs> RemoveSubscriptions
        {
            add
            {
                // The backing delegate starts as an empty lambda, so raising it needs no
                // subscriber and outside code only adds or removes handlers through this accessor.
                removeSubscriptions += value;
            }

            remove
            {
                removeSubscriptions -= value;
            }
        }

        /// <summary>
        /// Method to raise CounterModeChange Event
        /// </summary>
        private EventHandler<DataEventArgs<int>> counterchange = (e, i) =>
        {
        };

        /// <summary>
        /// Event is raised when the counter mode changes
        /// </summary>
        public event EventHandler<DataEventArgs<int>> Counterchange
        {
            add
            {
                // Subscribers receive the numeric counter mode from AssignCounterModeLabel, which
                // raises this each time the caption is set, whether or not the mode changed.
                counterchange += value;
            }

            remove
            {
                counterchange -= value;
            }
        }

        /// <summary>
        /// Event is raised when Check Devices is connected
        /// </summary>
        public event EventHandler<EventArgs> CheckDevicesConnected
        {
            add
            {
                // Raised synchronously by CheckMultipleDevicesConnected; chkDSNread_Checked reads
                // the shared device count and serial right after the call returns, so whatever
                // subscribers store there decides the outcome.
                checkDevicesConnected += value;
            }

            remove
            {
                checkDevicesConnected -= value;
            }
        }

        /// <summary>
        /// Method to raise Check Devices is connected Event
        /// </summary>
        private EventHandler<EventArgs> checkDevicesConnected = (e, i) =>
        {
        };
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ProgrammingView()
        {
            // The skin is applied after InitializeComponent because it acts on the controls the
            // XAML creates. A failure in either step is logged as a warning and the constructor
            // still returns, so the control can exist without its skin.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                InitializeComponent();
                LoadSkin(ApplicationSettings.Skin);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Warning);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        #endregion

        #region IProgramming Methods

        /// <summary>
        /// method to load languages
        /// </summary>
        public void LoadLanguages()
        {
            // The selection is captured before the refresh because LoadLocalizationStrings
            // restores it by index afterwards and puts keyboard focus back on that row.
            int selectedIndex = lstFunctions.SelectedIndex;
            ICollectionView collectionview = CollectionViewSource.GetDefaultView(lstFunctions.ItemsSource);
            // Refreshing the default collection view rebuilds the list's view from its source, so
            // rows rendered from it are produced again after the language switch.
            collectionview.Refresh();
            ExtensionMethods.Refresh(this);
            LoadLocalizationStrings(selectedIndex);
        }

        /// <summary>
        /// method to load localization strings.
        /// </summary>
        public void LoadLocalizationStrings(int selectedIndex)
        {
            // Relabels the grid headers, preset and user time captions, serial number controls and
            // counter mode, then localizes each row's popup and wires row mouse handlers. It casts
            // and uses each row's container, so it is driven from lstFunctions_Loaded and
            // LoadLanguages once the list exists.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                expPresetPrescaler.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL97", expPresetPrescaler.Header.ToString());
                grdCode.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL52", grdCode.Header.ToString());
                grdDisplayLine1.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL49", grdDisplayLine1.Header.ToString());
                grFunctionName.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL105", grFunctionName.Header.ToString());
                grdDisplayLine2.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL50", grdDisplayLine2.Header.ToString());
                grdValueDescription.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL104", grdValueDescription.Header.ToString());
                // Besides captions, these two set the preset MaxLength for the current time unit
                // and fill empty preset, prescaler and user time boxes with 0 or 1.
                AssignPresetPrescalerValues();
                AssignUserTimeValues();
                txtblDSN.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL171", txtblDSN.Text);
                chkDSNRead.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL176", chkDSNRead.Content.ToString());
                // This raises Counterchange as a side effect, so Counterchange subscribers hear
                // the counter mode again after every language change.
                AssignCounterModeLabel();
                PopUpLocalisationandSetEventHandlers();
                //Adding a event to the window deactivate to close the popup, once however often
                //this method runs
                Application.Current.Deactivated -= new EventHandler(Current_Deactivated);
                Application.Current.Deactivated += new EventHandler(Current_Deactivated);

                // Removing the handler before adding it keeps exactly one
                // PreviewMouseLeftButtonDown subscription per row, however many times this method
                // runs for the same containers.
                for (int i = 0; i < lstFunctions.Items.Count; i++)
                {
                    ListViewItem item = (ListViewItem)lstFunctions.ItemContainerGenerator.ContainerFromIndex(i);
                    item.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(lstViewItem_PreviewMouseLeftButtonDown);
                    item.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(lstViewItem_PreviewMouseLeftButtonDown);
                }

                // The index passed in is put back and keyboard focus goes to that row's container,
                // so the user continues on the same function after relabeling.
                lstFunctions.SelectedIndex = selectedIndex;
                Keyboard.Focus((ListViewItem)lstFunctions.ItemContainerGenerator.ContainerFromIndex(selectedIndex));
                // The Windows Forms current cursor is set back to the default arrow once
                // relabeling is finished.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Warning);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// Method to load any skin changes
        /// </summary>
        /// <param name="skin">Skin settings</param>
        public void LoadSkin(string skin)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                Skins.LoadSkin(this);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Warning);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// This method is used to Get Function Codes XML
        /// </summary>
        /// <param name="functionCodeXml"> Function Codes XML</param>
        public void LoadFunctionCodes(XElement functionCodeXml)
        {
            // Binds a fresh set of function codes and records the loaded state. The list's items
            // are the Function elements of the passed XML themselves, so value picks in
            // SetValueToFunction write CurrentValue straight into that tree.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // A new function code set starts with an empty serial number, neither typed nor
                // read from the device.
                txtDSN.Text = string.Empty;
                MelvadexConstants.DeviceSerialNo = string.Empty;
                MelvadexConstants.IsReadDeviceSerialNumber = false;
                // The query is lazy: the list enumerates functionCodeXml each time it reads its
                // items, so later changes to that tree show up in the list.
                lstFunctions.ItemsSource = functionCodeXml.Elements("Functions").Elements("Function");
                // SaveConfiguration also sets the user times grid, the prescaler lock and
                // blank-box defaults for the current counter mode before building the snapshot
                // stored here.
                OpenedConfiguration = SaveConfiguration();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Warning);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// This method is used to Open Configuration
        /// </summary>
        /// <param name="configurationElement"> Configuration Element</param>
        public void OpenConfiguration(Dictionary<string, XElement> configurationElement)
        {
            // Fills the view from a saved configuration keyed by section name. The dictionary must
            // hold Functions, PresetPrescaler, UserTimes and FreeTextField with the child elements
            // read below; a missing key or element throws, the exception is logged, and boxes
            // filled before it keep their new text while later ones stay as they were.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                AssignCounterModeLabel();
                // An opened configuration starts with no serial number, as a new one does.
                MelvadexConstants.DeviceSerialNo = string.Empty;
                MelvadexConstants.IsReadDeviceSerialNumber = false;
                XElement functionCodes = configurationElement["Functions"];
                // AsEnumerable only changes the static type; the list still holds the live
                // Function elements of the passed tree.
                lstFunctions.ItemsSource = functionCodes.Elements("Function").AsEnumerable();
                XElement presetPrescaler = configurationElement["PresetPrescaler"];
                // The names read here (Preset1 to Preset3, Prescaler, UserTimes1 to UserTimes3 and
                // Text) are those SaveConfiguration writes, so a saved file comes back through
                // this method with the same text it was saved with.
                txtPreset1.Text = presetPrescaler.Element("Preset1").Value;
                txtPreset2.Text = presetPrescaler.Element("Preset2").Value;
                txtPreset3.Text = presetPrescaler.Element("Preset3").Value;
                txtPrescaler.Text = presetPrescaler.Element("Prescaler").Value;
                XElement userTimes = configurationElement["UserTimes"];
                txtUserTime1.Text = userTimes.Element("UserTimes1").Value;
                txtUserTime2.Text = userTimes.Element("UserTimes2").Value;
                txtUserTime3.Text = userTimes.Element("UserTimes3").Value;
                XElement freeTextField = configurationElement["FreeTextField"];
                txtFreetxtfield1.Text = freeTextField.Element("Text").Value;
                // This shared flag records that the current data came from a file.
                MelvadexConstants.IsFileOpened = true;
                OpenedConfiguration = SaveConfiguration();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Warning);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// This method is used to Update Configuration
        /// </summary>
        /// <param name="configurationElement"> Configuration Element</param>
        public void UpdateConfiguration(Dictionary<string, XElement> configurationElement)
        {
            // Fills the view from data read from a device. Unlike a saved file, presets arrive as
            // Preset0 to Preset2 and user times as UserTime1 to UserTime3, and the raw values go
            // through the decimal point converter before display. The serial number and free text
            // are not touched.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                AssignCounterModeLabel();
                XElement functionCodes = configurationElement["Functions"];
                lstFunctions.ItemsSource = functionCodes.Elements("Function").AsEnumerable();
                XElement presetPrescaler = configurationElement["PresetPrescaler"];

                // In the time-unit H mode the presets are converted as times; otherwise the
                // converter receives CurrentDecimalPoint - 1, which undoes the +1 stored by
                // UpdateCurrentDecimalPointAndTimeUnit: an F13 value of 2 is stored as 3 and
                // passed here as 2.
                if (MelvadexConstants.CurrentTimeUnit == MelvadexConstants.TimeUnitHIndex)
                {
                    txtPreset1.Text = DecimalPointConverter.ConvertReadDataToTimeUnit(presetPrescaler.Element("Preset0").Value);
                    txtPreset2.Text = DecimalPointConverter.ConvertReadDataToTimeUnit(presetPrescaler.Element("Preset1").Value);
                    txtPreset3.Text = DecimalPointConverter.ConvertReadDataToTimeUnit(presetPrescaler.Element("Preset2").Value);
                }
                else
                {
                    txtPreset1.Text = DecimalPointConverter.ConvertReadDataToDecimal(presetPrescaler.Element("Preset0").Value, (MelvadexConstants.CurrentDecimalPoint) - 1);
                    txtPreset2.Text = DecimalPointConverter.ConvertReadDataToDecimal(presetPrescaler.Element("Preset1").Value, (MelvadexConstants.CurrentDecimalPoint) - 1);
                    txtPreset3.Text = DecimalPointConverter.ConvertReadDataToDecimal(presetPrescaler.Element("Preset2").Value, (MelvadexConstants.CurrentDecimalPoint) - 1);
                }

                // The prescaler (4 decimals) is filled when the device sent it (a timer with F20
                // at 0 does not), and the user times (2 decimals) when enabled for the mode.
                // Otherwise the boxes keep their previous text.
                if (presetPrescaler.Element("Prescaler") != null)
                { txtPrescaler.Text = DecimalPointConverter.ConvertReadDataToDecimal(presetPrescaler.Element("Prescaler").Value, MelvadexConstants.DefaultPrescalerDecimalPosition); }

                // ConfigureUserTimes is read before this method's own SaveConfiguration call, so
                // it carries the value set by the previous SaveConfiguration run; after a
                // tachometer load it is false and the user time boxes keep their old text.
                if (MelvadexConstants.ConfigureUserTimes)
                {
                    XElement userTimes = configurationElement["UserTimes"];
                    txtUserTime1.Text = DecimalPointConverter.ConvertReadDataToDecimal(userTimes.Element("UserTime1").Value, MelvadexConstants.DefaultUserTimesDecimalPosition);
                    txtUserTime2.Text = DecimalPointConverter.ConvertReadDataToDecimal(userTimes.Element("UserTime2").Value, MelvadexConstants.DefaultUserTimesDecimalPosition);
                    txtUserTime3.Text = DecimalPointConverter.ConvertReadDataToDecimal(userTimes.Element("UserTime3").Value, MelvadexConstants.DefaultUserTimesDecimalPosition);
                }
                OpenedConfiguration = SaveConfiguration();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Warning);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// Method to build the function codes, preset prescaler and user times for transfer.
        /// </summary>
        /// <returns>Data Element</returns>
        public XElement TransferFunctionCodePresetPrescaler()
        {
            // Builds the XML sent to the device: a copy of the current counter's CounterMode from
            // Data\FunctionCodes.xml holding that file's first PresetPrescaler and UserTimes,
            // filled from the boxes, and the functions with code, value and read and write
            // commands. On an exception it logs and returns what was built, which can be a Device
            // element with only its Id.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            XElement devicesElement = null;
            try
            {
                IEnumerable functions = lstFunctions.ItemsSource;
                devicesElement = new XElement("Device", new XAttribute("Id", MelvadexConstants.CurrentDeviceID));
                XElement functionsElement = new XElement("Functions");
                foreach (XElement currentFunction in functions)
                {
                    XElement function = currentFunction;
                    // Each function is copied into a new element with CurrentValue renamed to
                    // Value; Code, CurrentValue, ReadCommand and WriteCommand must all exist on
                    // the source element, or reading Value throws.
                    function = new XElement("Function", new XAttribute("Code", function.Attribute("Code").Value), new XAttribute("Value", function.Attribute("CurrentValue").Value), new XAttribute("ReadCommand", function.Attribute("ReadCommand").Value), new XAttribute("WriteCommand", function.Attribute("WriteCommand").Value));
                    functionsElement.Add(function);
                }

                ////Apply the changes to preset prescaler
                XElement functionCodes = XmlHandler.LoadXmlData("Data\\FunctionCodes.xml");
                // Matches the Id attribute against the counter number written in invariant
                // culture, so counter 2 selects CounterMode Id="2". The query is lazy and is
                // evaluated again when it is added to the Device below.
                IEnumerable<XElement> counterModes = from node in functionCodes.Descendants("CounterMode") where node.Attribute("Id").Value == MelvadexConstants.CurrentCounter.ToString(CultureInfo.InvariantCulture) select node;
                // Empties the matched mode in the loaded copy, so only the parts added below end
                // up inside it; ElementAt(0) throws when no mode has that Id.
                counterModes.ElementAt(0).RemoveNodes();
                var presetPrescalerNodes = from node in functionCodes.Descendants("PresetPrescaler") select node;
                // ElementAt(0) takes the first PresetPrescaler in document order across the whole
                // file, not one searched under the matched mode; the same holds for UserTimes
                // below.
                XElement presetPrescalerNode = presetPrescalerNodes.ElementAt(0);
                // Box text is written trimmed and unconverted into the Value attributes of the
                // loaded copy.
                presetPrescalerNode.Element("Preset0").Attribute("Value").Value = txtPreset1.Text.Trim();
                presetPrescalerNode.Element("Preset1").Attribute("Value").Value = txtPreset2.Text.Trim();
                presetPrescalerNode.Element("Preset2").Attribute("Value").Value = txtPreset3.Text.Trim();
                presetPrescalerNode.Element("Prescaler").Attribute("Value").Value = txtPrescaler.Text.Trim();
                var userTimesNodes = from node in functionCodes.Descendants("UserTimes") select node;
                XElement userTimeNode = userTimesNodes.ElementAt(0);
                userTimeNode.Element("UserTime1").Attribute("Value").Value = txtUserTime1.Text.Trim();
                userTimeNode.Element("UserTime2").Attribute("Value").Value = txtUserTime2.Text.Trim();
                userTimeNode.Element("UserTime3").Attribute("Value").Value = txtUserTime3.Text.Trim();
                // In LINQ to XML an element that already has a parent is copied when added
                // elsewhere, so the Device receives its own CounterMode, and the
                // Element("CounterMode") calls below add to that copy.
                devicesElement.Add(counterModes);
                devicesElement.Element("CounterMode").Add(presetPrescalerNode);
                devicesElement.Element("CounterMode").Add(userTimeNode);
                devicesElement.Element("CounterMode").Add(functionsElement);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }

            return devicesElement;
        }

        /// <summary>
        /// This method is used to Print Summary Report
        /// </summary>
        /// <param name="printDialog"> Print Dialog</param>
        /// <returns>Report View</returns>
        public FixedDocument ProgrammingFixedDocument(System.Windows.Controls.PrintDialog printDialog)
        {
            // Builds a FixedDocument with as many pages as the function list needs; the first page
            // also carries the counter mode, serial number, free text and preset table.
            FixedDocument doc = null;
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                doc = new FixedDocument();
                double pageExtentWidth, pageExtentHeight, pageOriginWidth;
                Size fixedPageSize, printablePageSize;

                #region To find Printer Width and Height

                // The printer's imageable area sizes the page; if the queue or ticket cannot
                // supply capabilities, a US Letter page of 816 by 1056 device-independent units
                // (8.5 by 11 inches at 96 per inch) is used with no left offset.
                try
                {
                    PrintCapabilities pc = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
                    pageExtentWidth = pc.PageImageableArea.ExtentWidth;
                    pageExtentHeight = pc.PageImageableArea.ExtentHeight;
                    pageOriginWidth = pc.PageImageableArea.OriginWidth;
                    fixedPageSize = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
                    printablePageSize = new Size(pc.PageImageableArea.ExtentWidth, pc.PageImageableArea.ExtentHeight);
                }
                catch
                {
                    double letterWidth = 816;
                    double letterHeight = 1056;
                    pageExtentWidth = letterWidth;
                    pageExtentHeight = letterHeight;
                    pageOriginWidth = 0;
                    fixedPageSize = new Size(pageExtentWidth, pageExtentHeight);
                    printablePageSize = new Size(pageExtentWidth, pageExtentHeight);
                }
                #endregion

                // reportCount is shared with CreateFirstVisual: each call sets it to the number of
                // functions consumed so far, and this loop stops once it reaches the list count.
                // With an empty list no page is added.
                reportCount = 0;
                int functionCodeCount = lstFunctions.Items.Count;
                while (reportCount < functionCodeCount)
                {
                    SummaryReportModel summaryReportModel = null;
                    // The first page leaves 300 units for its header, later pages 50. With the
                    // Letter fallback, page 1 gets (1056 - 300) / 40 = 18 rows and later pages a
                    // budget of (1056 - 50) / 40 = 25, of which CreateFirstVisual adds up to 26.
                    // For 50 functions that is 18, then 26, then 6 rows: three pages.
                    if (reportCount == 0)
                        summaryReportModel = CreateFirstVisual(true, fixedPageSize.Height - 300);
                    else
                        summaryReportModel = CreateFirstVisual(false, fixedPageSize.Height - 50);

                    PageContent pageContent = new PageContent();
                    FixedPage fixedPage = new FixedPage();
                    ((System.Windows.Markup.IAddChild)pageContent).AddChild(fixedPage);
                    doc.Pages.Add(pageContent);
                    fixedPage.Width = fixedPageSize.Width;
                    fixedPage.Height = fixedPageSize.Height;
                    // The report is scaled into a Viewbox 20 units narrower than the page and
                    // shifted right by the imageable area's left origin; Fill stretches it on both
                    // axes.
                    Viewbox viewbox = new Viewbox();
                    viewbox.Width = fixedPageSize.Width - 20;
                    viewbox.Stretch = System.Windows.Media.Stretch.Fill;
                    viewbox.StretchDirection = StretchDirection.Both;
                    viewbox.Child = summaryReportModel;
                    FixedPage.SetLeft(viewbox, pageOriginWidth);
                    fixedPage.ContentBox = new Rect(0, 0, fixedPageSize.Width, fixedPageSize.Height);
                    fixedPage.Children.Add(viewbox);
                    // Measure, Arrange and UpdateLayout lay the page out now, because the page is
                    // built in code and is not hosted in any window that would lay it out.
                    fixedPage.Measure(fixedPageSize);
                    fixedPage.Arrange(new Rect(fixedPageSize));
                    fixedPage.UpdateLayout();
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Warning);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }

            // A failure inside the loop returns the document with the pages added before it.
            return doc;
        }

        /// <summary>
        /// Method to save a configuration.
        /// </summary>
        /// <returns>Data Element</returns>
        public XElement SaveConfiguration()
        {
            // Builds the saved-file form of the view (Device/CounterMode holding Functions,
            // PresetPrescaler, UserTimes and FreeTextField) and updates UI state on the way: the
            // user times grid and ConfigureUserTimes by counter mode, the prescaler lock by F20 on
            // the timer, and 0 or 1 in blank boxes. It also closes the selected row's popup.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            XElement devicesElement = null;
            try
            {
                // Only the tachometer turns user times off; every other counter mode turns them
                // on, and UpdateConfiguration reads the resulting flag on its next run.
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

                IEnumerable functions = lstFunctions.ItemsSource;
                // Whitespace-only free text is cleared in the box itself, so the box and the saved
                // Text element both end up empty.
                if (string.IsNullOrEmpty(txtFreetxtfield1.Text.Trim()))
                {
                    txtFreetxtfield1.Text = string.Empty;
                }

                // The CounterMode element starts with only its ID attribute; its four children are
                // added at the end, after the defaults below have been applied to the boxes.
                devicesElement = new XElement("Device", new XAttribute("ID", MelvadexConstants.CurrentDeviceID), new XElement("CounterMode", new XAttribute("ID", MelvadexConstants.CurrentCounter)));
                XElement functionsElement = new XElement("Functions");
                foreach (XElement currentFunction in functions)
                {
                    XElement function = currentFunction;
                    // Saved functions keep only Code and the current value, renamed to Value;
                    // display text and commands are left out.
                    function = new XElement("Function", new XAttribute("Code", function.Attribute("Code").Value), new XAttribute("Value", function.Attribute("CurrentValue").Value));
                    functionsElement.Add(function);
                }

                // On the timer, F20 = 0 forces the prescaler to 1 and locks the box; any
                // other value unlocks it. If F20 is missing, First throws and the element is
                // returned without its preset, user time and free text parts.
                if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
                {
                    // functionsElement is parented to a scratch element only for the F20 lookup;
                    // because it then has a parent, the later Add into CounterMode places a copy
                    // of it there.
                    XElement prescalerConfigureElement = new XElement("prescaler");
                    prescalerConfigureElement.Add(functionsElement);
                    IEnumerable<XElement> functions1 = prescalerConfigureElement.Descendants("Functions").Elements("Function");
                    IEnumerable<XElement> foundModes = from Functioncode in functions1 where Functioncode.Attribute("Code").Value == "F20" select Functioncode;
                    if (Convert.ToInt32(foundModes.Attributes("Value").First().Value) == 0)
                    {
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

                // Blank boxes get the defaults the two Assign methods use: 0 for presets and user
                // times, 1 for the prescaler. Unlike those methods, a whitespace-only box counts
                // as blank here.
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

                // These saved-file names (UserTimes1 to UserTimes3, Preset1 to Preset3) differ
                // from the device form used by UpdateConfiguration and
                // TransferFunctionCodePresetPrescaler (UserTime1 to UserTime3, Preset0 to
                // Preset2).
                XElement userTimes = new XElement("UserTimes", new XElement("UserTimes1", txtUserTime1.Text.Trim()), new XElement("UserTimes2", txtUserTime2.Text.Trim()), new XElement("UserTimes3", txtUserTime3.Text.Trim()));
                XElement presetPrescaler = new XElement("PresetPrescaler", new XElement("Preset1", txtPreset1.Text.Trim()), new XElement("Preset2", txtPreset2.Text.Trim()), new XElement("Preset3", txtPreset3.Text.Trim()), new XElement("Prescaler", txtPrescaler.Text.Trim()));
                if (string.IsNullOrEmpty(txtFreetxtfield1.Text.Trim()))
                {
                    txtFreetxtfield1.Text = string.Empty;
                }

                XElement freeTextField = new XElement("FreeTextField", new XElement("Text", txtFreetxtfield1.Text.Trim()));
                devicesElement.Element("CounterMode").Add(functionsElement);
                devicesElement.Element("CounterMode").Add(presetPrescaler);
                devicesElement.Element("CounterMode").Add(userTimes);
                devicesElement.Element("CounterMode").Add(freeTextField);
                // Closing the selected row's popup here means each load and save ends with that
                // value list closed.
                HideCurrentPopup();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }

            // After an exception the returned element can be partly built, or null if the failure
            // came before it was created.
            return devicesElement;
        }

        /// <summary>
        /// Method to Assign PresetPrescaler Values
        /// </summary>
        private void AssignPresetPrescalerValues()
        {
            // Relabels the preset and prescaler captions, sets the preset MaxLength for the time
            // unit and fills empty boxes; it runs on language change, before validation and after
            // F1, F2 or F13 changes.
            txtblPreset1.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL46", txtblPreset1.Text);
            txtblPreset2.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL47", txtblPreset2.Text);
            txtblPreset3.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL48", txtblPreset3.Text);
            txtblprescaler.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL45", txtblprescaler.Text);
            // In H mode the presets hold times, so they take CurrentTimeUnitMaxLength instead of
            // PresetMaxLength; existing text longer than the new limit is not cut here.
            if (MelvadexConstants.CurrentTimeUnit == MelvadexConstants.TimeUnitHIndex)
            {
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
            // Only a truly empty box is filled; a box holding spaces keeps them, since no Trim is
            // applied here.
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
        /// Method to Assign user time values
        /// </summary>
        private void AssignUserTimeValues()
        {
            #region User times
            // The user time captions are relabeled; as with the presets, only empty boxes are
            // filled with 0 below.
            txtblUserTime1.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL168", txtblUserTime1.Text);
            txtblUserTime2.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL169", txtblUserTime2.Text);
            txtblUserTime3.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL170", txtblUserTime3.Text);
            txtUserTime1.Text = txtUserTime1.Text;
            txtUserTime2.Text = txtUserTime2.Text;
            txtUserTime3.Text = txtUserTime3.Text;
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
            #endregion
        }

        /// <summary>
        /// Method to Remove Subscriptions.
        /// </summary>
        public void OnRemoveSubscriptions()
        {
            // Raises RemoveSubscriptions to all handlers added through the event; the field holds
            // its initial empty lambda, so the null check does not stop the call.
            if (removeSubscriptions != null)
            {
                removeSubscriptions(this, new EventArgs());
            }
        }

        #endregion

        #region Button Events Methods
        /// <summary>
        /// This method is used to Configure a Counter Mode Label
        /// </summary>
        private void AssignCounterModeLabel()
        {
            // Sets the counter mode caption from the shared counter number, with the enum name
            // passed along with the resource key, and then raises Counterchange with that number.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {

                // Any value matching none of the pulse counter, timer, tachometer and shift counter
                // gets the batch counter label.
                if (MelvadexConstants.CurrentCounter == Convert.ToInt32(MelvadexConstants.Counter.PulseCounter, CultureInfo.InvariantCulture))
                {
                    lblCounterMode.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10", MelvadexConstants.Counter.PulseCounter.ToString());
                }
                else if (MelvadexConstants.CurrentCounter == Convert.ToInt32(MelvadexConstants.Counter.Timer, CultureInfo.InvariantCulture))
                {
                    lblCounterMode.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", MelvadexConstants.Counter.Timer.ToString());
                }
                else if (MelvadexConstants.CurrentCounter == Convert.ToInt32(MelvadexConstants.Counter.Tachometer, CultureInfo.InvariantCulture))
                {
                    lblCounterMode.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", MelvadexConstants.Counter.Tachometer.ToString());
                }
                else if (MelvadexConstants.CurrentCounter == Convert.ToInt32(MelvadexConstants.Counter.ShiftCounter, CultureInfo.InvariantCulture))
                {
                    lblCounterMode.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13", MelvadexConstants.Counter.ShiftCounter.ToString());
                }
                else
                {
                    lblCounterMode.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14", MelvadexConstants.Counter.BatchCounter.ToString());
                }

                // Counterchange is raised on every call, even when the mode is unchanged, so its
                // subscribers have to accept repeated notices.
                if (counterchange != null)
                {
                    counterchange(this, new DataEventArgs<int>(MelvadexConstants.CurrentCounter));
                }

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Warning);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        #endregion

        #region Print Methods

        /// <summary>
        /// method to create the visual of one report page.
        /// </summary>
        /// <param name="firstPage">firstPage paramater sent.</param>
        /// <param name="listHeight">listHeight paramater sent.</param>
        /// <returns>report model</returns>
        public SummaryReportModel CreateFirstVisual(bool firstPage, double listHeight)
        {
            // Builds one report page from lstFunctions.ItemsSource, reading reportCount to learn
            // where the previous page stopped and updating it. Rows are taken as 40 units high, so
            // the row budget is listHeight / 40, truncated.
            SummaryReportModel objSummaryModel = new SummaryReportModel();
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                IEnumerable functions = lstFunctions.ItemsSource;
                XElement reportSource = new XElement("ReportSource");
                int reportLine = (int)(listHeight / 40);
                int reportedLineCount = 0;
                // The first page takes rows from the start of the list until the budget is reached
                // or the list ends.
                if (firstPage)
                {
                    foreach (var function in functions)
                    {
                        reportSource.Add((XElement)function);
                        reportedLineCount++;
                        if (reportedLineCount == reportLine)
                            break;
                    }
                }
                else
                {
                    // Later pages skip the reportCount rows already printed and then take rows
                    // while addedLineCount runs from 0 through the budget, so up to budget + 1
                    // rows.
                    int addedLineCount = 0;
                    foreach (var function in functions)
                    {
                        if (reportedLineCount < reportCount)
                        {
                            reportedLineCount++;
                        }
                        else if (addedLineCount <= reportLine)
                        {
                            reportSource.Add((XElement)function);
                            addedLineCount++;
                            reportedLineCount++;
                        }
                    }
                }

                // The next call starts after these rows; on later pages the count includes the
                // skipped rows, so it is the total consumed so far.
                reportCount = reportedLineCount;
                // Adding the Function elements to reportSource copies them, since they already
                // have a parent, so the report binds to copies and not to the edited list data.
                objSummaryModel.lstFunction.ItemsSource = reportSource.Elements("Function");
                objSummaryModel.lstFunction.SelectedIndex = -1;
                // The print date uses the current language's culture for formatting.
                objSummaryModel.Date.Text = DateTime.Now.ToString(LocalizedStrings.CurrentLanguage);
                LoadLocalizedReportStrings(objSummaryModel);

                // Only the first page gets the header data; blank boxes are shown as 0, or 1 for
                // the prescaler, without changing the boxes themselves.
                if (firstPage)
                {
                    objSummaryModel.txtCounterType.Text = lblCounterMode.Content.ToString();
                    objSummaryModel.txtDSN.Text = txtDSN.Text.ToString();
                    objSummaryModel.TXTfreetxtfieldtext.Text = txtFreetxtfield1.Text.ToString();

                    var tempTxtPrescaler = !string.IsNullOrEmpty(txtPrescaler.Text.Trim()) ? txtPrescaler.Text : "1";
                    var tempTxtPreset1 = !string.IsNullOrEmpty(txtPreset1.Text.Trim()) ? txtPreset1.Text : "0";
                    var tempTxtPreset2 = !string.IsNullOrEmpty(txtPreset2.Text.Trim()) ? txtPreset2.Text : "0";
                    var tempTxtPreset3 = !string.IsNullOrEmpty(txtPreset3.Text.Trim()) ? txtPreset3.Text : "0";
                    var tempTxtUserTime1 = !string.IsNullOrEmpty(txtUserTime1.Text.Trim()) ? txtUserTime1.Text : "0";
                    var tempTxtUserTime2 = !string.IsNullOrEmpty(txtUserTime2.Text.Trim()) ? txtUserTime2.Text : "0";
                    var tempTxtUserTime3 = !string.IsNullOrEmpty(txtUserTime3.Text.Trim()) ? txtUserTime3.Text : "0";
                    XElement presetPrescalerSettings = new XElement("Counter", new XElement("Settings", new XAttribute("Preset1", tempTxtPreset1), new XAttribute("Preset2", tempTxtPreset2), new XAttribute("Preset3", tempTxtPreset3), new XAttribute("Prescaler", tempTxtPrescaler), new XAttribute("UserTime1", tempTxtUserTime1), new XAttribute("UserTime2", tempTxtUserTime2), new XAttribute("UserTime3", tempTxtUserTime3)));
                    objSummaryModel.lstPresetPrescalar.ItemsSource = presetPrescalerSettings.Elements("Settings");
                }
                else
                {
                    // Later pages hide the details block and move the function table up to row 2
                    // of the report's grid.
                    objSummaryModel.ReportDetails.Visibility = Visibility.Hidden;
                    Grid.SetRow(objSummaryModel.stckFunction, 2);
                }

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Warning);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }

            return objSummaryModel;
        }

        /// <summary>
        /// Method to Load localized report strings for the label header
        /// </summary>
        /// <param name="objSummaryModel">>object to Summary model</param>
        private void LoadLocalizedReportStrings(SummaryReportModel objSummaryModel)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Each report caption is looked up with its XAML text passed along; several keys
                // are the same ones used for the on-screen headers.
                objSummaryModel.lblTitle.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL99", objSummaryModel.lblTitle.Content.ToString());
                objSummaryModel.txtCounter.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL96", objSummaryModel.txtCounter.Text.ToString());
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
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// Localisation of the items present in the popup
        /// </summary>
        private void PopUpLocalisationandSetEventHandlers()
        {
            // For each row, the fourth visual child of its GridViewRowPresenter is taken as the
            // cell whose template holds the ValuesPopUp popup; that popup gets the custom
            // placement and its four value-list column headers are localized.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                for (int i = 0; i < lstFunctions.Items.Count; i++)
                {
                    ListViewItem item = (ListViewItem)lstFunctions.ItemContainerGenerator.ContainerFromIndex(i);
                    GridViewRowPresenter presenter = FindVisualChild<GridViewRowPresenter>(item);
                    // Index 3 ties this lookup to the column layout in the XAML; the same chain of
                    // lookups is repeated in every popup helper below.
                    DependencyObject lastObject = VisualTreeHelper.GetChild(presenter, 3);
                    DataTemplate template = (lastObject as ContentPresenter).ContentTemplate;
                    Popup popup = (Popup)template.FindName("ValuesPopUp", lastObject as FrameworkElement);
                    popup.CustomPopupPlacementCallback = new CustomPopupPlacementCallback(PlacePopup);
                    ListView functionvalues = (ListView)popup.FindName("lstValues");
                    GridView gridValues = (GridView)functionvalues.View;
                    gridValues.Columns[0].Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL117", gridValues.Columns[0].Header.ToString());
                    gridValues.Columns[1].Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL50", gridValues.Columns[1].Header.ToString());
                    gridValues.Columns[2].Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL104", gridValues.Columns[2].Header.ToString());
                    gridValues.Columns[3].Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL124", gridValues.Columns[3].Header.ToString());
                }

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// method to highlight the default popup
        /// </summary>
        private void HighlightDefaultItemInPopup()
        {
            // Selects in each row's value list the entry at the index given by the function's
            // CurrentValue, so a value's Id must equal its position in the list: CurrentValue 2
            // selects the third entry.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                for (int i = 0; i < lstFunctions.Items.Count; i++)
                {
                    ListViewItem item = (ListViewItem)lstFunctions.ItemContainerGenerator.ContainerFromIndex(i);
                    GridViewRowPresenter presenter = FindVisualChild<GridViewRowPresenter>(item);
                    DependencyObject lastObject = VisualTreeHelper.GetChild(presenter, 3);
                    DataTemplate template = (lastObject as ContentPresenter).ContentTemplate;
                    Popup popup = (Popup)template.FindName("ValuesPopUp", lastObject as FrameworkElement);
                    ListView functionvalues = (ListView)popup.FindName("lstValues");
                    XElement function = (XElement)item.DataContext;
                    functionvalues.SelectedIndex = Convert.ToInt32(function.Attribute("CurrentValue").Value, CultureInfo.InvariantCulture);
                }

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// Find Valid Visual Child Item
        /// </summary>
        /// <typeparam name="childItem">child Item</typeparam>
        /// <param name="obj">DependencyObject object</param>
        /// <returns>Current Visual Item</returns>
        private childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            // Depth-first search returning the first descendant of the requested type: each child
            // is checked before its own children, earlier children before later ones, and null
            // comes back when nothing matches.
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
        /// Method to focus on the popup
        /// </summary>
        /// <param name="value">true value if focus is required</param>
        private void FocusOnPop(bool value)
        {
            // Opens or closes the selected row's popup and moves keyboard focus to match; called
            // from lstFunctions_KeyDown.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                ListViewItem item = (ListViewItem)lstFunctions.ItemContainerGenerator.ContainerFromIndex(lstFunctions.SelectedIndex);
                GridViewRowPresenter presenter = FindVisualChild<GridViewRowPresenter>(item);
                DependencyObject lastObject = VisualTreeHelper.GetChild(presenter, 3);
                DataTemplate template = (lastObject as ContentPresenter).ContentTemplate;
                Popup popup = (Popup)template.FindName("ValuesPopUp", lastObject as FrameworkElement);
                popup.IsOpen = value;
                ListView functionvalues = (ListView)popup.FindName("lstValues");
                // Opening focuses the popup's selected value row; closing focuses the function row
                // again.
                if (value)
                    Keyboard.Focus((ListViewItem)functionvalues.ItemContainerGenerator.ContainerFromIndex(functionvalues.SelectedIndex));
                else
                    Keyboard.Focus(item);
                // The row's border and background colours are set on every call, for opening and
                // closing alike.
                item.BorderBrush = Brushes.Blue;
                item.Background = Brushes.Red;
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// Method to find a framework element by name in the visual tree.
        /// </summary>
        /// <typeparam name="T">type of the element</typeparam>
        /// <param name="referenceElement">element to search in</param>
        /// <param name="name">name of the element</param>
        /// <returns>found element</returns>
        public T GetFrameworkElementByName<T>(FrameworkElement referenceElement, string name) where T : FrameworkElement
        {
            // Depth-first search by name in which the element's type must equal T exactly, so a
            // subclass of T with the right name is passed over.
            FrameworkElement foundFrameworkElement = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(referenceElement); i++)
            {

                foundFrameworkElement = VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
                if (foundFrameworkElement != null && foundFrameworkElement.Name == name && foundFrameworkElement.GetType() == typeof(T))
                {
                    break;
                }
                else if (foundFrameworkElement != null)
                {
                    // The search descends into each FrameworkElement child in turn;
                    // non-FrameworkElement children are skipped along with their subtrees.
                    foundFrameworkElement = (FrameworkElement)GetFrameworkElementByName<T>(foundFrameworkElement, name);
                    // A match inside this child ends the search, so a later child does not
                    // replace it.
                    if (foundFrameworkElement != null)
                    {
                        break;
                    }
                }
            }

            return foundFrameworkElement as T;
        }

        #endregion
        #region Popup Methods

        /// <summary>
        /// This method is used to Show Current Popup
        /// </summary>
        /// <param name="sender">Control's Source</param>
        private void ShowCurrentPopup(object sender)
        {
            // Closes the selected row's popup, then opens the clicked row's. It runs from a
            // preview mouse handler, before the list changes its selection, so the popup closed is
            // the one of the previous selection.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                HideCurrentPopup();
                ListViewItem item = (ListViewItem)sender;
                GridViewRowPresenter presenter = FindVisualChild<GridViewRowPresenter>(item);
                DependencyObject lastObject = VisualTreeHelper.GetChild(presenter, 3);
                DataTemplate template = (lastObject as ContentPresenter).ContentTemplate;
                Popup popup = (Popup)template.FindName("ValuesPopUp", lastObject as FrameworkElement);
                popup.IsOpen = true;
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// This method is used to Hide Current Popup
        /// </summary>
        private void HideCurrentPopup()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // With no row selected the index is -1, no container is found, the lookup throws
                // and the exception is only logged, so the call has no effect.
                ListViewItem item = (ListViewItem)lstFunctions.ItemContainerGenerator.ContainerFromIndex(lstFunctions.SelectedIndex);
                GridViewRowPresenter presenter = FindVisualChild<GridViewRowPresenter>(item);
                DependencyObject lastObject = VisualTreeHelper.GetChild(presenter, 3);
                DataTemplate template = (lastObject as ContentPresenter).ContentTemplate;
                Popup popup = (Popup)template.FindName("ValuesPopUp", lastObject as FrameworkElement);
                popup.IsOpen = false;
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }
        /// <summary>
        /// method to enable all values in the popup
        /// </summary>
        /// <param name="lvCurrentValueSet">all the values</param>
        private void EnableAllValues(ListView lvCurrentValueSet)
        {
            // Clears every value row's error text and re-enables it, so the rules applied in
            // ValuesPopUp_Opened start from a clean list each time the popup opens.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                for (int i = 0; i < lvCurrentValueSet.Items.Count; i++)
                {
                    ListViewItem item = (ListViewItem)lvCurrentValueSet.ItemContainerGenerator.ContainerFromIndex(i);
                    GridViewRowPresenter presenter = FindVisualChild<GridViewRowPresenter>(item);
                    TextBlock textBlock = GetFrameworkElementByName<TextBlock>(presenter, "txtError");
                    textBlock.Text = string.Empty;
                    item.IsEnabled = true;
                }

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        #endregion
        #region Validation methods

        /// <summary>
        /// Method to validate Preset Prescaler UserTimes.
        /// </summary>
        /// <returns>validated content</returns>
        public bool ValidatePresetPrescalerUserTimes()
        {
            // InitializeDefaultValues first fills empty boxes, so a blank field is validated as 0
            // or 1 rather than as empty text.
            InitializeDefaultValues();
            // The rules read the decimal point and time unit of the moment, so they run again here.
            foreach (TextBox textBox in new[] { txtPreset1, txtPreset2, txtPreset3, txtPrescaler, txtUserTime1, txtUserTime2, txtUserTime3 })
            {
                // GetBindingExpression returns null for a box whose Text is not bound, so each of
                // these seven boxes needs a Text binding for this loop to finish.
                textBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }

            // Outside H mode the presets are judged by their binding validation errors; in H mode
            // only ValidateTimeUnit decides, and preset binding errors are not consulted.
            if (MelvadexConstants.CurrentTimeUnit != MelvadexConstants.TimeUnitHIndex)
            {
                if (Validation.GetErrors(txtPreset1).Count() != 0)
                    return false;
                else if (Validation.GetErrors(txtPreset2).Count() != 0)
                    return false;
                else if (Validation.GetErrors(txtPreset3).Count() != 0)
                    return false;
            }
            else
            {
                if (ValidateTimeUnit(txtPreset1.Text) == false)
                    return false;
                else if (ValidateTimeUnit(txtPreset2.Text) == false)
                    return false;
                else if (ValidateTimeUnit(txtPreset3.Text) == false)
                    return false;
            }

            // The prescaler and user times are always checked through binding validation errors,
            // whatever the time unit.
            if (Validation.GetErrors(txtPrescaler).Count() != 0)
                return false;
            else if (Validation.GetErrors(txtUserTime1).Count() != 0)
                return false;
            else if (Validation.GetErrors(txtUserTime2).Count() != 0)
                return false;
            else if (Validation.GetErrors(txtUserTime3).Count() != 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Method to Initialize Default Values
        /// </summary>
        private void InitializeDefaultValues()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Called before validation so captions, MaxLength and defaults match the current
                // decimal point and time unit.
                AssignPresetPrescalerValues();
                AssignUserTimeValues();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// Method to check time unit.
        /// </summary>
        /// <param name="timeUnit">Time unit mode.</param>
        /// <returns>time unit validated</returns>
        private bool ValidateTimeUnit(string timeUnit)
        {
            // Splitting "12:30:45" gives the parts 12, 30 and 45, each within its limit, so the
            // text is accepted.
            string[] timeParts = timeUnit.Split(':');
            // Accepts hh:mm:ss with hours up to 99 and minutes and seconds up to 59, for example
            // "99:59:59". Text shorter than 8 characters or with fewer than three parts is
            // rejected before parsing; non-digit parts throw, and ValidatePresetPrescalerUserTimes
            // does not catch it.
            if (timeUnit.Length < 8 || timeParts.Length < 3 || Convert.ToInt32(timeParts[0]) > 99 || Convert.ToInt32(timeParts[1]) > 59 || Convert.ToInt32(timeParts[2]) > 59)
            {
                return false;
            }

            return true;
        }

        #endregion
        #region ListViewItem Methods

        /// <summary>
        /// This method is used to Set Value to function
        /// </summary>
        /// <param name="sender">Control's Source</param>
        private void SetValueToFunction(object sender)
        {
            // Applies the value chosen in a popup list. The row's DataContext is a value element
            // two levels below its Function element, so Parent.Parent is the Function whose
            // CurrentValue receives the chosen value's Id.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                ListView functionvalues = (ListView)sender;
                ListViewItem listviewitem = (ListViewItem)functionvalues.ItemContainerGenerator.ContainerFromIndex(functionvalues.SelectedIndex);

                // Without a selected container, or with a disabled row (an entry blocked by a
                // kind-1 rule in ValuesPopUp_Opened), the call does nothing and the popup stays
                // open.
                if (listviewitem != null)
                {
                    if (listviewitem.IsEnabled == true)
                    {
                        XElement selectedFunction = (XElement)listviewitem.DataContext;
                        string selectedValue = selectedFunction.Attribute("Id").Value;
                        selectedFunction.Parent.Parent.SetAttributeValue("CurrentValue", selectedValue);
                        // functions is a lazy query over the Function elements of the same
                        // Functions parent, evaluated again on each use, so later loops see the
                        // reset values.
                        IEnumerable<XElement> functions = selectedFunction.Ancestors("Functions").Elements("Function");
                        string currentFunction = selectedFunction.Parent.Parent.Attribute("Code").Value;
                        System.Windows.Controls.Primitives.Popup popup = (System.Windows.Controls.Primitives.Popup)functionvalues.Parent;
                        popup.IsOpen = false;
                        // Choosing 1 for F0 asks for confirmation: OK sets every function to its
                        // DefaultValue, Cancel puts F0 back to 0 and selects the first entry of
                        // its list.
                        if (selectedValue == "1" && currentFunction == "F0")
                        {
                            if (MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG15"), "Melvadex 772", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                            {
                                foreach (XElement function in functions)
                                {
                                    function.SetAttributeValue("CurrentValue", function.Attribute("DefaultValue").Value);
                                }

                                // The popups' selections are refreshed so each list shows its
                                // reset value.
                                HighlightDefaultItemInPopup();
                                // The time unit and the prescaler lock follow the reset F1 and
                                // F20 as when the user picks them.
                                foreach (XElement function in functions.Where(resetFunction => resetFunction.Attribute("Code").Value == "F1" || resetFunction.Attribute("Code").Value == "F20"))
                                {
                                    UpdateCurrentDecimalPointAndTimeUnit(function.Attribute("CurrentValue").Value, functions, function.Attribute("Code").Value);
                                    UpdatePrescalerTextBox(function.Attribute("CurrentValue").Value, functions, function.Attribute("Code").Value);
                                }
                            }
                            else
                            {
                                functionvalues.SelectedIndex = 0;
                                // SetAttributeValue stores the integer 0 as the text "0", matching
                                // the string values used elsewhere.
                                selectedFunction.Parent.Parent.SetAttributeValue("CurrentValue", 0);
                            }
                        }

                        // This runs after any F0 reset, so the decimal point is read back from
                        // the final values. The prescaler box state is set after that.
                        UpdateCurrentDecimalPointAndTimeUnit(selectedValue, functions, currentFunction);
                        UpdatePrescalerTextBox(selectedValue, functions, currentFunction);
                        // Focus returns to the selected function row after its popup has been
                        // closed above.
                        Keyboard.Focus((ListViewItem)lstFunctions.ItemContainerGenerator.ContainerFromItem(lstFunctions.SelectedItem));
                    }
                }

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// Method to enable or disable the prescaler text box.
        /// </summary>
        /// <param name="currentValue">Current Value</param>
        /// <param name="functions">Function Details</param>
        /// <param name="currentFunction">Function Code</param>
        private void UpdatePrescalerTextBox(string currentValue, IEnumerable<XElement> functions, string currentFunction)
        {
            // Outside the timer the prescaler is always editable.
            if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
            {
                // Only F20 affects the lock: 0 forces the prescaler to 1 and disables the box, 1
                // enables it, and any other F20 value leaves the box as it is.
                if (currentFunction == "F20")
                {
                    if (Convert.ToInt32(currentValue) == 0)
                    {
                        txtPrescaler.Text = "1";
                        txtPrescaler.IsEnabled = false;
                        MelvadexConstants.configurePrescaler = false;
                    }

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
        /// This method is used to Update Current DecimalPoint and Time Unit
        /// </summary>
        /// <param name="currentValue">Current Value</param>
        /// <param name="functions">Function Details</param>
        /// <param name="currentFunction">Function Code</param>
        private void UpdateCurrentDecimalPointAndTimeUnit(string currentValue, IEnumerable<XElement> functions, string currentFunction)
        {
            // && binds tighter than ||. This reads as (F2 on the timer) or (F13 in any other
            // mode), because the decimal-point function depends on the counter mode.
            if (currentFunction == "F2" && MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer || currentFunction == "F13" && MelvadexConstants.CurrentCounter != (int)MelvadexConstants.Counter.Timer)
            {
                // The picked value plus one is stored, so value 0 becomes decimal point 1; readers
                // subtract one again. Captions and MaxLength are then refreshed, and a
                // ValidationMessage window is shown with its opt-out box hidden.
                MelvadexConstants.CurrentDecimalPoint = Convert.ToInt32(currentValue, CultureInfo.InvariantCulture) + 1;
                AssignPresetPrescalerValues();
                AssignUserTimeValues();
                ValidationMessage vMessage = new ValidationMessage();
                vMessage.chkDontShow.Visibility = System.Windows.Visibility.Collapsed;
                vMessage.ShowView();
            }
            else if (currentFunction == "F1" && MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
            {
                // F1 on the timer sets the time unit the same way, value plus one, and that number
                // is compared with TimeUnitHIndex throughout the view.
                MelvadexConstants.CurrentTimeUnit = Convert.ToInt32(currentValue, CultureInfo.InvariantCulture) + 1;
                AssignPresetPrescalerValues();
                AssignUserTimeValues();
                ValidationMessage vMessage = new ValidationMessage();
                vMessage.chkDontShow.Visibility = System.Windows.Visibility.Collapsed;
                vMessage.ShowView();
            }

            // After any change the decimal point is read back from the current value of F2 or F13.
            // This keeps it in step even when some other function was changed. First throws if
            // that function is absent, and SetValueToFunction logs the exception.
            if (MelvadexConstants.CurrentCounter == (int)MelvadexConstants.Counter.Timer)
            {
                IEnumerable<XElement> foundModes = from decimalPoint in functions where decimalPoint.Attribute("Code").Value == "F2" select decimalPoint;
                MelvadexConstants.CurrentDecimalPoint = Convert.ToInt32(foundModes.Attributes("CurrentValue").First().Value, CultureInfo.InvariantCulture) + 1;
            }
            else
            {
                IEnumerable<XElement> foundModes = from decimalPoint in functions where decimalPoint.Attribute("Code").Value == "F13" select decimalPoint;
                MelvadexConstants.CurrentDecimalPoint = Convert.ToInt32(foundModes.Attributes("CurrentValue").First().Value, CultureInfo.InvariantCulture) + 1;
            }
        }
        #endregion

        #region Window Event Handler

        /// <summary>
        /// Binds the key press of function list 
        /// </summary>
        /// <param name="sender">object value provided</param>
        /// <param name="e">key event args value provided</param>
        private void lstFunctions_KeyDown(object sender, KeyEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Escape or Left closes the selected row's popup and returns focus to the row;
                // Return or Right opens it and focuses its selected value. The else pairs with the
                // inner if, so any other key does nothing here.
                if (e.IsDown)
                    if (e.Key == Key.Escape || e.Key == Key.Left)
                        FocusOnPop(false);
                    else if (e.Key == Key.Return || e.Key == Key.Right)
                        FocusOnPop(true);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// method to localize the control after loading the events.
        /// </summary>
        /// <param name="sender">object provided</param>
        /// <param name="e">routed event args provided</param> 
        private void lstFunctions_Loaded(object sender, RoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Runs once the rows have containers, which the popup helpers need: it first
                // selects each popup's current value, then localizes with row 0 selected.
                HighlightDefaultItemInPopup();
                LoadLocalizationStrings(0);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// binds the event for deactivation event of the window
        /// </summary>
        /// <param name="sender"> object provided</param>
        /// <param name="e">event args provided</param>
        private void Current_Deactivated(object sender, EventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // This handler is registered on the application in LoadLocalizationStrings, so
                // switching to another application closes the selected row's popup.
                HideCurrentPopup();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// event to show the popup on left click
        /// </summary>
        /// <param name="sender">object provided</param>
        /// <param name="e">event args provided</param>
        private void lstViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Opening in the preview phase makes a single click on any row show its value
                // list.
                ShowCurrentPopup(sender);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }
        #endregion

        #region Popup Event Handler

        /// <summary>
        /// BINDS THE METHOD TO OPEN POPUP EACH TIME.
        /// </summary>
        /// <param name="sender">object provided</param>
        /// <param name="e">event args provided</param>
        private void ValuesPopUp_Opened(object sender, EventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Rebuilds the error column of a value list each time its popup opens. Each
                // Rules/Value element names a function Code, a RuleID, an entry ID, a Mandatory
                // kind and an ErrorDescription key; a rule fires when the named function's
                // CurrentValue equals its RuleID, and it then marks entry ID of this list.
                var popUp = (System.Windows.Controls.Primitives.Popup)sender;
                bool displayError = false;
                ListView functionvalues = (ListView)popUp.FindName("lstValues");
                GridView gridView = (GridView)functionvalues.View;
                IEnumerable<XElement> functions = ((XElement)functionvalues.DataContext).Ancestors("Functions").Elements("Function");
                XElement currentFunction = (XElement)functionvalues.DataContext;
                // Only Rules elements directly under the current Function are used; a function
                // without them gets a hidden error column.
                IEnumerable<XElement> rules = currentFunction.Elements("Rules");
                ListViewItem listviewItem = null;
                string functionCode = currentFunction.Attribute("Code").Value;
                if (rules.Count() != 0)
                {
                    EnableAllValues(functionvalues);
                    // These are the distinct codes the rules refer to; the join yields each such
                    // function's code and current value and drops codes that match no function.
                    IEnumerable<string> functionDependency = rules.Elements("Value").Attributes("Code").Select(t => t.Value).Distinct();
                    var functionDependencyValues = functions.Join(functionDependency, function => function.Attribute("Code").Value, dependentFunction => dependentFunction.ToString(), (function, dependentFunction) => new { Code = function.Attribute("Code").Value, CurrentValue = function.Attribute("CurrentValue").Value });

                    StringBuilder popupText = new StringBuilder();
                    // errorPrinted counts kind-5 rules across all dependencies of this opening; it
                    // is local, so every opening starts at zero.
                    int errorPrinted = 0;
                    #region Validation of the errors of flags

                    foreach (var functionDependencyValue in functionDependencyValues)
                    {
                        // Example: with F5 at value 2, a rule with Code F5, RuleID 2 and ID 1
                        // fires and marks the second entry, index 1, of this list.
                        var errorDescriptionID = rules.Elements("Value").Where(rule => rule.Attribute("Code").Value == functionDependencyValue.Code && rule.Attribute("RuleID").Value == functionDependencyValue.CurrentValue).Select(rule => new { ID = rule.Attribute("ID").Value, IsMandatory = rule.Attribute("Mandatory").Value });
                        if (errorDescriptionID != null && errorDescriptionID.Count() != 0)
                        {
                            displayError = true;
                            foreach (var firedRule in errorDescriptionID)
                            {
                                // The fired rule's ID is used directly as the row index in this
                                // list.
                                listviewItem = (ListViewItem)functionvalues.ItemContainerGenerator.ContainerFromIndex(Convert.ToInt32(firedRule.ID.ToString(), CultureInfo.InvariantCulture));
                                GridViewRowPresenter presenter = FindVisualChild<GridViewRowPresenter>(listviewItem);
                                TextBlock textBlock = GetFrameworkElementByName<TextBlock>(presenter, "txtError");
                                IEnumerable<string> errorName = rules.Elements("Value").Where(errorrule => errorrule.Attribute("RuleID").Value == functionDependencyValue.CurrentValue && errorrule.Attribute("Code").Value == functionDependencyValue.Code.ToString() && errorrule.Attribute("ID").Value == firedRule.ID.ToString()).Select(errorrule => errorrule.Attribute("ErrorDescription").Value);
                                StringBuilder error = new StringBuilder();
                                if (listviewItem != null)
                                {
                                    // Kind 1 builds the longest message, naming this function and
                                    // entry, then the dependency and its value, then the looked-up
                                    // description; such entries are disabled below.
                                    if (firedRule.IsMandatory == "1")
                                    {
                                        error.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL126"));
                                        error.Append(functionCode.ToString() + "=" + firedRule.ID.ToString());
                                        error.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL127"));
                                        error.Append(functionDependencyValue.Code + "=" + functionDependencyValue.CurrentValue);
                                        error.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL140"));
                                        error.Append("\n" + LocalizedStrings.GetResourceValues(errorName.ElementAt(0).ToString()));
                                    }
                                    else if (firedRule.IsMandatory == "2")
                                    {
                                        error.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL128"));
                                        error.Append(functionDependencyValue.Code + "=" + functionDependencyValue.CurrentValue);
                                    }
                                    else if (firedRule.IsMandatory == "3")
                                    {
                                        error.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL177"));
                                    }
                                    else if (firedRule.IsMandatory == "4")
                                    {
                                        error.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL141"));
                                    }
                                    else if (firedRule.IsMandatory == "5")
                                    {
                                        // Kind 5 collects messages in popupText: the first such
                                        // rule adds only the closing text to its own row, the
                                        // second replaces its row's message with both collected
                                        // messages joined by a newline.
                                        errorPrinted++;
                                        if (errorPrinted == 2)
                                            popupText.Append("\n");
                                        popupText.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL128"));
                                        popupText.Append(functionDependencyValue.Code + "=" + functionDependencyValue.CurrentValue);
                                        popupText.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL141"));
                                        popupText.Append("\n" + LocalizedStrings.GetResourceValues(errorName.ElementAt(0).ToString()));
                                        if (errorPrinted == 2)
                                            error = popupText;
                                        else
                                            error.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL141"));
                                    }
                                    else
                                    {
                                        // Any other kind gives a message built from the same
                                        // pieces as one collected kind-5 message and leaves the
                                        // entry enabled.
                                        error.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL128"));
                                        error.Append(functionDependencyValue.Code + "=" + functionDependencyValue.CurrentValue);
                                        error.Append(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL141"));
                                        error.Append("\n" + LocalizedStrings.GetResourceValues(errorName.ElementAt(0).ToString()));
                                    }

                                    // Messages for the same entry accumulate, one per line, since
                                    // the text block was cleared only by EnableAllValues.
                                    if (string.IsNullOrEmpty(textBlock.Text))
                                    {
                                        textBlock.Text = error.ToString();
                                    }
                                    else
                                    {
                                        textBlock.Text = textBlock.Text + "\n" + error.ToString();
                                    }

                                    // Only kind 1 disables the entry, and SetValueToFunction
                                    // refuses disabled entries.
                                    if (firedRule.IsMandatory == "1")
                                        listviewItem.IsEnabled = false;
                                    else
                                        listviewItem.IsEnabled = true;
                                }
                            }
                            // Width NaN lets the error column size to its content once any rule
                            // fired; without any fired rule the column is set to width 0 below,
                            // hiding it.
                            gridView.Columns[3].SetValue(GridViewColumn.WidthProperty, Double.NaN);
                        }
                    }
                    #endregion

                    if (!displayError)
                    {
                        gridView.Columns[3].Width = 0;
                    }
                }
                else
                    gridView.Columns[3].Width = 0;
                // The list selection is set from CurrentValue last, after entries have been
                // enabled or disabled.
                functionvalues.SelectedIndex = Convert.ToInt32(currentFunction.Attribute("CurrentValue").Value, CultureInfo.CurrentCulture);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }
        #endregion

        #region Preset Prescaler etc Textbox Events

        /// <summary>
        /// Method to filter user input for preset fields.
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event arguments</param>
        private void Presets_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Setting Handled blocks the key before the box receives it. In H mode Shift with
                // Oem1 or OemPeriod passes, since ValidateTimeUnit expects colon-separated text;
                // outside H mode the Decimal, OemPeriod and OemComma keys pass for decimals.
                if ((e.KeyboardDevice.IsKeyDown(Key.LeftShift) || e.KeyboardDevice.IsKeyDown(Key.RightShift)) && (e.Key == Key.Oem1 || e.Key == Key.OemPeriod) && MelvadexConstants.CurrentTimeUnit == MelvadexConstants.TimeUnitHIndex)
                {
                    e.Handled = false;
                }
                else if ((e.Key == Key.Decimal || e.Key == Key.OemPeriod || e.Key == Key.OemComma) && MelvadexConstants.CurrentTimeUnit != MelvadexConstants.TimeUnitHIndex)
                {
                    e.Handled = false;
                }
                else if ((e.Key == Key.V) || (e.Key == Key.C) || (e.Key == Key.X))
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
                else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.End || e.Key == Key.Home || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Tab || e.Key == Key.OemMinus) || e.Key == Key.Subtract)
                {
                    if (e.Key == Key.End || e.Key == Key.Home || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Tab || e.Key == Key.OemMinus)
                    {
                        e.Handled = false;
                    }
                    else if (!(e.KeyboardDevice.IsKeyDown(Key.LeftShift) || e.KeyboardDevice.IsKeyDown(Key.RightShift)))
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
                    // Every key not listed above is swallowed.
                    e.Handled = true;
                }

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// Custom placement callback for the values popup
        /// </summary>
        /// <param name="popupSize">The popup size</param>
        /// <param name="targetSize">The target size</param>
        /// <param name="offset">The offset</param>
        /// <returns>The placements of the popup</returns>
        public System.Windows.Controls.Primitives.CustomPopupPlacement[] PlacePopup(Size popupSize, Size targetSize, Point offset)
        {
            // WPF takes these placements in order of preference: first 35 units below the target's
            // top-left corner with a vertical primary axis, then an offset of (10, 20) with a
            // horizontal primary axis.
            CustomPopupPlacement placement1 =
                    new CustomPopupPlacement(new Point(0, 35),
                                             PopupPrimaryAxis.Vertical);
            CustomPopupPlacement placement2 =
                    new CustomPopupPlacement(new Point(10, 20),
                                             PopupPrimaryAxis.Horizontal);
            CustomPopupPlacement[] ttplaces =
                            new CustomPopupPlacement[] { placement1, placement2 };
            return ttplaces;
        }

        /// <summary>   
        /// Method to preview key event over prescaler.
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event arguments</param>
        private void Prescaler_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Like the preset filter, but decimal separator keys pass in every time unit and
                // neither colon nor minus keys are accepted.
                if (e.Key == Key.Decimal || e.Key == Key.OemPeriod || e.Key == Key.OemComma)
                {
                    e.Handled = false;
                }
                else if ((e.Key == Key.V) || (e.Key == Key.C) || (e.Key == Key.X))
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
                else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.End || e.Key == Key.Home || e.Key == Key.Left || e.Key == Key.Right) || e.Key == Key.Tab)
                {
                    if (e.Key == Key.End || e.Key == Key.Home || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Tab)
                    {
                        e.Handled = false;
                    }
                    else if (!(e.KeyboardDevice.IsKeyDown(Key.LeftShift) || e.KeyboardDevice.IsKeyDown(Key.RightShift)))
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
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// Method to preview key event over user times.
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event arguments</param>
        private void UserTimes_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // User times follow the same key rules as the prescaler: digits, decimal
                // separators, navigation keys, Tab and Ctrl+V, C or X.
                if (e.Key == Key.Decimal || e.Key == Key.OemPeriod || e.Key == Key.OemComma)
                {
                    e.Handled = false;
                }
                else if ((e.Key == Key.V) || (e.Key == Key.C) || (e.Key == Key.X))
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
                else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.End || e.Key == Key.Home || e.Key == Key.Left || e.Key == Key.Right) || e.Key == Key.Tab)
                {
                    if (e.Key == Key.End || e.Key == Key.Home || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Tab)
                    {
                        e.Handled = false;
                    }
                    else if (!(e.KeyboardDevice.IsKeyDown(Key.LeftShift) || e.KeyboardDevice.IsKeyDown(Key.RightShift)))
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
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// Method to assign its corresponding method
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event arguments</param>
        private void lstValues_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // A double-click on a value applies it, as Return does in lstValues_KeyDown.
                SetValueToFunction(sender); Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// Method to assign its corresponding method
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event arguments</param>
        private void lstValues_KeyDown(object sender, KeyEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Return applies the selected value; marking it handled stops other handlers
                // further along the route from acting on the same key.
                if (e.Key == Key.Return)
                {
                    SetValueToFunction(sender);
                    e.Handled = true;
                }

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// Scroll in the list after the moving using mouse from outside.
        /// </summary>
        /// <param name="sender">object provided</param>
        /// <param name="e">scroll event args</param>
        private void lstFunctions_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // While the selected row's popup is open, any scroll brings that row back into
                // view, keeping the row the popup is placed against visible.
                if (lstFunctions.SelectedItem != null)
                {
                    ListViewItem item = lstFunctions.ItemContainerGenerator.ContainerFromItem(lstFunctions.SelectedItem) as ListViewItem;
                    GridViewRowPresenter presenter = FindVisualChild<GridViewRowPresenter>(item);
                    DependencyObject lastObject = VisualTreeHelper.GetChild(presenter, 3);
                    DataTemplate template = (lastObject as ContentPresenter).ContentTemplate;
                    Popup popup = (Popup)template.FindName("ValuesPopUp", lastObject as FrameworkElement);
                    if (popup.IsOpen)
                    {
                        lstFunctions.ScrollIntoView(lstFunctions.SelectedItem);
                    }
                }

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// Method to handle the preview mouse right button down event on list view.
        /// </summary>
        /// <param name="sender">The object.</param>
        /// <param name="e">Event arguments.</param>
        private void lstFunctions_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Marking right-button presses handled in the preview phase keeps them from
                // reaching the rows, so a right click does not select a function.
                e.Handled = true;
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// Event handler when the value changes in the textbox
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Text changed event args</param> 
        private void txtPreset1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Leading and trailing spaces are stripped as the user types; assigning the trimmed
            // text raises TextChanged again, and that pass finds nothing left to trim.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                ((TextBox)(e.OriginalSource)).Text = (((TextBox)e.OriginalSource).Text).Trim();
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// event when the focus of a popup programming is lost
        /// </summary>
        /// <param name="sender">the object </param>
        /// <param name="e">the event args</param>
        private void ProgrammingUserControl_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Focus moving to an element whose type name contains "List", such as a ListView
                // or ListViewItem, keeps the popup open; any other target closes the selected
                // row's popup, and a null target changes nothing.
                if (e.NewFocus != null)
                {
                    if (!e.NewFocus.GetType().Name.Contains("List"))
                    {
                        HideCurrentPopup();
                    }
                }
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// Selection change of listview, hiding the popup
        /// </summary>
        /// <param name="sender">objet provided</param>
        /// <param name="e">selection change event</param>
        private void lstFunctions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Before the list is loaded the containers HideAnyPop walks do not exist yet, so
                // selection changes during loading are ignored.
                if (lstFunctions.IsLoaded)
                    HideAnyPop();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// Hiding any popup after scrolling when the other items are selected in the list
        /// </summary>
        private void HideAnyPop()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Closes the popups of all rows except the selected one, so only the selected row
                // can keep a value list open.
                for (int i = 0; i < lstFunctions.Items.Count; i++)
                {
                    if (i != lstFunctions.SelectedIndex)
                    {
                        ListViewItem item = (ListViewItem)lstFunctions.ItemContainerGenerator.ContainerFromIndex(i);
                        GridViewRowPresenter presenter = FindVisualChild<GridViewRowPresenter>(item);
                        DependencyObject lastObject = VisualTreeHelper.GetChild(presenter, 3);
                        DataTemplate template = (lastObject as ContentPresenter).ContentTemplate;
                        Popup popup = (Popup)template.FindName("ValuesPopUp", lastObject as FrameworkElement);
                        popup.IsOpen = false;
                    }
                }

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        #endregion

        #region DSN Controls Event

        /// <summary>
        /// Method to handle the text changed event of the DSN text box.
        /// </summary>
        /// <param name="sender">The text box.</param>
        /// <param name="e">The text change args</param>        
        private void txtDSN_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every change, including text set by code, writes the trimmed serial to the shared
            // DeviceSerialNo, so clearing the box in LoadFunctionCodes clears it there too.
            MelvadexConstants.DeviceSerialNo = txtDSN.Text.Trim();
        }

        /// <summary>
        /// Method to handle the check event of the readd device serial number check box.
        /// </summary>
        /// <param name="sender">the check box</param>
        /// <param name="e">the checked event args</param>        
        private void chkDSNread_Checked(object sender, RoutedEventArgs e)
        {
            // The flag is set before the device check and cleared again by UncheckDSN if the check
            // fails.
            MelvadexConstants.IsReadDeviceSerialNumber = true;

            // Subscribers to CheckDevicesConnected run during this call; the device count and
            // serial tested next are read from the shared constants after it returns.
            CheckMultipleDevicesConnected();

            // Zero devices, more than one device, or one device with an empty serial each show a
            // message and undo the check; only one device with a serial fills the box and makes it
            // read-only.
            if (MelvadexConstants.TotalDevicesConnectedToSystem == 0)
            {
                MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL146"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                UncheckDSN();
            }
            else if (MelvadexConstants.TotalDevicesConnectedToSystem > 1)
            {
                MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG59"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                UncheckDSN();
            }
            else if (MelvadexConstants.TotalDevicesConnectedToSystem == 1 && string.IsNullOrEmpty(MelvadexConstants.DeviceSerialNo))
            {
                MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG61"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                UncheckDSN();
            }
            else
            {
                txtDSN.Text = MelvadexConstants.DeviceSerialNo;
                txtDSN.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Uncheck Devic Serial number
        /// </summary>
        private void UncheckDSN()
        {
            // The box is left editable with its whole text selected and focused, ready for a typed
            // serial number.
            chkDSNRead.IsChecked = false;
            MelvadexConstants.IsReadDeviceSerialNumber = false;
            txtDSN.IsEnabled = true;
            txtDSN.IsReadOnly = false;
            txtDSN.Select(0, txtDSN.Text.Length);
            txtDSN.Focus();
        }

        /// <summary>
        /// Method to handle the check event of the read device serial number check box.
        /// </summary>
        /// <param name="sender">the check box</param>
        /// <param name="e">unchecked event args</param>       
        private void chkDSNread_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking hands the serial back to the user: the box becomes editable and its text
            // is selected and focused.
            MelvadexConstants.IsReadDeviceSerialNumber = false;
            txtDSN.IsReadOnly = false;
            txtDSN.IsEnabled = true;
            txtDSN.Select(0, txtDSN.Text.Length);
            txtDSN.Focus();
        }

        /// <summary>
        /// Method to Check whether multiple devices are connected.
        /// </summary>
        private void CheckMultipleDevicesConnected()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // The delegate field is invoked directly; it starts as an empty lambda, so no
                // subscriber is required, and an exception thrown by a subscriber is logged here.
                checkDevicesConnected(this, new EventArgs());
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Warning);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        #endregion

        #region Load Method for the Programming
        /// <summary>
        /// event handler to handle the "key down" event for the pre-set1 text box.
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event arguments</param>
        private void txtPreset1_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// method to validate the message
        /// </summary>
        private void ShowValidationMessage()
        {
            // The notice is shown only while IsShowMessageValidation is on, with its checkbox
            // pre-ticked.
            if (MelvadexConstants.IsShowMessageValidation)
            {
                ValidationMessage message = new ValidationMessage();
                message.chkDontShow.IsChecked = true;
                message.ShowView();
            }
        }

        /// <summary>
        /// method to check when the item pre set1 text is back
        /// </summary>
        /// <param name="sender">sender property</param>
        /// <param name="e">routed event args</param>
        private void txtPreset1_LostFocus(object sender, RoutedEventArgs e)
        {
            // A preset left blank or holding only spaces becomes 0 when focus leaves it.
            if (string.IsNullOrEmpty(((TextBox)e.OriginalSource).Text.Trim()))
                ((TextBox)e.OriginalSource).Text = "0";
        }

        /// <summary>
        /// method to lost focus
        /// </summary>
        /// <param name="sender">sender property</param>
        /// <param name="e">routed events args</param>
        private void txtPrescaler_LostFocus(object sender, RoutedEventArgs e)
        {
            // A blank prescaler becomes 1, then the converted string gets a '.' inserted
            // DefaultPrescalerDecimalPosition characters from its end: 10000 with a position of 4
            // becomes 1.0000. The converted string needs at least that many characters for Insert
            // to succeed.
            if (string.IsNullOrEmpty(((TextBox)e.OriginalSource).Text.Trim()))
                ((TextBox)e.OriginalSource).Text = "1";
            string convertedPrescaleValue = DecimalPointConverter.PrescalerConversion(txtPrescaler.Text);
            txtPrescaler.Text = convertedPrescaleValue.Insert(convertedPrescaleValue.Length - MelvadexConstants.DefaultPrescalerDecimalPosition, ".");
        }

        /// <summary>
        /// Method to update preset values.
        /// </summary>
        public void UpdatePresetValues()
        {
            // Checks that each preset is a multiple of the prescaler and offers rounded-up values
            // if not; the outcome is stored in IsUpdatedPresetPrescalerValues. In H mode no check
            // is made and the flag is set to true.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // double.Parse throws on text it cannot read, such as an empty box; the exception
                // is logged and the flag keeps its previous value.
                if (MelvadexConstants.CurrentTimeUnit != MelvadexConstants.TimeUnitHIndex)
                {
                    // The prescaler is parsed as a decimal, with a comma read as a point, but the
                    // presets drop their separator and are read as whole numbers: prescaler "2,5"
                    // gives 2.5, preset "12,5" gives 125.
                    double convertedPresetValue1 = txtPrescaler.Text.Contains(',') ? double.Parse((txtPrescaler.Text.Replace(',', '.')), CultureInfo.InvariantCulture) : double.Parse((txtPrescaler.Text), CultureInfo.InvariantCulture);
                    double convertedPresetValue = txtPreset1.Text.Contains(',') ? double.Parse((txtPreset1.Text.Replace(",", "")), CultureInfo.InvariantCulture) : double.Parse((txtPreset1.Text.Replace(".", "")), CultureInfo.InvariantCulture);
                    double convertedPresetValue2 = txtPreset2.Text.Contains(',') ? double.Parse((txtPreset2.Text.Replace(",", "")), CultureInfo.InvariantCulture) : double.Parse((txtPreset2.Text.Replace(".", "")), CultureInfo.InvariantCulture);
                    double convertedPresetValue3 = txtPreset3.Text.Contains(',') ? double.Parse((txtPreset3.Text.Replace(",", "")), CultureInfo.InvariantCulture) : double.Parse((txtPreset3.Text.Replace(".", "")), CultureInfo.InvariantCulture);
                    bool proceed;
                    // A prescaler of 1 or less accepts any preset. Above 1, a preset passes if its
                    // remainder, rounded to CurrentDecimalPoint - 1 places, equals the converted
                    // zero, or if the rounded-up multiple computed as in CalculatePresetValue
                    // equals the preset itself.
                    if (convertedPresetValue1 > 1)
                    {
                        proceed = (Math.Round((convertedPresetValue % convertedPresetValue1), MelvadexConstants.CurrentDecimalPoint - 1) == Convert.ToDouble(DecimalPointConverter.ConvertToDecimal("0", MelvadexConstants.CurrentDecimalPoint - 1), CultureInfo.InvariantCulture) || (int)(((int)(convertedPresetValue / convertedPresetValue1 + 1)) * convertedPresetValue1) == convertedPresetValue)
                            && (Math.Round((convertedPresetValue2 % convertedPresetValue1), MelvadexConstants.CurrentDecimalPoint - 1) == Convert.ToDouble(DecimalPointConverter.ConvertToDecimal("0", MelvadexConstants.CurrentDecimalPoint - 1), CultureInfo.InvariantCulture) || (int)(((int)(convertedPresetValue2 / convertedPresetValue1 + 1)) * convertedPresetValue1) == convertedPresetValue2)
                            && (Math.Round((convertedPresetValue3 % convertedPresetValue1), MelvadexConstants.CurrentDecimalPoint - 1) == Convert.ToDouble(DecimalPointConverter.ConvertToDecimal("0", MelvadexConstants.CurrentDecimalPoint - 1), CultureInfo.InvariantCulture) || (int)(((int)(convertedPresetValue3 / convertedPresetValue1 + 1)) * convertedPresetValue1) == convertedPresetValue3);
                    }
                    else
                        proceed = true;
                    if (!proceed)
                    {
                        // CalculatePresetValue raises each failing preset to the next multiple of
                        // the prescaler above it; presets that already pass come back unchanged.
                        convertedPresetValue = CalculatePresetValue(convertedPresetValue1, convertedPresetValue);
                        convertedPresetValue2 = CalculatePresetValue(convertedPresetValue1, convertedPresetValue2);
                        convertedPresetValue3 = CalculatePresetValue(convertedPresetValue1, convertedPresetValue3);
                        // The message lists the three suggested values separated by " / ", each
                        // converted with CurrentDecimalPoint - 1 and shown with a comma when its
                        // box used one.
                        string displayMessage = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG56");
                        displayMessage += (txtPreset1.Text.Contains(','))
                                          ? (" " + DecimalPointConverter.ConvertToDecimal(convertedPresetValue.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1).Replace('.', ','))
                                          : (" " + DecimalPointConverter.ConvertToDecimal(convertedPresetValue.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1));

                        displayMessage += (txtPreset2.Text.Contains(','))
                                          ? (" / " + DecimalPointConverter.ConvertToDecimal(convertedPresetValue2.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1).Replace('.', ','))
                                          : (" / " + DecimalPointConverter.ConvertToDecimal(convertedPresetValue2.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1));

                        displayMessage += (txtPreset3.Text.Contains(','))
                                          ? (" / " + DecimalPointConverter.ConvertToDecimal(convertedPresetValue3.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1).Replace('.', ','))
                                          : (" / " + DecimalPointConverter.ConvertToDecimal(convertedPresetValue3.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1));
                        displayMessage = displayMessage + ". " + LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG57");

                        MessageBoxResult messageBox = MessageBox.Show(displayMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.YesNo, MessageBoxImage.Information);
                        // Yes writes the suggestions into the boxes, keeping each box's separator
                        // style, and sets the flag; No clears the flag and focuses the first
                        // preset for correction.
                        if (messageBox.Equals(MessageBoxResult.Yes))
                        {
                            txtPreset1.Text = (txtPreset1.Text.Contains(',')) ? DecimalPointConverter.ConvertToDecimal(convertedPresetValue.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1).Replace('.', ',') : DecimalPointConverter.ConvertToDecimal(convertedPresetValue.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1);
                            txtPreset2.Text = (txtPreset2.Text.Contains(',')) ? DecimalPointConverter.ConvertToDecimal(convertedPresetValue2.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1).Replace('.', ',') : DecimalPointConverter.ConvertToDecimal(convertedPresetValue2.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1);
                            txtPreset3.Text = (txtPreset3.Text.Contains(',')) ? DecimalPointConverter.ConvertToDecimal(convertedPresetValue3.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1).Replace('.', ',') : DecimalPointConverter.ConvertToDecimal(convertedPresetValue3.ToString(CultureInfo.InvariantCulture), MelvadexConstants.CurrentDecimalPoint - 1);
                            MelvadexConstants.IsUpdatedPresetPrescalerValues = true;
                        }
                        else
                        {
                            MelvadexConstants.IsUpdatedPresetPrescalerValues = false;
                            txtPreset1.Focus();
                        }
                    }
                    else
                        MelvadexConstants.IsUpdatedPresetPrescalerValues = true;
                }
                else
                {
                    MelvadexConstants.IsUpdatedPresetPrescalerValues = true;
                }

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// method to calculate preset value according to prescaler based.
        /// </summary>
        /// <param name="preScalerValue">prescaler value sent.</param>
        /// <param name="presetValue">preset value sent.</param>
        private double CalculatePresetValue(double preScalerValue, double presetValue)
        {
            // Example: prescaler 3, preset 10. The remainder is 1, not the zero value, and
            // (int)(10 / 3 + 1) = 4, 4 × 3 = 12, which differs from 10, so 12 is returned.
            if (preScalerValue > 1)
                if (Math.Round((presetValue % preScalerValue), MelvadexConstants.CurrentDecimalPoint - 1) != Convert.ToDouble(DecimalPointConverter.ConvertToDecimal("0", MelvadexConstants.CurrentDecimalPoint - 1), CultureInfo.InvariantCulture) && (int)(((int)(presetValue / preScalerValue + 1)) * preScalerValue) != presetValue)
                {
                    // The int casts truncate, so a fractional prescaler yields a whole number:
                    // prescaler 2.5, preset 6 gives (int)(6 / 2.5 + 1) = 3, 3 × 2.5 = 7.5,
                    // returned as 7.
                    presetValue = (int)(((int)(presetValue / preScalerValue + 1)) * preScalerValue);
                }
            return presetValue;
        }

        /// <summary>
        /// method to check when focus is lost
        /// </summary>
        /// <param name="sender">sender property</param>
        /// <param name="e">routed event args.</param>
        private void txtUserTime1_LostFocus(object sender, RoutedEventArgs e)
        {
            // A user time left blank or holding only spaces becomes 0 when focus leaves it.
            if (string.IsNullOrEmpty(((TextBox)e.OriginalSource).Text.Trim()))
                ((TextBox)e.OriginalSource).Text = "0";
        }

        /// <summary>
        /// Method to filter user input for DSN.
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event arguments</param>
        private void txtDSN_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // The serial box accepts digits, navigation keys, Back, Delete and Tab, plus
                // Ctrl+V, Ctrl+C and Ctrl+X; shifted digits and all other keys are blocked.
                if ((e.Key == Key.V) || (e.Key == Key.C) || (e.Key == Key.X))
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
                else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.End || e.Key == Key.Home || e.Key == Key.Left || e.Key == Key.Right) || e.Key == Key.Tab)
                {
                    if (e.Key == Key.End || e.Key == Key.Home || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Tab || e.Key == Key.OemMinus)
                    {
                        e.Handled = false;
                    }
                    else if (!(e.KeyboardDevice.IsKeyDown(Key.LeftShift) || e.KeyboardDevice.IsKeyDown(Key.RightShift)))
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
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Warning);
            }
        }

        /// <summary>
        /// method to check when the text gets changed.
        /// </summary>
        /// <param name="sender">sneder property</param>
        /// <param name="e">text changed event args</param>
        private void txtPrescaler_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((TextBox)(e.OriginalSource)).Text = (((TextBox)e.OriginalSource).Text).Trim();
        }

        /// <summary>
        /// method to check the text change
        /// </summary>
        /// <param name="sender">sender property</param>
        /// <param name="e">text changed event args.</param>
        private void txtUserTime1_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((TextBox)(e.OriginalSource)).Text = (((TextBox)e.OriginalSource).Text).Trim();
        }
        /// <summary>
        /// eventhandler to handle the key down event of the pre-set2 text box.
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event arguments</param>
        private void txtPreset2_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// event handler to handle the key-down event for the pre-set3 text box.
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event arguments</param>
        private void txtPreset3_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// method to get leangth for the preset
        /// </summary>
        /// <param name="textboxtext">text sent.</param>
        /// <returns>preset integer for length</returns>
        private int GetPresetIntegerLength(string textboxtext)
        {
            // Counts digits by taking one off the length for a decimal separator and one for a
            // minus sign: "-12.5" gives 5 - 1 - 1 = 3. Only one of each is subtracted, however
            // many appear.
            int length = textboxtext.Length;
            if (textboxtext.Contains(".") || textboxtext.Contains(","))
                length--;
            if (textboxtext.Contains("-"))
                length--;
            return length;
        }

        /// <summary>
        /// method for the key down of the prescaler
        /// </summary>
        /// <param name="sender">sender property</param>
        /// <param name="e">key event args</param>
        private void txtPrescaler_keydown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// method to handle the event when get focus.
        /// </summary>
        /// <param name="sender">object provided</param>
        /// <param name="e">routed event args provided</param>
        private void txtPreset1_GotFocus(object sender, RoutedEventArgs e)
        {
            // Entering the first preset box shows the validation notice while
            // IsShowMessageValidation is on.
            if (MelvadexConstants.IsShowMessageValidation)
                ShowValidationMessage();
        }

        /// <summary>
        /// method to handle the event when got the focus.
        /// </summary>
        /// <param name="sender">object property</param>
        /// <param name="e">routed event args property</param>
        private void txtPreset2_GotFocus(object sender, RoutedEventArgs e)
        {
            // Entering the second preset box shows the same notice under the same flag.
            if (MelvadexConstants.IsShowMessageValidation)
                ShowValidationMessage();
        }

        /// <summary>
        /// method to validate the message for the preset 3
        /// </summary>
        /// <param name="sender">object parameter</param>
        /// <param name="e">route event args parameter</param>
        private void txtPreset3_GotFocus(object sender, RoutedEventArgs e)
        {
            // Entering the third preset box shows the same notice under the same flag.
            if (MelvadexConstants.IsShowMessageValidation)
                ShowValidationMessage();
        }
        #endregion
    }
    #endregion
}

/*
 * Code-behind for the main ribbon shell of a counter-configuration program. It applies a skin and
 * translated strings to the ribbon, and it turns ribbon commands into events for subscribers to
 * handle. The click handlers collect input through file and folder dialogs and raise
 * ValidatePresetPrescalerUserTimes. They then read the flags that handlers leave in the static
 * MelvadexConstants and raise the matching event. MelvadexConstants is the shared state: it
 * carries the validation result, the current file path and open flag, the USB folder, the device
 * serial and the selected counter between this view and its subscribers. Most methods log their
 * entry and exit, log any exception they catch, and show only MelvadexException text to the user,
 * and only in some handlers.
 */
using System;
using Microsoft.Practices.Unity;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Linq;
using System.Windows.Media.Animation;
using System.ComponentModel;
using Microsoft.Win32;
using System.Globalization;
using System.Windows.Resources;
using System.Windows.Media.Effects;

// Components Reference 
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Windows.Controls;

// Infrastructure
using Infrastructure.Constants;
using Infrastructure.Resources;
using Infrastructure.Services;

using VersaCountXPProgramming.Views;
using Microsoft.Windows.Controls.Primitives;
using Microsoft.Windows.Controls.Ribbon;

using System.Windows.Controls.Primitives;

using  VersaCountXPProgramming.Presenters;
namespace VersaCountXPProgramming.Views
{
    #region Default

    public partial class BaseView : System.Windows.Controls.UserControl, IBaseView
    {
        #region Declares

        /// <summary>
        /// A file-dialog filter in "description|pattern" form. Open_Click and SaveAsConfiguration
        /// take the extension from it. They find the last "." and take 5 characters, which gives
        /// ".tprj" from the trailing "*.tprj". An extension of another length also needs that 5
        /// changed in both places, or the check and the appended suffix will be cut short or run
        /// past the end of the string.
        /// </summary>
        private const string ProjectFileFilter = "Counter Project files (*.tprj)|*.tprj";

        /// <summary>
        /// Every event here starts out with an empty anonymous handler. Raising one therefore never
        /// meets a null delegate, even with no subscribers, and it does nothing then. Any exception
        /// a subscriber throws goes back into the catch blocks of the handler that raised the
        /// event.
        /// </summary>
        public event EventHandler<EventArgs> AboutExecuted = delegate { };
        /// <summary>
        /// Raised by CodingHelp_Click. Unlike About, Options and General Applications, a
        /// MelvadexException from a subscriber is shown in a message box captioned
        /// IDS_Melvadex_LBL59 before it is logged.
        /// </summary>
        public event EventHandler<EventArgs> CodingHelpExecuted = delegate { };
        /// <summary>
        /// Raised by UserManual_Click. A subscriber's MelvadexException is shown to the user, and
        /// any other exception is only logged.
        /// </summary>
        public event EventHandler<EventArgs> UserManualExecuted = delegate { };
        /// <summary>
        /// Raised by SupplementaryUserManual_Click, with the same error handling as
        /// UserManualExecuted.
        /// </summary>
        public event EventHandler<EventArgs> SupplementaryUserManualExecuted = delegate { };
        /// <summary>
        /// Raised by GeneralApplications_Click. Subscriber failures of any kind are only logged,
        /// and the user sees nothing.
        /// </summary>
        public event EventHandler<EventArgs> GeneralApplicationExecuted = delegate { };
        /// <summary>
        /// Raised by Option_Click, with errors only logged, as for About and General Applications.
        /// </summary>
        public event EventHandler<EventArgs> OptionExecuted = delegate { };
        /// <summary>
        /// Raised by Transfer_Click on every run, whether or not validation succeeded. By then
        /// MelvadexConstants.IsReadMode has been set from the validation flag, so subscribers get
        /// the outcome only through that flag.
        /// </summary>
        public event EventHandler<EventArgs> TransferExecuted = delegate { };
        /// <summary>
        /// The payload is the integer value of a MelvadexConstants.Counter member, produced by
        /// Convert.ToInt32 in the counter handlers. HighlightCounter compares
        /// MelvadexConstants.CurrentCounter against these same numbers.
        /// </summary>
        public event EventHandler<DataEventArgs<int>> ProgrammingExecuted = delegate { };
        /// <summary>
        /// Raised by Report_Click only when validation left IsUpdatedPresetPrescalerValues true;
        /// otherwise the report click does nothing the user can see.
        /// </summary>
        public event EventHandler<EventArgs> ReportExecuted = delegate { };
        /// <summary>
        /// Raised by Print_Click under the same rule as ReportExecuted: only after validation
        /// leaves IsUpdatedPresetPrescalerValues true.
        /// </summary>
        public event EventHandler<EventArgs> PrintExecuted = delegate { };
        /// <summary>
        /// The payload is the full path the user picked in the open dialog. Open_Click has already
        /// checked that it ends with ".tprj", matching case, so subscribers never get a path with
        /// another extension from this view.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> OpenConfigurationExecuted = delegate { };
        /// <summary>
        /// The payload is the target path. From Save_Click it is
        /// MelvadexConstants.CurrentConfigurationPath. From SaveAsConfiguration it is the dialog's
        /// file name, with ".tprj" appended when it was missing.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> SaveConfigurationExecuted = delegate { };
        /// <summary>
        /// Print, preview, transfer, save, save-as and both USB saves raise this first. Each of
        /// them then reads MelvadexConstants.IsUpdatedPresetPrescalerValues right away, so handlers
        /// must set that flag before they return.
        /// </summary>
        public event EventHandler<EventArgs> ValidatePresetPrescalerUserTimes = delegate { };
        /// <summary>
        /// Raised after the folder dialog whether or not the user picked a folder; on cancel
        /// MelvadexConstants.USBFileSavePath keeps its earlier value. MelvadexConstants.Individual is set
        /// before the raise, so handlers can tell a global save from a per-device one.
        /// </summary>
        public event EventHandler<EventArgs> SaveUsbFileExecuted = delegate { };
        /// <summary>
        /// SaveASIdividual_Click reads MelvadexConstants.TotalDevicesConnectedToSystem as soon as this
        /// returns, so handlers must update that count before returning.
        /// </summary>
        public event EventHandler<EventArgs> CheckMultipleDevicesConnected = delegate { };
        #endregion

        #region Properties

       /// <summary>
       /// SaveAsConfiguration sets this to false when it starts and to true only after
       /// SaveConfigurationExecuted has returned. Callers read it afterwards to learn whether the
       /// dialog was confirmed and the save event completed. A cancel or a logged failure leaves it
       /// false.
       /// </summary>
       public bool IsSave { get; set; }
        

        #endregion

        #region Constructor
      
        /// <summary>
        /// InitializeComponent must run first because the later steps use the named ribbon elements
        /// and the RibbonCommand entries in Resources. LoadLocalizationStrings writes
        /// IDS_Melvadex_MSG20 to the status bar, and the constructor then overwrites it with
        /// IDS_Melvadex_MSG23. So the status bar shows MSG23 at startup and MSG20 only after a later
        /// language reload. LoadLocalizationStrings also sets Application.Current.MainWindow.Title,
        /// so the main window must already be assigned when this view is built. Otherwise the
        /// exception is logged and every later localization step is skipped.
        /// </summary>
        public BaseView()
        {
            // Required to initialize variables
            InitializeComponent();

            // Method to load the default skin for the application
            LoadSkin(ApplicationSettings.Skin);

            // Method to load the localization string during the loadiing of the
            // Application
            LoadLocalizationStrings();

            // While the application is started the satus bar gets first set up here.
            // Later this text will get updated and assigned with diffrent text accordingly
            // with the user selection of the language.
            stsText.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG23", stsText.Content.ToString());

            // MelvadexConstants.IsProgramming is static and is cleared here. Only the first BaseView
            // built while it is set opens on the Programming tab; later views open on the default
            // tab.
            if (MelvadexConstants.IsProgramming)
            {
                // Pre-select the programming tab
                ribProgramming.IsSelected = true;

                // Assign to false so that the IsSelected event does not get fired next time
                MelvadexConstants.IsProgramming = false;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Function to change the status bar's text accordingly with the user input
        /// </summary>
        public void OnStatusBarUpdate(string text)
        {
            // Every method built on this pattern calls StartMethod before the try block, so a
            // failure in StartMethod itself escapes to the caller. EndMethod is the last step
            // inside the try, so it is skipped when an earlier step throws. The two catches then
            // log either Melvadex772ErrorMessage or the plain Message.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // The text is shown as given, with no lookup. Callers pass text that is already
                // translated.
                stsText.Content = text;
                // The tooltip repeats the same text, so the full message can also be read by
                // hovering over the status bar.
                stsText.ToolTip = text;
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                // A MelvadexException is logged through its own Melvadex772ErrorMessage property.
                // Other exceptions fall through to the general catch below and are logged with
                // their Message.
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Function to highlight the counter button tab
        /// </summary>
        public void HighlightCounter(int counter)
        {
            // The highlight follows MelvadexConstants.CurrentCounter; the counter argument is not
            // read. Callers must set CurrentCounter before calling.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // All five tab buttons are reset to no border before any is outlined, so at most
                // one ends up with a 2-unit border. When CurrentCounter matches none of the five
                // counter values, every button stays at 0.
                PulseTabButton.BorderThickness = TachoTabButton.BorderThickness = TimerTabButton.BorderThickness = ShiftTabButton.BorderThickness = BatchTabButton.BorderThickness = new Thickness(0);
                // Each counter enum member is converted to its underlying integer and compared
                // with CurrentCounter. The first match in this chain wins. For example, when
                // CurrentCounter holds the TimerCounter value, only TimerTabButton gets
                // Thickness(2).
                if (MelvadexConstants.CurrentCounter == Convert.ToInt32(MelvadexConstants.Counter.PulseCounter, CultureInfo.InvariantCulture))
                {
                    // A 2-unit border is the only visual marker of the selected counter that this
                    // method sets; the other four buttons keep the 0 set just above.
                    PulseTabButton.BorderThickness = new Thickness(2);
                }
                else if (MelvadexConstants.CurrentCounter == Convert.ToInt32(MelvadexConstants.Counter.TimerCounter, CultureInfo.InvariantCulture))
                {
                    TimerTabButton.BorderThickness = new Thickness(2);
                }
                else if (MelvadexConstants.CurrentCounter == Convert.ToInt32(MelvadexConstants.Counter.Tachometer, CultureInfo.InvariantCulture))
                {
                    TachoTabButton.BorderThickness = new Thickness(2);
                }
                else if (MelvadexConstants.CurrentCounter == Convert.ToInt32(MelvadexConstants.Counter.ShiftCounter, CultureInfo.InvariantCulture))
                {
                    ShiftTabButton.BorderThickness = new Thickness(2);
                }
                else if (MelvadexConstants.CurrentCounter == Convert.ToInt32(MelvadexConstants.Counter.BatchCounter, CultureInfo.InvariantCulture))
                {
                    BatchTabButton.BorderThickness = new Thickness(2);
                }

                // EndMethod is reached only when no conversion or property set has thrown. A
                // failure leaves whatever borders were already set, for example all five at 0.
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }

            catch (MelvadexException exception)
            {
                // The counter highlight shows no message box on failure; the error only goes to
                // the log.
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Function to change the thescheme of the Application
        /// </summary>
        /// <param name="skin"></param>
        public void LoadSkin(string skin)
        {
            // The constructor calls this with ApplicationSettings.Skin before any strings are
            // loaded. Other callers can call it again later to switch skins at run time.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            // Clearing, the default load and the one chosen skin all happen inside one try block.
            // A failure partway through leaves this view's merged dictionaries in whatever state
            // was reached.
            try
            {
                // Clear the Applicaton Resources before loading the themes
               Resources.MergedDictionaries.Clear();

                // Default skin setup for the application
                Skins.LoadSkin(this);

                // Load the theme when there is a change to the themes
                if (skin == MelvadexConstants.Skin.Blue.ToString())
                {
                    // In WPF a dictionary merged later wins over earlier ones for the same key, so
                    // the Office 2007 skin added here overrides keys that Skins.LoadSkin put in
                    // before it.
                    Resources.MergedDictionaries.Add(PopularApplicationSkins.Office2007Blue);
                }
                else if (skin == MelvadexConstants.Skin.Silver.ToString())
                {
                    // The match is exact, ordinal string equality against the enum member name.
                    // "Silver" selects this skin, and "silver" matches no branch, so only the
                    // default skin from Skins.LoadSkin stays.
                    Resources.MergedDictionaries.Add(PopularApplicationSkins.Office2007Silver);
                }
                else if (skin == MelvadexConstants.Skin.Black.ToString())
                {
                    // An unknown, empty or null skin name matches none of the three branches, so
                    // the view keeps only what Skins.LoadSkin added.
                    Resources.MergedDictionaries.Add(PopularApplicationSkins.Office2007Black);
                }

                // Reaching EndMethod means the clear, the default load and any chosen skin all
                // finished without throwing.
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                // A skin failure is only logged. Because this runs in the constructor, a broken
                // skin does not stop the view from being built or localized.
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Function to change the Language of the  Application
        /// </summary>
        public void LoadLocalizationStrings()
        {
            // Called once from the constructor and again whenever the language changes. Each
            // lookup gets a resource key plus the control's current text as a second argument. The
            // same key serves every copy of a label, so translations stay consistent across the
            // application menu, the toolbar and the File tab.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            // One try block covers the whole method apart from the inner try around the two manual
            // tooltips. The first statement that throws stops every later header, command and
            // tooltip update, and the user sees no message.
            try
            {
                // Set the Main Window Name from the resource string
                Application.Current.MainWindow.Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL26", ribApplication.Title.ToString());

                // Set the Main Window Status text from the resource string
                stsText.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG20", stsText.Content.ToString());

                // To update the LocalizedString for Commands
                UpdateRibbonCommandStrings();

                // Program Counters
                PulseCounterAppMenu.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10", PulseCounterAppMenu.Header.ToString());
                // Each counter appears in three drop-downs: the application menu, the Quick Access
                // Toolbar and the File tab. Each copy is translated separately with the same key,
                // for example IDS_Melvadex_LBL13 for all three Shift Counter headers. A new counter
                // needs a line in each group.
                ShiftCounterAppMenu.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13", ShiftCounterAppMenu.Header.ToString());
                // The Batch Counter copy in the application menu, using IDS_Melvadex_LBL14, the
                // same key its toolbar and File-tab copies use below.
                BatchCounterAppMenu.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14", BatchCounterAppMenu.Header.ToString());
                TachometerAppMenu.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", TachometerAppMenu.Header.ToString());
                TimerAppMenu.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", TimerAppMenu.Header.ToString());

                // The Quick Access Toolbar copies, translated with the same five keys as the
                // application-menu headers just above.
                PulseCounterTool.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10", PulseCounterTool.Header.ToString());
                ShiftCounterTool.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13", ShiftCounterTool.Header.ToString());
                BatchCounterTool.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14", BatchCounterTool.Header.ToString());
                TachometerTool.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", TachometerTool.Header.ToString());
                TimerTool.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", TimerTool.Header.ToString());

                // The four ribbon tab captions use keys that no command object uses. They are
                // translated only here, so a new ribbon tab needs its own line in this block.
                ribFile.Label = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL15", ribFile.Label.ToString());
                ribProgramming.Label = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL8", ribProgramming.Label.ToString());
                ribExtras.Label = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL21", ribExtras.Label.ToString());
                ribHelp.Label = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL24", ribHelp.Label.ToString());

                // The File-tab drop-down copies. Like the other two groups, they also get their
                // commands and their tooltip title and description further down.
                PulseCounterTab.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10", PulseCounterTab.Header.ToString());
                ShiftCounterTab.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13", ShiftCounterTab.Header.ToString());
                BatchCounterTab.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14", BatchCounterTab.Header.ToString());
                TachometerTab.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", TachometerTab.Header.ToString());
                TimerTab.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", TimerTab.Header.ToString());

                // Assign the Command to the ribbon on to the change of Title
                ribAppNew.Command = (RibbonCommand)Resources["NewCommand"];
                // Commands are assigned after UpdateRibbonCommandStrings has translated the shared
                // command objects. Every control then shows the new label, tooltip title and
                // description. A missing resource key makes the indexer return null, so the
                // control is left with no command. The tooltip line that later reads that key then
                // throws, and the outer catch ends the method there.
                ribAppOpen.Command = (RibbonCommand)Resources["OpenCommand"];
                ribAppSave.Command = (RibbonCommand)Resources["SaveCommand"];
                ribAppSaveAs.Command = (RibbonCommand)Resources["SaveAsCommand"];
                ribAppSaveAsGlobal.Command = (RibbonCommand)Resources["SaveAsGlobalCommand"];
                ribAppSaveAsIndividual.Command = (RibbonCommand)Resources["SaveAsIdividualCommand"];
                ribAppPrint.Command = (RibbonCommand)Resources["PrintCommand"];
                ribAppPreview.Command = (RibbonCommand)Resources["ReportCommand"];
                ribAppTransfer.Command = (RibbonCommand)Resources["TransferCommand"];

                // Comounters
                PulseCounterAppMenu.Command = (RibbonCommand)Resources["PulseCommand"];
                // Each of the five counter commands is bound to four controls: the three drop-down
                // copies and the tab button that HighlightCounter outlines. A new counter needs a
                // line in all four groups.
                ShiftCounterAppMenu.Command = (RibbonCommand)Resources["ShiftCommand"];
                BatchCounterAppMenu.Command = (RibbonCommand)Resources["BatchCommand"];
                TachometerAppMenu.Command = (RibbonCommand)Resources["TachometerCommand"];
                TimerAppMenu.Command = (RibbonCommand)Resources["TimerCommand"];

                // Comounters

                PulseCounterTool.Command = (RibbonCommand)Resources["PulseCommand"];
                // The Quick Access Toolbar counter copies use the same command objects as the
                // application-menu copies above, so all of them share one label and tooltip.
                ShiftCounterTool.Command = (RibbonCommand)Resources["ShiftCommand"];
                BatchCounterTool.Command = (RibbonCommand)Resources["BatchCommand"];
                TachometerTool.Command = (RibbonCommand)Resources["TachometerCommand"];
                TimerTool.Command = (RibbonCommand)Resources["TimerCommand"];

                // The File-tab drop-down copies, bound to the same five command objects.
                PulseCounterTab.Command = (RibbonCommand)Resources["PulseCommand"];
                ShiftCounterTab.Command = (RibbonCommand)Resources["ShiftCommand"];
                BatchCounterTab.Command = (RibbonCommand)Resources["BatchCommand"];
                TachometerTab.Command = (RibbonCommand)Resources["TachometerCommand"];
                TimerTab.Command = (RibbonCommand)Resources["TimerCommand"];

                // The tab buttons are the only counter controls whose border HighlightCounter
                // changes. Here they get the same commands as the three drop-down copies.
                PulseTabButton.Command = (RibbonCommand)Resources["PulseCommand"];
                ShiftTabButton.Command = (RibbonCommand)Resources["ShiftCommand"];
                BatchTabButton.Command = (RibbonCommand)Resources["BatchCommand"];
                TachoTabButton.Command = (RibbonCommand)Resources["TachometerCommand"];
                TimerTabButton.Command = (RibbonCommand)Resources["TimerCommand"];

                // Assign the Command to the ribbon on to the change of Title
                ribToolOpen.Command = (RibbonCommand)Resources["OpenCommand"];
                // The Quick Access Toolbar has Open, Save, both USB saves, Print, Preview and
                // Transfer, with no Save As. Its New button is bound further down.
                ribToolSave.Command = (RibbonCommand)Resources["SaveCommand"];
                ribToolSaveAsGlobal.Command = (RibbonCommand)Resources["SaveAsGlobalCommand"];
                ribToolSaveAsIndividual.Command = (RibbonCommand)Resources["SaveAsIdividualCommand"];
                ribToolPrint.Command = (RibbonCommand)Resources["PrintCommand"];
                ribToolPreview.Command = (RibbonCommand)Resources["ReportCommand"];
                ribToolTransfer.Command = (RibbonCommand)Resources["TransferCommand"];

                // The File-menu set includes Save As along with the other file commands. Its New
                // entry is bound further down and bound again near the end of the method.
                ribMenuOpen.Command = (RibbonCommand)Resources["OpenCommand"];
                ribMenuSave.Command = (RibbonCommand)Resources["SaveCommand"];
                ribMenuSaveAs.Command = (RibbonCommand)Resources["SaveAsCommand"];
                ribMenuSaveAsGlobal.Command = (RibbonCommand)Resources["SaveAsGlobalCommand"];
                ribMenuSaveAsIndividual.Command = (RibbonCommand)Resources["SaveAsIdividualCommand"];
                ribMenuPrint.Command = (RibbonCommand)Resources["PrintCommand"];
                ribMenuPreview.Command = (RibbonCommand)Resources["ReportCommand"];
                ribMenuTransfer.Command = (RibbonCommand)Resources["TransferCommand"];

                // Options and Coding help share the Extras tab. They use OptionCommand and
                // CodingCommand, whose strings UpdateRibbonCommandStrings has just translated.
                ribMenuOptions.Command = (RibbonCommand)Resources["OptionCommand"];
                ribMenuCoding.Command = (RibbonCommand)Resources["CodingCommand"];

                // The General Applications entry is bound to GeneralCommand, which is translated
                // with IDS_Melvadex_LBL9 and IDS_Melvadex_LBL88.
                ribMenuApplications.Command = (RibbonCommand)Resources["GeneralCommand"];

                // The About entry shows the combined two-key description built for AboutCommand in
                // UpdateRibbonCommandStrings.
                ribMenuAbout.Command = (RibbonCommand)Resources["AboutCommand"];

                // New is bound here on the toolbar and File-menu copies; the application-menu copy
                // was bound at the top of the command block.
                ribToolNew.Command = (RibbonCommand)Resources["NewCommand"];
                ribMenuNew.Command = (RibbonCommand)Resources["NewCommand"];

                // Tool Tip for Counters
                ((RibbonToolTip)(PulseCounterAppMenu.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10", ((RibbonCommand)Resources["PulseCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(PulseCounterAppMenu.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL89", ((RibbonCommand)Resources["PulseCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ShiftCounterAppMenu.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13", ((RibbonCommand)Resources["ShiftCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ShiftCounterAppMenu.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL90", ((RibbonCommand)Resources["ShiftCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(BatchCounterAppMenu.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14", ((RibbonCommand)Resources["BatchCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(BatchCounterAppMenu.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL91", ((RibbonCommand)Resources["BatchCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(TachometerAppMenu.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", ((RibbonCommand)Resources["TachometerCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(TachometerAppMenu.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL92", ((RibbonCommand)Resources["TachometerCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(TimerAppMenu.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", ((RibbonCommand)Resources["TimerCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(TimerAppMenu.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL93", ((RibbonCommand)Resources["TimerCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)(PulseCounterTool.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10", ((RibbonCommand)Resources["PulseCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(PulseCounterTool.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL89", ((RibbonCommand)Resources["PulseCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ShiftCounterTool.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13", ((RibbonCommand)Resources["ShiftCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ShiftCounterTool.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL90", ((RibbonCommand)Resources["ShiftCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(BatchCounterTool.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14", ((RibbonCommand)Resources["BatchCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(BatchCounterTool.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL91", ((RibbonCommand)Resources["BatchCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(TachometerTool.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", ((RibbonCommand)Resources["TachometerCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(TachometerTool.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL92", ((RibbonCommand)Resources["TachometerCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(TimerTool.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", ((RibbonCommand)Resources["TimerCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(TimerTool.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL93", ((RibbonCommand)Resources["TimerCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)(PulseCounterTab.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10", ((RibbonCommand)Resources["PulseCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(PulseCounterTab.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL89", ((RibbonCommand)Resources["PulseCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ShiftCounterTab.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13", ((RibbonCommand)Resources["ShiftCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ShiftCounterTab.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL90", ((RibbonCommand)Resources["ShiftCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(BatchCounterTab.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14", ((RibbonCommand)Resources["BatchCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(BatchCounterTab.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL91", ((RibbonCommand)Resources["BatchCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(TachometerTab.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", ((RibbonCommand)Resources["TachometerCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(TachometerTab.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL92", ((RibbonCommand)Resources["TachometerCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(TimerTab.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", ((RibbonCommand)Resources["TimerCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(TimerTab.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL93", ((RibbonCommand)Resources["TimerCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)(PulseTabButton.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10", ((RibbonCommand)Resources["PulseCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(PulseTabButton.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL89", ((RibbonCommand)Resources["PulseCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ShiftTabButton.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13", ((RibbonCommand)Resources["ShiftCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ShiftTabButton.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL90", ((RibbonCommand)Resources["ShiftCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(BatchTabButton.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14", ((RibbonCommand)Resources["BatchCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(BatchTabButton.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL91", ((RibbonCommand)Resources["BatchCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(TachoTabButton.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", ((RibbonCommand)Resources["TachometerCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(TachoTabButton.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL92", ((RibbonCommand)Resources["TachometerCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(TimerTabButton.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", ((RibbonCommand)Resources["TimerCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(TimerTabButton.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL93", ((RibbonCommand)Resources["TimerCommand"]).ToolTipDescription.ToString());

                //// Tool Tip for File Menu button
                ((RibbonToolTip)(ribToolOpen.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL17", ((RibbonCommand)Resources["OpenCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribToolOpen.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL82", ((RibbonCommand)Resources["OpenCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribToolSave.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL18", ((RibbonCommand)Resources["SaveCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribToolSave.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL83", ((RibbonCommand)Resources["SaveCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribToolSaveAsGlobal.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL166", ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribToolSaveAsGlobal.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL180", ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribToolSaveAsIndividual.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL167", ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribToolSaveAsIndividual.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL181", ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribToolPrint.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL39", ((RibbonCommand)Resources["PrintCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribToolPrint.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL85", ((RibbonCommand)Resources["PrintCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribToolPreview.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL79", ((RibbonCommand)Resources["ReportCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribToolPreview.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL86", ((RibbonCommand)Resources["ReportCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribToolTransfer.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL23", ((RibbonCommand)Resources["TransferCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribToolTransfer.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL84", ((RibbonCommand)Resources["TransferCommand"]).ToolTipDescription.ToString());

                 //// Tool Tip for File Menu button
                 ((RibbonToolTip)(ribAppNew.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL16", ((RibbonCommand)Resources["NewCommand"]).ToolTipTitle.ToString());
                 ((RibbonToolTip)(ribAppNew.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL81", ((RibbonCommand)Resources["NewCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribAppOpen.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL17", ((RibbonCommand)Resources["OpenCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribAppOpen.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL82", ((RibbonCommand)Resources["OpenCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribAppSave.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL18", ((RibbonCommand)Resources["SaveCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribAppSave.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL83", ((RibbonCommand)Resources["SaveCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribAppSaveAs.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL19", ((RibbonCommand)Resources["SaveAsCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribAppSaveAs.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL83", ((RibbonCommand)Resources["SaveAsCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribAppSaveAsGlobal.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL166", ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribAppSaveAsGlobal.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL180", ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribAppSaveAsIndividual.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL167", ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribAppSaveAsIndividual.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL181", ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribAppPrint.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL39", ((RibbonCommand)Resources["PrintCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribAppPrint.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL85", ((RibbonCommand)Resources["PrintCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribAppPreview.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL79", ((RibbonCommand)Resources["ReportCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribAppPreview.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL86", ((RibbonCommand)Resources["ReportCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribAppTransfer.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL23", ((RibbonCommand)Resources["TransferCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribAppTransfer.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL84", ((RibbonCommand)Resources["TransferCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)(ribMenuOpen.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL17", ((RibbonCommand)Resources["OpenCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribMenuOpen.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL82", ((RibbonCommand)Resources["OpenCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribMenuSave.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL18", ((RibbonCommand)Resources["SaveCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribMenuSave.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL83", ((RibbonCommand)Resources["SaveCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribMenuSaveAs.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL19", ((RibbonCommand)Resources["SaveAsCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribMenuSaveAs.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL83", ((RibbonCommand)Resources["SaveAsCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribMenuSaveAsGlobal.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL166", ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribMenuSaveAsGlobal.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL180", ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribMenuSaveAsIndividual.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL167", ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribMenuSaveAsIndividual.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL181", ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribMenuPrint.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL39", ((RibbonCommand)Resources["PrintCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribMenuPrint.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL85", ((RibbonCommand)Resources["PrintCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribMenuPreview.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL79", ((RibbonCommand)Resources["ReportCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribMenuPreview.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL86", ((RibbonCommand)Resources["ReportCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribMenuTransfer.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL23", ((RibbonCommand)Resources["TransferCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribMenuTransfer.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL84", ((RibbonCommand)Resources["TransferCommand"]).ToolTipDescription.ToString());
                //// Tool Tip for Extras Menu button
                ((RibbonToolTip)(ribMenuOptions.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL22", ((RibbonCommand)Resources["OptionCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribMenuOptions.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL125", ((RibbonCommand)Resources["OptionCommand"]).ToolTipDescription.ToString());
                ((RibbonToolTip)(ribMenuCoding.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL4", ((RibbonCommand)Resources["CodingCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribMenuCoding.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL87", ((RibbonCommand)Resources["CodingCommand"]).ToolTipDescription.ToString());

                //// Tool Tip for Help Menu button
                try
                {
                    ((RibbonToolTip)(ribMenuUsermanual.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL184", ((RibbonCommand)Resources["UserManual"]).ToolTipTitle.ToString());
                    ((RibbonToolTip)(ribMenuUsermanual.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL185", ((RibbonCommand)Resources["UserManual"]).ToolTipDescription.ToString());

                    ((RibbonToolTip)(ribMenuSupplementaryUsermanual.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL187", ((RibbonCommand)Resources["SupplementaryUserManual"]).ToolTipTitle.ToString());
                    ((RibbonToolTip)(ribMenuSupplementaryUsermanual.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL188", ((RibbonCommand)Resources["SupplementaryUserManual"]).ToolTipDescription.ToString());
                }
                catch
                {
                    
                }
                ((RibbonToolTip)(ribMenuApplications.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL9", ((RibbonCommand)Resources["GeneralCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribMenuApplications.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL88", ((RibbonCommand)Resources["GeneralCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)(ribMenuAbout.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL25", ((RibbonCommand)Resources["AboutCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribMenuAbout.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL25") + " " + LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL26", ((RibbonCommand)Resources["AboutCommand"]).ToolTipDescription.ToString());



                // New button (QAT, File Menu and RibonApplication(Orb)
                 ((RibbonToolTip)(ribToolNew.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL16", ((RibbonCommand)Resources["NewCommand"]).ToolTipTitle.ToString());
                 ((RibbonToolTip)(ribToolNew.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL81", ((RibbonCommand)Resources["NewCommand"]).ToolTipDescription.ToString());

                // The File-menu New entry already holds NewCommand from the assignment above.
                // Setting a dependency property to the object it already holds causes no change.
                // Passing through null first forces two real changes, so the control picks up the
                // command's newly translated strings.
                ribMenuNew.Command = null;
                // NewCommand goes back on the entry right after the null, before its tooltip is
                // rewritten from that command's ToolTipTitle and ToolTipDescription.
                ribMenuNew.Command = (RibbonCommand)Resources["NewCommand"];
                ((RibbonToolTip)(ribMenuNew.ToolTip)).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL16", ((RibbonCommand)Resources["NewCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)(ribMenuNew.ToolTip)).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL81", ((RibbonCommand)Resources["NewCommand"]).ToolTipDescription.ToString());

                // The entry is refreshed after it is rebound and its tooltip is rewritten.
                // UpdateRibbonCommandStrings had refreshed it once before, when only the command's
                // strings had changed.
                ribMenuNew.Refresh();
                // Reached only when every header, command and tooltip above was set. Failures in
                // the inner manual-tooltip block do not stop this, because that block swallows its
                // own exceptions.
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                // A localization failure is only logged, so part of the ribbon can stay in the old
                // language with nothing shown to the user.
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                // Also catches an InvalidCastException, thrown when a control's ToolTip is not a
                // RibbonToolTip, and a NullReferenceException, thrown when a resource key or
                // tooltip is missing.
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Translates the shared RibbonCommand objects themselves: LabelTitle, ToolTipTitle and
        /// ToolTipDescription, plus the group captions that only have a LabelTitle. Every control
        /// bound to a command shows these strings, so each command is translated once here instead
        /// of once per copy. The About description is built from two keys joined with a space,
        /// IDS_Melvadex_LBL25 and IDS_Melvadex_LBL26, and only the second lookup gets the current
        /// description. Some keys are reused across commands; IDS_Melvadex_LBL83, for example, serves
        /// both Save and Save As descriptions.
        /// </summary>
        private void UpdateRibbonCommandStrings()
        {
            // This method writes no StartMethod or EndMethod log entries. Its own catch means a
            // missing command key stops only the command strings after that key.
            // LoadLocalizationStrings still goes on to translate the headers and tab captions.
            try
            {
                // Ribbon Application Commands
                ((RibbonCommand)Resources["MenuGroupCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL78", ((RibbonCommand)Resources["MenuGroupCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["NewCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL74", ((RibbonCommand)Resources["NewCommand"]).LabelTitle.ToString()); 
                ((RibbonCommand)Resources["NewCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL16", ((RibbonCommand)Resources["NewCommand"]).ToolTipTitle.ToString());
               ((RibbonCommand)Resources["NewCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL81", ((RibbonCommand)Resources["NewCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["OpenCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL75", ((RibbonCommand)Resources["OpenCommand"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["OpenCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL17", ((RibbonCommand)Resources["OpenCommand"]).ToolTipTitle.ToString());
                ((RibbonCommand)Resources["OpenCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL82", ((RibbonCommand)Resources["OpenCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["SaveCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL76", ((RibbonCommand)Resources["SaveCommand"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["SaveCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL18", ((RibbonCommand)Resources["SaveCommand"]).ToolTipTitle.ToString());
                ((RibbonCommand)Resources["SaveCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL83", ((RibbonCommand)Resources["SaveCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["SaveAsCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL77", ((RibbonCommand)Resources["SaveAsCommand"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["SaveAsCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL19", ((RibbonCommand)Resources["SaveAsCommand"]).ToolTipTitle.ToString());
                ((RibbonCommand)Resources["SaveAsCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL83", ((RibbonCommand)Resources["SaveAsCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["SaveAsGlobalCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL178", ((RibbonCommand)Resources["SaveAsGlobalCommand"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL166", ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipTitle.ToString());
                ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL180", ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["SaveAsIdividualCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL179", ((RibbonCommand)Resources["SaveAsIdividualCommand"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL167", ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipTitle.ToString());
                ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL181", ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["PrintCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL39", ((RibbonCommand)Resources["PrintCommand"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["PrintCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL39", ((RibbonCommand)Resources["PrintCommand"]).ToolTipTitle.ToString());
                ((RibbonCommand)Resources["PrintCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL85", ((RibbonCommand)Resources["PrintCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["ReportCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL79", ((RibbonCommand)Resources["ReportCommand"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["ReportCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL79", ((RibbonCommand)Resources["ReportCommand"]).ToolTipTitle.ToString());
                ((RibbonCommand)Resources["ReportCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL86", ((RibbonCommand)Resources["ReportCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["SummaryGroupCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL38", ((RibbonCommand)Resources["SummaryGroupCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["TransferGroupCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL23", ((RibbonCommand)Resources["TransferGroupCommand"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["TransferCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL23", ((RibbonCommand)Resources["TransferCommand"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["TransferCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL23", ((RibbonCommand)Resources["TransferCommand"]).ToolTipTitle.ToString());
                ((RibbonCommand)Resources["TransferCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL84", ((RibbonCommand)Resources["TransferCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["CounterGroupCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL58", ((RibbonCommand)Resources["CounterGroupCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["PulseCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL71", ((RibbonCommand)Resources["PulseCommand"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["PulseCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10", ((RibbonCommand)Resources["PulseCommand"]).ToolTipTitle.ToString());
                ((RibbonCommand)Resources["PulseCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL89", ((RibbonCommand)Resources["PulseCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["ShiftCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL72", ((RibbonCommand)Resources["ShiftCommand"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["ShiftCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13", ((RibbonCommand)Resources["ShiftCommand"]).ToolTipTitle.ToString());
                ((RibbonCommand)Resources["ShiftCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL90", ((RibbonCommand)Resources["ShiftCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["BatchCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL73", ((RibbonCommand)Resources["BatchCommand"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["BatchCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14", ((RibbonCommand)Resources["BatchCommand"]).ToolTipTitle.ToString());
                ((RibbonCommand)Resources["BatchCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL91", ((RibbonCommand)Resources["BatchCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["TachometerCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", ((RibbonCommand)Resources["TachometerCommand"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["TachometerCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", ((RibbonCommand)Resources["TachometerCommand"]).ToolTipTitle.ToString());
                ((RibbonCommand)Resources["TachometerCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL92", ((RibbonCommand)Resources["TachometerCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["TimerCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", ((RibbonCommand)Resources["TimerCommand"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["TimerCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", ((RibbonCommand)Resources["TimerCommand"]).ToolTipTitle.ToString());
                ((RibbonCommand)Resources["TimerCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL93", ((RibbonCommand)Resources["TimerCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["OptionCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL22", ((RibbonCommand)Resources["OptionCommand"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["OptionCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL22", ((RibbonCommand)Resources["OptionCommand"]).ToolTipTitle.ToString());
                ((RibbonCommand)Resources["OptionCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL125", ((RibbonCommand)Resources["OptionCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["ExitCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL20", ((RibbonCommand)Resources["ExitCommand"]).LabelTitle.ToString());

                // Extras
                ((RibbonCommand)Resources["CodingCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL4", ((RibbonCommand)Resources["CodingCommand"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["CodingCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL4", ((RibbonCommand)Resources["CodingCommand"]).ToolTipTitle.ToString());
                ((RibbonCommand)Resources["CodingCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL87", ((RibbonCommand)Resources["CodingCommand"]).ToolTipDescription.ToString());

                // Help
                ((RibbonCommand)Resources["UserManual"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL184", ((RibbonCommand)Resources["UserManual"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["UserManual"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL184", ((RibbonCommand)Resources["UserManual"]).ToolTipTitle.ToString());
                ((RibbonCommand)Resources["UserManual"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL185", ((RibbonCommand)Resources["UserManual"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["SupplementaryUserManual"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL187", ((RibbonCommand)Resources["SupplementaryUserManual"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["SupplementaryUserManual"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL187", ((RibbonCommand)Resources["SupplementaryUserManual"]).ToolTipTitle.ToString());
                ((RibbonCommand)Resources["SupplementaryUserManual"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL188", ((RibbonCommand)Resources["SupplementaryUserManual"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["GeneralCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL9", ((RibbonCommand)Resources["GeneralCommand"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["GeneralCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL9", ((RibbonCommand)Resources["GeneralCommand"]).ToolTipTitle.ToString());
                ((RibbonCommand)Resources["GeneralCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL88", ((RibbonCommand)Resources["GeneralCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["AboutCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL25", ((RibbonCommand)Resources["AboutCommand"]).LabelTitle.ToString());
                ((RibbonCommand)Resources["AboutCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL25", ((RibbonCommand)Resources["AboutCommand"]).ToolTipTitle.ToString());
                ((RibbonCommand)Resources["AboutCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL25") + " " + LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL26",  ((RibbonCommand)Resources["AboutCommand"]).ToolTipDescription.ToString());

                // The New copies and the application menu are refreshed after the command strings
                // change. Their labels are shown through the command objects just translated.
                ribAppNew.Refresh();
                // The whole application menu, the ribbon orb's drop-down, is refreshed so its
                // items pick up the translated command labels.
                ribApplication.Refresh();
                ribMenuNew.Refresh();
                // The toolbar New button is refreshed here. Its command and tooltip are set again
                // later in LoadLocalizationStrings.
                ribToolNew.Refresh();
            }
            catch (MelvadexException exception)
            {
                // Only logged. The caller, LoadLocalizationStrings, goes on without knowing that
                // some command strings kept their old text.
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Function to enable the ribbon menu items.
        /// </summary>
        public void EnableMenuItems()
        {
            // Turns on the preview, print, save, both USB saves and transfer items: twenty
            // controls across the application menu, the File menu and the Quick Access Toolbar.
            // New and Open are left unchanged, and nothing in this view turns any of them off
            // again.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // Each command appears in up to three places, and each copy is enabled separately.
                // A new copy of a file command must be added here, or it keeps whatever enabled
                // state the markup gave it.
                ribAppPreview.IsEnabled = true;
                ribAppPrint.IsEnabled = true;
                ribAppSave.IsEnabled = true;
                ribAppSaveAs.IsEnabled = true;
                ribAppSaveAsGlobal.IsEnabled = true;
                ribAppSaveAsIndividual.IsEnabled = true;
                ribAppTransfer.IsEnabled = true;
                ribMenuPreview.IsEnabled = true;
                ribMenuPrint.IsEnabled = true;
                ribMenuSave.IsEnabled = true;
                ribMenuSaveAs.IsEnabled = true;
                ribMenuSaveAsGlobal.IsEnabled = true;
                ribMenuSaveAsIndividual.IsEnabled = true;
                ribMenuTransfer.IsEnabled = true;
                // The toolbar group has six items rather than seven, because it has no Save As
                // button.
                ribToolPreview.IsEnabled = true;
                ribToolPrint.IsEnabled = true;
                ribToolSave.IsEnabled = true;
                ribToolSaveAsGlobal.IsEnabled = true;
                ribToolSaveAsIndividual.IsEnabled = true;
                ribToolTransfer.IsEnabled = true;

                // A failure partway through leaves some items enabled and the rest as they were,
                // since nothing is rolled back.
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// About, Options and General Applications only raise their event. A MelvadexException from a
        /// handler is logged but not shown to the user, unlike in the file, print and transfer
        /// handlers.
        /// </summary>
        private void About_Click(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // A MelvadexException or any other failure in a subscriber is logged, and About_Click
            // returns normally.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // A new EventArgs is passed, with no data; subscribers decide what the About
                // action shows.
                AboutExecuted(this, new EventArgs());

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Raises OptionExecuted with an empty EventArgs. Subscriber failures are only logged,
        /// following the same rule as About_Click.
        /// </summary>
        private void Option_Click(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                OptionExecuted(this, new EventArgs());

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Raises GeneralApplicationExecuted with an empty EventArgs. Any subscriber failure is
        /// only logged, with nothing shown to the user.
        /// </summary>
        private void GeneralApplications_Click(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                GeneralApplicationExecuted(this, new EventArgs());

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }
        
        /// <summary>
        /// Runs validation first and turns its result into the transfer mode. Then it always raises
        /// TransferExecuted, even when the values failed validation.
        /// </summary>
        private void Transfer_Click(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
             Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
             try
            {
                // The event starts with an empty handler, so this raise happens whether or not
                // anyone subscribed. With no subscribers, IsUpdatedPresetPrescalerValues keeps
                // whatever value it last had.
                if (ValidatePresetPrescalerUserTimes != null)
                {
                    ValidatePresetPrescalerUserTimes(this, new EventArgs());
                }

                // // To check mode of Transfer
                 if (MelvadexConstants.IsUpdatedPresetPrescalerValues)
                 {
                     // Values that passed validation select write mode. For example, a handler
                     // leaving IsUpdatedPresetPrescalerValues true gives IsReadMode false, and
                     // false gives IsReadMode true.
                     MelvadexConstants.IsReadMode = false;
                 }
                 else
                 {
                     MelvadexConstants.IsReadMode = true;
                 }

                // Raised whatever the validation result was. Subscribers must check IsReadMode
                // rather than assume the values in the form are ready to send.
                TransferExecuted(this, new EventArgs());

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
             catch (MelvadexException exception)
             {
                 // The error is logged first and then shown. The message box is modal, so the
                 // handler returns only after the user closes it.
                 Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                 // Only MelvadexException messages reach the user, captioned with IDS_Melvadex_LBL59.
                 // Other exceptions are only logged.
                 MessageBox.Show(exception.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
             }
             catch (Exception exception)
             {
                 Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
             }
        }

        /// <summary>
        /// Validates and then raises ReportExecuted only when validation succeeded. A failed
        /// validation leaves the report click with no visible effect from this view.
        /// </summary>
        private void Report_Click(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // Validation handlers are expected to show their own messages. This handler adds
                // none when the flag comes back false.
                if (ValidatePresetPrescalerUserTimes != null)
                {
                    ValidatePresetPrescalerUserTimes(this, new EventArgs());
                }

                // // To generating the Report
                if (MelvadexConstants.IsUpdatedPresetPrescalerValues)
                {
                    // Subscribers can rely on the preset and prescaler values having passed
                    // validation when this event reaches them from Report_Click.
                    ReportExecuted(this, new EventArgs());
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                MessageBox.Show(exception.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Closes the application's main window directly. A MelvadexException thrown during the
        /// close is shown in a message box, and any other exception is only logged.
        /// </summary>
        private void Exit_Click(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                 // Close the Application after confirming
                 Application.Current.MainWindow.Close();

                // Reached after Close returns; whatever happens during closing runs inside that
                // call.
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                MessageBox.Show(exception.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// The dialog is created before the try so the finally block can always dispose it,
        /// including when a MelvadexException is thrown for a wrong extension. A cancelled dialog
        /// raises nothing and shows nothing.
        /// </summary>
        private void Open_Click(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            // Built before the try block so the finally block always has a dialog to dispose, even
            // when a MelvadexException is thrown for a wrong extension.
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            try
            {
                // To open the open file dialog box
                dialog.InitialDirectory = ApplicationSettings.DefaultConfigurationPath;
                // The dialog lists only .tprj files, but the user can still type another name. The
                // extension check below catches that case.
                dialog.Filter = ProjectFileFilter;

                // If the Settings has opened succesfully then the condition becomes true and executes the 
                // user settings
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The check compares with the culture and is case-sensitive: "plant.tprj" is
                    // opened, while "plant.TPRJ" or "plant.xml" is rejected with IDS_Melvadex_MSG33.
                    if (dialog.FileName.EndsWith(ProjectFileFilter.Substring(ProjectFileFilter.LastIndexOf(".", StringComparison.CurrentCulture), 5), StringComparison.CurrentCulture))
                    {
                        // Only a confirmed dialog with a name ending in ".tprj" gets here.
                        // Subscribers get the full path, and this view does not update
                        // MelvadexConstants.CurrentConfigurationPath itself.
                        OpenConfigurationExecuted(this, new DataEventArgs<string>(dialog.FileName));
                    }
                    else
                    {
                        // The resource key goes into the exception. The catch below logs it and
                        // shows its Melvadex772ErrorMessage to the user.
                        throw new MelvadexException("IDS_Melvadex_MSG33");
                    }
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                // The wrong-extension case ends here. The message box appears while the dialog
                // object still exists, and the finally block disposes it afterwards.
                MessageBox.Show(exception.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
            finally
            {
                // Runs on every path out of the try block, including a cancelled dialog and the
                // rethrown wrong-extension error, so the WinForms dialog is always released.
                dialog.Dispose();
            }
        }

        /// <summary>
        /// Save goes through Save As whenever no file is current, that is, when
        /// MelvadexConstants.IsFileOpened is false. That is the case at first use and after every USB
        /// save, because both USB save handlers clear the flag. Otherwise the configuration is
        /// written to MelvadexConstants.CurrentConfigurationPath without asking.
        /// </summary>
        private void Save_Click(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Validates first. Then it either saves to the known path or, when no file is current,
            // falls back to Save As with a dialog.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {

                // Validation runs before the branch, so both the quiet save and the dialog save
                // need IsUpdatedPresetPrescalerValues to come back true.
                if (ValidatePresetPrescalerUserTimes != null)
                {
                    ValidatePresetPrescalerUserTimes(this, new EventArgs());
                }

                // // On Save to validate the Preset Prescaler User Times before saving it to the file
                if (MelvadexConstants.IsUpdatedPresetPrescalerValues)
                {
                    // IsFileOpened is the only test. CurrentConfigurationPath is not checked, so
                    // the flag alone decides whether a dialog appears.
                    if (!(MelvadexConstants.IsFileOpened))
                    {
                        // SaveAsConfiguration passes on a MelvadexException, which the catch below
                        // then shows to the user.
                        SaveAsConfiguration();
                    }
                    else
                    {
                        // Writes to the current path without a dialog. CurrentConfigurationPath
                        // was set by an earlier Save As, or by code outside this view when a file
                        // was opened.
                        SaveConfigurationExecuted(this, new DataEventArgs<string>(MelvadexConstants.CurrentConfigurationPath)); 
                    }
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);

            }
            catch (MelvadexException exception)
            {
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                MessageBox.Show(exception.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Always asks for a file name through SaveAsConfiguration, even when a file is already
        /// current. The user can pick a new target this way.
        /// </summary>
        private void SaveAS_Click(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {

                // Validation runs once here and again inside SaveAsConfiguration after the user
                // confirms a file name. Subscribers therefore see two validation requests for one
                // Save As.
                if (ValidatePresetPrescalerUserTimes != null)
                {
                    ValidatePresetPrescalerUserTimes(this, new EventArgs());
                }

                // // On Save to validate the Preset Prescaler User Times before saving it to the file
                if (MelvadexConstants.IsUpdatedPresetPrescalerValues)
                {
                    // A MelvadexException from SaveAsConfiguration reaches the catch below and is
                    // shown to the user. Other failures were already swallowed inside it.
                    SaveAsConfiguration();
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                MessageBox.Show(exception.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Public so callers other than the ribbon can force a save with a file dialog. It passes
        /// on MelvadexException and swallows all other exceptions after logging them. Callers must
        /// handle MelvadexException and should check IsSave to learn whether a file was written.
        /// </summary>
        public void SaveAsConfiguration()
        {
            // Asks for a target file, makes sure it ends in ".tprj", raises
            // SaveConfigurationExecuted, and then records the file as current. It is called from
            // Save_Click when no file is open and from SaveAS_Click.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            // Built before the try block so the finally block can dispose it on every path,
            // including the rethrow of a MelvadexException.
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            try
            {
                // Reset at the start so a stale true from an earlier call cannot be read after
                // this call is cancelled or fails.
                IsSave = false;
                // To open the save file dialog box
                dialog.InitialDirectory = ApplicationSettings.DefaultConfigurationPath;
                // The dialog also opens in ApplicationSettings.DefaultConfigurationPath, so Open
                // and Save As start in the same folder.
                dialog.Filter = ProjectFileFilter;

                // If the Settings has opened succesfully then the condition becomes true and executes the 
                // user settings
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                        // // On Save to validate the Preset Prescaler User Times before saving it to the file
                        if (ValidatePresetPrescalerUserTimes != null)
                        {
                            ValidatePresetPrescalerUserTimes(this, new EventArgs());
                        }

                    // Takes the text from the last "." in the filter plus 5 characters, which
                    // gives ".tprj" for the current filter.
                    string fileExtension = (ProjectFileFilter.Substring(ProjectFileFilter.LastIndexOf(".", StringComparison.CurrentCulture), 5));
                    // The comparison matches case. "plant" becomes "plant.tprj", and "plant.TPRJ"
                    // does not match, so it becomes "plant.TPRJ.tprj".
                    if (!dialog.FileName.EndsWith(fileExtension, StringComparison.CurrentCulture))
                     {
                         // The corrected name is written back into the dialog's FileName, so the
                         // event payload and the stored current path both use the name with the
                         // suffix.
                         dialog.FileName = (dialog.FileName + fileExtension);
                     }
                     // The event is raised before the current path is updated. During the event
                     // MelvadexConstants.CurrentConfigurationPath still holds the previous path, so
                     // handlers must use the path in the event data.
                     SaveConfigurationExecuted(this, new DataEventArgs<string>(dialog.FileName));
                    // The file becomes current only after the save event returns without throwing.
                    // A later Save then writes to it with no dialog.
                    MelvadexConstants.IsFileOpened = true;
                    // Updated after the event, so a subscriber that throws leaves the previous
                    // path in place.
                    MelvadexConstants.CurrentConfigurationPath = dialog.FileName;
                    // Set last. True means the dialog was confirmed, the event completed and the
                    // new path was stored.
                    IsSave = true;
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                // Logged here, then rethrown. The calling click handler shows it, so the user sees
                // one message box, not two.
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                // A bare throw keeps the original stack trace. IsSave is still false at this
                // point.
                throw;
            }
            catch (Exception exception)
            {
                // Non-Melvadex failures end here without a message to the user. IsSave stays false and
                // the current path is unchanged.
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
            finally
            {
                // Disposes the dialog on every path out of the method, including the rethrow
                // above.
                dialog.Dispose();
            }
        }

        /// <summary>
        /// Validates first and raises PrintExecuted only when IsUpdatedPresetPrescalerValues comes
        /// back true.
        /// </summary>
        private void Print_Click(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                if (ValidatePresetPrescalerUserTimes != null)
                {
                    ValidatePresetPrescalerUserTimes(this, new EventArgs());
                }

                // A false flag skips printing with no message from this view. The validation
                // handlers are expected to have told the user why.
                if (MelvadexConstants.IsUpdatedPresetPrescalerValues)
                {
                    PrintExecuted(this, new EventArgs());
                }
             
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                MessageBox.Show(exception.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// The Coding help and both manual handlers show a MelvadexException before logging it; other
        /// exceptions are only logged.
        /// </summary>
        private void CodingHelp_Click(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // CodingHelp_Click only raises CodingHelpExecuted; any other work is left to
            // subscribers.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // To display the coding help screen
                CodingHelpExecuted(this, new EventArgs());

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                // The message box comes before the log entry. The error is therefore written to
                // the log only after the user closes the modal box.
                MessageBox.Show(exception.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Maps the pulse counter command to its enum value and hands it to LoadCounter, which
        /// raises ProgrammingExecuted.
        /// </summary>
        private void Pulse_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // Convert.ToInt32 on an enum member gives its underlying integer, the same number
                // HighlightCounter later compares with CurrentCounter.
                LoadCounter(Convert.ToInt32(MelvadexConstants.Counter.PulseCounter, CultureInfo.InvariantCulture));
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                // LoadCounter catches its own failures inside its try block. This catch only sees
                // failures from the conversion, from the logging calls, or from LoadCounter's
                // StartMethod, which runs outside that try block.
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Same path as Pulse_Executed, passing the ShiftCounter value.
        /// </summary>
        private void Shift_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                LoadCounter(Convert.ToInt32(MelvadexConstants.Counter.ShiftCounter, CultureInfo.InvariantCulture));
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Same path as Pulse_Executed, passing the BatchCounter value.
        /// </summary>
        private void Batch_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                LoadCounter(Convert.ToInt32(MelvadexConstants.Counter.BatchCounter, CultureInfo.InvariantCulture));
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Same path as Pulse_Executed, passing the Tachometer value.
        /// </summary>
        private void Tachometer_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                LoadCounter(Convert.ToInt32(MelvadexConstants.Counter.Tachometer, CultureInfo.InvariantCulture));
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Same path as Pulse_Executed, passing the TimerCounter value.
        /// </summary>
        private void Timer_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                LoadCounter(Convert.ToInt32(MelvadexConstants.Counter.TimerCounter, CultureInfo.InvariantCulture));
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// The common end of the five counter handlers. It raises ProgrammingExecuted with the
        /// counter number, and it is the place where a subscriber's MelvadexException is shown to
        /// the user.
        /// </summary>
        private void LoadCounter(int currentCounter)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // This view does not set MelvadexConstants.CurrentCounter or call HighlightCounter
                // itself. Subscribers must do both if the tab border is to follow the selection.
                ProgrammingExecuted(this, new DataEventArgs<int>(currentCounter));

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                // A counter-load error reaches the user from here, not from the calling handler,
                // whose own catch only logs.
                MessageBox.Show(exception.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        private void RibbonCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// A global USB save first asks for a folder, then raises SaveUsbFileExecuted with
        /// MelvadexConstants.Individual false. It runs only when validation leaves
        /// IsUpdatedPresetPrescalerValues true.
        /// </summary>
        private void SaveASGlobal_Click(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Saves the configuration to a USB folder for all devices. Validation and a chosen
            // folder are both required before SaveUsbFileExecuted is raised.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // Unlike the individual save, no device count or serial number is checked here.
                if (ValidatePresetPrescalerUserTimes != null)
                {
                    ValidatePresetPrescalerUserTimes(this, new EventArgs());
                }

                // // On Save to validate the Preset Prescaler User Times before saving it to the file
                if (MelvadexConstants.IsUpdatedPresetPrescalerValues)
                {
                    // Set before the folder dialog and the event, so subscribers can tell this
                    // save from an individual one.
                    MelvadexConstants.Individual = false;
                    // Returns false when no folder was picked, and then nothing is saved.
                    if (SaveUSBFile())
                    {
                        // Handlers can reach MelvadexConstants.USBFileSavePath, the folder just
                        // picked.
                        this.SaveUsbFileExecuted(this, new EventArgs());
                        // SaveUSBFile set IsFileOpened to true when the folder was picked, and
                        // this clears it again. After a USB save, the next plain Save asks for a
                        // file name.
                        MelvadexConstants.IsFileOpened = false;
                    }
                }
                
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                MessageBox.Show(exception.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            } 
        }

        /// <summary>
        /// Shows the IDS_Melvadex_MSG68 notice, then a folder dialog. Only a confirmed folder updates
        /// MelvadexConstants.USBFileSavePath and sets IsFileOpened. Callers clear IsFileOpened again
        /// right after raising their save event.
        /// </summary>
        /// <returns>True when a folder was chosen.</returns>
        private bool SaveUSBFile()
        {
            // StartMethod and the notice box both come before the try block, so a failure in
            // either goes straight to the caller's catch blocks.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            // The MSG68 notice is shown every time, before the folder dialog, with an information
            // icon and the usual LBL59 caption.
            MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG68"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Information);
            // The WinForms folder dialog is released in the finally block below on every path out
            // of the try block.
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            // Stays false unless the user confirms a folder. A cancelled dialog and a swallowed
            // non-Melvadex exception both return false.
            bool folderChosen = false;
            try
            {
                // To open the folder browser dialog box
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Set only on OK. Both callers clear it again right after raising
                    // SaveUsbFileExecuted.
                    MelvadexConstants.IsFileOpened = true;
                    // The chosen folder is stored in shared static state rather than passed in
                    // event data. Subscribers to SaveUsbFileExecuted read it from
                    // MelvadexConstants.USBFileSavePath.
                    MelvadexConstants.USBFileSavePath = dialog.SelectedPath;
                    folderChosen = true;
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                // Rethrown so the calling click handler shows the message. The finally block still
                // disposes the dialog first.
                throw;
            }
            catch (Exception exception)
            {
                // Other failures are only logged, and the method returns false, so the caller
                // quietly skips the save.
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
            finally
            {
                dialog.Dispose();
            }
            // Returned after the finally block has run, so the dialog is already disposed when the
            // caller gets the result.
            return folderChosen;
        }

        /// <summary>
        /// An individual USB save needs one connected device and a six-digit device serial number.
        /// When the serial is read from the device, CheckMultipleDevicesConnected is raised first,
        /// and more than one device stops the save with IDS_Melvadex_MSG59. Zero or one device lets it
        /// go on. The serial checks and the save are the same in both branches. The finally block
        /// clears MelvadexConstants.DeviceSerialNo on every path, including success, so each individual
        /// save needs a fresh serial.
        /// </summary>
        private void SaveASIdividual_Click(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // Validation runs before the device check, but a warning about several devices is
                // shown even when validation failed.
                if (ValidatePresetPrescalerUserTimes != null)
                {
                    ValidatePresetPrescalerUserTimes(this, new EventArgs());
                }

                // When the serial number comes from the device, the number of connected devices is
                // checked first. Only one or zero devices lets the serial checks go on.
                if (MelvadexConstants.IsReadDeviceSerialNumber)
                {
                    if (this.CheckMultipleDevicesConnected != null)
                    {
                        this.CheckMultipleDevicesConnected(this, new EventArgs());
                    }

                    // More than one device gets the MSG59 notice and nothing is saved. The serial
                    // number is still cleared by the finally block.
                    if (MelvadexConstants.TotalDevicesConnectedToSystem > 1)
                    {
                        MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG59"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else if (MelvadexConstants.IsUpdatedPresetPrescalerValues)
                    {
                        // Set before the serial checks. A failed check still leaves Individual
                        // true until the next save sets it again.
                        MelvadexConstants.Individual = true;
                        // The serial is trimmed and then checked in this order: empty gives
                        // IDS_Melvadex_MSG49, not parseable as uint gives IDS_Melvadex_MSG62, and length
                        // other than 6 gives IDS_Melvadex_MSG60. "001234" passes, since leading zeros
                        // parse. "12345" fails on length and "12a456" fails on parsing.
                        // "99999999999" overflows uint and so gets the parsing message, not the
                        // length message. A null DeviceSerialNo throws on Trim; that is only
                        // logged, and the user sees no message.
                        if (string.IsNullOrEmpty(MelvadexConstants.DeviceSerialNo.Trim()))
                        {
                            MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG49"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else if (!ValidateDSN(MelvadexConstants.DeviceSerialNo.Trim()))
                        {
                            // The parse is tested before the length, so a value that is not
                            // numeric gets MSG62 even when it is also the wrong length.
                            MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG62"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else if ((MelvadexConstants.DeviceSerialNo.Trim().Length) != 6)
                        {
                            // Reached only with a value that parsed as uint. For example, "12345"
                            // parses but has 5 characters and gets MSG60.
                            MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG60"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else if (SaveUSBFile())
                        {
                            // Raised only after the serial passed all three checks and a folder
                            // was picked. Subscribers read the serial, the folder and Individual
                            // from MelvadexConstants.
                            this.SaveUsbFileExecuted(this, new EventArgs());
                            // Cleared so the next plain Save opens the Save As dialog instead of
                            // writing to a path from before the USB save.
                            MelvadexConstants.IsFileOpened = false;
                        }
                    }
                }

                // IsReadDeviceSerialNumber is read again here rather than through an else. This
                // block runs after the first one only if a handler raised in between cleared the
                // flag.
                if (!(MelvadexConstants.IsReadDeviceSerialNumber))
                {
                    // With the serial typed in rather than read from the device, there is no
                    // device-count check, and the same three serial checks follow.
                    if (MelvadexConstants.IsUpdatedPresetPrescalerValues)
                    {
                        // Marks the save as per-device before any check runs, the same as in the
                        // device-read branch.
                        MelvadexConstants.Individual = true;
                        if (string.IsNullOrEmpty(MelvadexConstants.DeviceSerialNo.Trim()))
                        {
                            MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG49"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else if (!ValidateDSN(MelvadexConstants.DeviceSerialNo.Trim()))
                        {
                            MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG62"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else if ((MelvadexConstants.DeviceSerialNo.Trim().Length) != 6)
                        {
                            MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG60"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else if (SaveUSBFile())
                        {
                            // The same save as in the device-read branch: raise the event and then
                            // clear IsFileOpened.
                            this.SaveUsbFileExecuted(this, new EventArgs());
                            MelvadexConstants.IsFileOpened = false;
                        }
                    }
                }

                // EndMethod runs for every outcome that threw nothing, including the paths that
                // stopped with an information message.
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                // Shown with an error icon. The serial-check messages above use an information
                // icon.
                MessageBox.Show(exception.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            } 
            finally
            {
                // Runs even when the save succeeded, so the next individual save needs a fresh
                // serial from the device or the user.
                MelvadexConstants.DeviceSerialNo = string.Empty;
            }
        }

        /// <summary>
        /// Returns true when the text parses as an unsigned 32-bit number using the current
        /// culture. Any exception from the parse, whether format, overflow or null, gives false.
        /// </summary>
        private bool ValidateDSN(string DSN)
        {
            try
            {
                // The default integer style allows surrounding whitespace and a leading plus sign.
                // "+12345" therefore parses, and it has 6 characters, so it also passes the length
                // check that follows.
                uint.Parse( DSN);
                return true;
            }
            catch
            {
                // Swallowing every exception makes this a plain yes-or-no test; the caller picks
                // the message, MSG62.
                return false;
            }
        }

        /// <summary>
        /// Raises UserManualExecuted and shows a subscriber's MelvadexException before logging it,
        /// following the same pattern as CodingHelp_Click.
        /// </summary>
        private void UserManual_Click(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // To display the help screen for user manual 
               UserManualExecuted(this, new EventArgs());

               Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                // The user closes the message box before the log entry is written, because the box
                // is modal.
                MessageBox.Show(exception.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Follows the same path as UserManual_Click, but raises SupplementaryUserManualExecuted.
        /// </summary>
        private void SupplementaryUserManual_Click(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // To display the help screen for supplementary user manual 
                SupplementaryUserManualExecuted(this, new EventArgs());

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException exception)
            {
                // A MelvadexException is shown first and logged after the box is closed; other
                // exceptions are only logged.
                MessageBox.Show(exception.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.LogMessages(this, exception.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }
        #endregion
    }
    #endregion
}

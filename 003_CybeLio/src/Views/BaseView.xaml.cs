/*
 * Builds the ribbon shell of the application. It loads a skin, localizes every label, command text
 * and tooltip, and turns ribbon command clicks into plain .NET events for other code to handle.
 * Work is handed on through those events, and decisions are read back from static flags on
 * MelvadexConstants, so subscribers must update those flags synchronously while an event is being
 * raised. Commands that save, print, report or transfer first raise
 * ValidatePresetPrescalerUserTimes and then read IsUpdatedPresetPrescalerValues to decide whether
 * to go on. Save paths track the current file through IsFileOpened and CurrentConfigurationPath,
 * and the USB paths add a folder dialog and, for individual saves, serial number checks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Globalization;
using Microsoft.Windows.Controls.Ribbon;
using Microsoft.Practices.Composite.Events;
using System.IO;
using Unity;
using System.Reflection;
using Infrastructure.Services;
using Infrastructure.Constants;
using System.ComponentModel;

namespace CybeLio.Views
{
    /// <summary>
    /// This class defines the base view layout. 
    /// </summary>
    public partial class BaseView : UserControl, IBaseView
    {
        # region Variable Declaration(s)   
        /// <summary>
        /// About click event declaration
        /// </summary>
        public event EventHandler<EventArgs> AboutExecuted = delegate { };
        
        /// <summary>
        /// Coding help click event declaration
        /// </summary>
        public event EventHandler<EventArgs> CodingHelpExecuted = delegate { };

        /// <summary>
        /// UserManual click event declaration
        /// </summary>
        public event EventHandler<EventArgs> UserManualExecuted = delegate { };

        /// <summary>
        /// Supplementary UserManual click event declaration
        /// </summary>
        public event EventHandler<EventArgs> SupplementaryUserManualExecuted = delegate { };

        /// <summary>
        /// GeneralApplications click event declaration
        /// </summary>
        public event EventHandler<EventArgs> GeneralApplicationExecuted = delegate { };

        /// <summary>
        /// Option click event declaration
        /// </summary>
        public event EventHandler<EventArgs> OptionExecuted = delegate { };

        /// <summary>
        /// Transfer click event declaration
        /// </summary>
        public event EventHandler<EventArgs> TransferExecuted = delegate { };

        /// <summary>
        /// Counter Selection event declaration
        /// </summary>
        public event EventHandler<DataEventArgs<int>> ProgrammingExecuted = delegate { };

        /// <summary>
        /// Report click event declaration
        /// </summary>
        public event EventHandler<EventArgs> ReportExecuted = delegate { };

        /// <summary>
        /// Print click event declaration
        /// </summary>
        public event EventHandler<EventArgs> PrintExecuted = delegate { };

        /// <summary>
        /// OPen Configuration event event declaration
        /// </summary>
        public event EventHandler<DataEventArgs<string>> OpenConfigurationExecuted = delegate { };

        /// <summary>
        /// Save Configuration event declaration
        /// </summary>
        public event EventHandler<DataEventArgs<string>> SaveConfigurationExecuted = delegate { };

        /// <summary>
        /// ValidatePresetPrescaler Values event declaration
        /// </summary>
        public event EventHandler<EventArgs> ValidatePresetPrescalerUserTimes = delegate { };

        /// <summary>
        /// SaveUsbFile event event declaration
        /// </summary>
        public event EventHandler<EventArgs> SaveUsbFileExecuted = delegate { };


        /// <summary>
        /// SaveASIdividual_Click raises this only when IsReadDeviceSerialNumber is true, and reads
        /// TotalDevicesConnectedToSystem right after it, so a subscriber has to store the device
        /// count there before returning. Like every event here, it starts with an empty delegate,
        /// so raising it with no subscriber does nothing instead of throwing
        /// NullReferenceException.
        /// </summary>
        public event EventHandler<EventArgs> CheckMultipleDevicesConnected = delegate { };

        /// <summary>
        /// Initializes the base view, its skin and its localized strings.
        /// </summary>
        public BaseView()
        {
            // InitializeComponent must run first, because it loads the XAML markup and creates the
            // named elements such as stsText and ribProgramming that every later line of the
            // constructor reads. Before this call those fields are null.
            InitializeComponent();
            // The skin comes from ApplicationSettings.Skin and is applied before localization, so
            // the Resources lookups inside LoadLocalizationStrings see the merged dictionaries as
            // LoadSkin leaves them.
            LoadSkin(ApplicationSettings.Skin);
            // Any failure inside this call is logged by LoadLocalizationStrings itself and never
            // reaches the constructor. A failure part way through leaves the remaining labels,
            // commands and tooltips with their XAML values.
            LoadLocalizationStrings();
            // This overwrites the MSG20 text that LoadLocalizationStrings has just put in the
            // status bar, and that text is what gets passed as the second argument here. After
            // construction the status bar therefore holds the MSG23 lookup result, while a later
            // call to LoadLocalizationStrings on its own puts the MSG20 result back.
            stsText.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG23", stsText.Content.ToString());
            // IsProgramming works as a one-shot request held in static state. If it is set before
            // the view is built, the programming tab is selected and the flag is cleared at once,
            // so a later BaseView instance will not select that tab unless the flag is set again.
            if (MelvadexConstants.IsProgramming)
            {
                ribProgramming.IsSelected = true;
                MelvadexConstants.IsProgramming = false;
            }
        }

        /// <summary>
        /// This function updates the statusbar content.
        /// </summary>
        /// <param name="text">It contains a status bar string.</param>
        public void OnStatusBarUpdate(string text)
        {
            // Logging.StartMethod and EndMethod bracket the work in most methods here. EndMethod
            // is reached only when nothing throws, so a start entry with no matching end entry in
            // the log marks a call that failed. The method name is taken by reflection at run
            // time.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                // To update the status bar text.
                stsText.Content = text;
                // The tooltip gets the same string as the content, so after this call the two
                // always agree.
                stsText.ToolTip = text;
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);

            }
            catch (MelvadexException melvadexUnhandled)
            {
                // A MelvadexException is logged through its Melvadex772ErrorMessage, and any other
                // exception through Message. Nothing is rethrown, so a caller of OnStatusBarUpdate
                // cannot tell that the update failed.
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (System.Exception e)
            {
                Logging.LogMessages(this, e.Message, Logging.MelvadexMessageType.Error);
            }
        }
        
        /// <summary>
        /// Bserve to IsSave property change
        /// </summary>
        public bool IsSave { get; set; }

        /// <summary>
        /// Property to set Highlight counter border thickness
        /// </summary>
        public void HighlightCounter(int counter)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                // All five counter buttons are reset to thickness 0 first, so at most one of them
                // keeps a border. Without the reset, a button framed by an earlier call would stay
                // framed beside the new one. For example, if CurrentCounter holds the Timer value,
                // the chain below gives TimerTabButton a uniform 2 and leaves the other four at 0.
                PulseTabButton.BorderThickness = new Thickness(0);
                TachoTabButton.BorderThickness = new Thickness(0);
                TimerTabButton.BorderThickness = new Thickness(0);
                ShiftTabButton.BorderThickness = new Thickness(0);
                BatchTabButton.BorderThickness = new Thickness(0);

                // The choice is read from MelvadexConstants.CurrentCounter. Convert.ToInt32 turns
                // each enum member into its underlying number for the comparison. A value that
                // matches no member leaves all five buttons without a border.
                if (MelvadexConstants.CurrentCounter == Convert.ToInt32(MelvadexConstants.Counter.PulseCounter, CultureInfo.InvariantCulture))
                    PulseTabButton.BorderThickness = new Thickness(2);
                else if (MelvadexConstants.CurrentCounter == Convert.ToInt32(MelvadexConstants.Counter.Timer, CultureInfo.InvariantCulture))
                    TimerTabButton.BorderThickness = new Thickness(2);
                else if (MelvadexConstants.CurrentCounter == Convert.ToInt32(MelvadexConstants.Counter.Tachometer, CultureInfo.InvariantCulture))
                    TachoTabButton.BorderThickness = new Thickness(2);
                else if (MelvadexConstants.CurrentCounter == Convert.ToInt32(MelvadexConstants.Counter.ShiftCounter, CultureInfo.InvariantCulture))
                    ShiftTabButton.BorderThickness = new Thickness(2);
                else if (MelvadexConstants.CurrentCounter == Convert.ToInt32(MelvadexConstants.Counter.BatchCounter, CultureInfo.InvariantCulture))
                    BatchTabButton.BorderThickness = new Thickness(2);

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Prperty to load skin
        /// </summary>
        public void LoadSkin(string skin)
        {
            // LoadSkin is public, so the skin can be switched after construction. Each call
            // rebuilds the merged dictionaries from scratch.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                // Clearing first makes repeated calls replace the skin instead of stacking another
                // dictionary on top of it. It also removes every other merged dictionary, so only
                // what Skins.LoadSkin and the branch below add back remains.
                this.Resources.MergedDictionaries.Clear();

                // Skins.LoadSkin receives the view itself and runs before the Office 2007
                // dictionary is added. If it also adds merged dictionaries, the dictionary added
                // below comes later in the list and wins for any key both define.
                Skins.LoadSkin(this);

                // The name is matched with == against the enum member names, so the test is exact
                // and case-sensitive. "Blue" picks Office2007Blue, while "blue", an empty string
                // or null match nothing, and then no Office 2007 dictionary is added. A null skin
                // does not throw here, because string == accepts null.
                if (skin == MelvadexConstants.Skin.Blue.ToString())
                    this.Resources.MergedDictionaries.Add(PopularApplicationSkins.Office2007Blue);
                else if (skin == MelvadexConstants.Skin.Silver.ToString())
                    this.Resources.MergedDictionaries.Add(PopularApplicationSkins.Office2007Silver);
                else if (skin == MelvadexConstants.Skin.Black.ToString())
                    this.Resources.MergedDictionaries.Add(PopularApplicationSkins.Office2007Black);
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);

            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Property to load Localization strings
        /// </summary>
        public void LoadLocalizationStrings()
        {
            // LoadLocalizationStrings is public, so the texts can be looked up again later. Each
            // call repeats every lookup and passes the text currently shown as the second
            // argument.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            // One try covers the whole long run of assignments. The first one that throws, for
            // example when a resource key is missing or Application.Current.MainWindow is null,
            // skips every line after it, and only a log entry remains. The main window's title is
            // also written here, so this view changes the window it sits in.
            try
            {
                //Label
                Application.Current.MainWindow.Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL26", ribApplication.Title.ToString());               
                // The current status content is passed as the second argument, and the returned
                // string replaces it. Because the constructor sets stsText again right afterwards,
                // this value stays visible only when the method is called outside the constructor.
                stsText.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG20", stsText.Content.ToString());

                // Command texts are localized before the headers and tooltips below. The tooltip
                // lines pass each command's ToolTipTitle and ToolTipDescription as the second
                // argument, so running this first means those arguments already hold the updated
                // command texts. UpdateRibbonCommandStrings has its own try, so a failure inside
                // it is logged there and this method carries on.
                UpdateRibbonCommandStrings();

                // Each counter keeps one title key everywhere it appears. LBL10 is used for every
                // Pulse header and every Pulse tooltip title, and the same holds for the other
                // four counters, so a changed key has to be changed in every group to keep them
                // alike.
                PulseCounterAppMenu.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10", PulseCounterAppMenu.Header.ToString());
                ShiftCounterAppMenu.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13", ShiftCounterAppMenu.Header.ToString());
                BatchCounterAppMenu.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14", BatchCounterAppMenu.Header.ToString());
                TachometerAppMenu.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", TachometerAppMenu.Header.ToString());
                TimerAppMenu.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", TimerAppMenu.Header.ToString());

                // The tool items repeat the application menu keys one for one: LBL10, 13, 14, 11
                // and 12 go to pulse, shift, batch, tachometer and timer, in that order.
                PulseCounterTool.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10", PulseCounterTool.Header.ToString());
                ShiftCounterTool.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13", ShiftCounterTool.Header.ToString());
                BatchCounterTool.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14", BatchCounterTool.Header.ToString());
                TachometerTool.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", TachometerTool.Header.ToString());
                TimerTool.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", TimerTool.Header.ToString());

                ribFile.Label = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL15", ribFile.Label.ToString());
                // ribProgramming is the tab the constructor selects when IsProgramming is set. Its
                // label is localized here in the same way as the other three tabs.
                ribProgramming.Label = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL8", ribProgramming.Label.ToString());
                ribExtras.Label = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL21", ribExtras.Label.ToString());
                ribHelp.Label = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL24", ribHelp.Label.ToString());

                // The tab headers take the same keys as the menu and tool items, so each counter
                // reads the same in all three places.
                PulseCounterTab.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10", PulseCounterTab.Header.ToString());
                ShiftCounterTab.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13", ShiftCounterTab.Header.ToString());
                BatchCounterTab.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14", BatchCounterTab.Header.ToString());
                TachometerTab.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", TachometerTab.Header.ToString());
                TimerTab.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", TimerTab.Header.ToString());

                //Command
                //File               
                ribAppNew.Command = (RibbonCommand)Resources["NewCommand"];
                // Each command is a single RibbonCommand object looked up by key in the view's
                // resources and assigned to several controls, so the application menu, toolbar and
                // menu copies of Open share one object and its texts. A key missing from the
                // resources gives null through the indexer, the cast passes null on, and the
                // control is left without a command instead of throwing.
                ribAppOpen.Command = (RibbonCommand)Resources["OpenCommand"];
                ribAppSave.Command = (RibbonCommand)Resources["SaveCommand"];
                ribAppSaveAs.Command = (RibbonCommand)Resources["SaveAsCommand"];
                ribAppSaveAsGlobal.Command = (RibbonCommand)Resources["SaveAsGlobalCommand"];
                // The same key string, SaveAsIdividualCommand, is used in all of its places in
                // this method and in UpdateRibbonCommandStrings. Resource lookup is an exact key
                // match, so any other spelling would not find this command.
                ribAppSaveAsIndividual.Command = (RibbonCommand)Resources["SaveAsIdividualCommand"];
                ribAppPrint.Command = (RibbonCommand)Resources["PrintCommand"];
                // Preview items are bound to ReportCommand. There is no separate preview command
                // in this method.
                ribAppPreview.Command = (RibbonCommand)Resources["ReportCommand"];
                ribAppTransfer.Command = (RibbonCommand)Resources["TransferCommand"];
               
                // Each of the five counter commands goes to four controls: the application menu
                // item here, then the tool item, the tab and the programming tab button.
                // HighlightCounter frames only the last of these.
                PulseCounterAppMenu.Command = (RibbonCommand)Resources["PulseCommand"];
                ShiftCounterAppMenu.Command = (RibbonCommand)Resources["ShiftCommand"];
                BatchCounterAppMenu.Command = (RibbonCommand)Resources["BatchCommand"];
                TachometerAppMenu.Command = (RibbonCommand)Resources["TachometerCommand"];
                TimerAppMenu.Command = (RibbonCommand)Resources["TimerCommand"];


                PulseCounterTool.Command = (RibbonCommand)Resources["PulseCommand"];
                ShiftCounterTool.Command = (RibbonCommand)Resources["ShiftCommand"];
                BatchCounterTool.Command = (RibbonCommand)Resources["BatchCommand"];
                TachometerTool.Command = (RibbonCommand)Resources["TachometerCommand"];
                TimerTool.Command = (RibbonCommand)Resources["TimerCommand"];


                PulseCounterTab.Command = (RibbonCommand)Resources["PulseCommand"];
                ShiftCounterTab.Command = (RibbonCommand)Resources["ShiftCommand"];
                BatchCounterTab.Command = (RibbonCommand)Resources["BatchCommand"];
                TachometerTab.Command = (RibbonCommand)Resources["TachometerCommand"];
                TimerTab.Command = (RibbonCommand)Resources["TimerCommand"];

                //Programming                
                PulseTabButton.Command = (RibbonCommand)Resources["PulseCommand"];
                // TachoTabButton gets TachometerCommand, the same command object the Tachometer
                // menu, tool and tab entries use, whatever the button's shorter name.
                ShiftTabButton.Command = (RibbonCommand)Resources["ShiftCommand"];
                BatchTabButton.Command = (RibbonCommand)Resources["BatchCommand"];
                TachoTabButton.Command = (RibbonCommand)Resources["TachometerCommand"];
                TimerTabButton.Command = (RibbonCommand)Resources["TimerCommand"];
                //Tool
                ribToolOpen.Command = (RibbonCommand)Resources["OpenCommand"];
                // The toolbar set has no plain Save As item. It gets Open, Save, both USB save
                // commands, Print, Preview and Transfer, and its New item is assigned further
                // down.
                ribToolSave.Command = (RibbonCommand)Resources["SaveCommand"];
                ribToolSaveAsGlobal.Command = (RibbonCommand)Resources["SaveAsGlobalCommand"];
                ribToolSaveAsIndividual.Command = (RibbonCommand)Resources["SaveAsIdividualCommand"];
                ribToolPrint.Command = (RibbonCommand)Resources["PrintCommand"];
                ribToolPreview.Command = (RibbonCommand)Resources["ReportCommand"];
                ribToolTransfer.Command = (RibbonCommand)Resources["TransferCommand"];

                //Menu
                ribMenuOpen.Command = (RibbonCommand)Resources["OpenCommand"];
                // The menu set mirrors the application menu, SaveAsCommand included. Its New item
                // is also assigned further down, next to ribToolNew.
                ribMenuSave.Command = (RibbonCommand)Resources["SaveCommand"];
                ribMenuSaveAs.Command = (RibbonCommand)Resources["SaveAsCommand"];
                ribMenuSaveAsGlobal.Command = (RibbonCommand)Resources["SaveAsGlobalCommand"];
                ribMenuSaveAsIndividual.Command = (RibbonCommand)Resources["SaveAsIdividualCommand"];
                ribMenuPrint.Command = (RibbonCommand)Resources["PrintCommand"];
                ribMenuPreview.Command = (RibbonCommand)Resources["ReportCommand"];
                ribMenuTransfer.Command = (RibbonCommand)Resources["TransferCommand"];

                //Extras 
                ribMenuOptions.Command = (RibbonCommand)Resources["OptionCommand"];

                //Help
                ribMenuCoding.Command = (RibbonCommand)Resources["CodingCommand"];
                // Help gets GeneralCommand and AboutCommand here, with CodingCommand just above.
                // The two user manual items get no command in this method, only the tooltips set
                // further down inside their own try.
                ribMenuApplications.Command = (RibbonCommand)Resources["GeneralCommand"];
                // From here on the method sets tooltips. Each line casts a control's ToolTip to
                // RibbonToolTip and rebuilds its title and description from the same keys
                // UpdateRibbonCommandStrings gives the matching command. A ToolTip of another type
                // throws InvalidCastException and a null one throws on access, and either way all
                // later tooltips are skipped. The About description joins two lookups with a
                // space: if LBL25 resolves to A and LBL26 to B, the tooltip reads "A B".
                ribMenuAbout.Command = (RibbonCommand)Resources["AboutCommand"];

                //Tooltip object update
                //File 
                ribToolNew.Command = (RibbonCommand)Resources["NewCommand"];

                //-Menu
                ribMenuNew.Command = (RibbonCommand)Resources["NewCommand"];


                ((RibbonToolTip)PulseCounterAppMenu.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10", ((RibbonCommand)Resources["PulseCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)PulseCounterAppMenu.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL89", ((RibbonCommand)Resources["PulseCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ShiftCounterAppMenu.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13", ((RibbonCommand)Resources["ShiftCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ShiftCounterAppMenu.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL90", ((RibbonCommand)Resources["ShiftCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)BatchCounterAppMenu.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14", ((RibbonCommand)Resources["BatchCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)BatchCounterAppMenu.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL91", ((RibbonCommand)Resources["BatchCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)TachometerAppMenu.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", ((RibbonCommand)Resources["TachometerCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)TachometerAppMenu.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL92", ((RibbonCommand)Resources["TachometerCommand"]).ToolTipDescription.ToString());


                ((RibbonToolTip)TimerAppMenu.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", ((RibbonCommand)Resources["TimerCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)TimerAppMenu.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL93", ((RibbonCommand)Resources["TimerCommand"]).ToolTipDescription.ToString());


                ((RibbonToolTip)PulseCounterTool.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10", ((RibbonCommand)Resources["PulseCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)PulseCounterTool.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL89", ((RibbonCommand)Resources["PulseCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ShiftCounterTool.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13", ((RibbonCommand)Resources["ShiftCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ShiftCounterTool.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL90", ((RibbonCommand)Resources["ShiftCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)BatchCounterTool.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14", ((RibbonCommand)Resources["BatchCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)BatchCounterTool.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL91", ((RibbonCommand)Resources["BatchCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)TachometerTool.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", ((RibbonCommand)Resources["TachometerCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)TachometerTool.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL92", ((RibbonCommand)Resources["TachometerCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)TimerTool.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", ((RibbonCommand)Resources["TimerCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)TimerTool.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL93", ((RibbonCommand)Resources["TimerCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)PulseCounterTab.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10", ((RibbonCommand)Resources["PulseCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)PulseCounterTab.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL89", ((RibbonCommand)Resources["PulseCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ShiftCounterTab.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13", ((RibbonCommand)Resources["ShiftCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ShiftCounterTab.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL90", ((RibbonCommand)Resources["ShiftCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)BatchCounterTab.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14", ((RibbonCommand)Resources["BatchCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)BatchCounterTab.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL91", ((RibbonCommand)Resources["BatchCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)TachometerTab.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", ((RibbonCommand)Resources["TachometerCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)TachometerTab.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL92", ((RibbonCommand)Resources["TachometerCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)TimerTab.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", ((RibbonCommand)Resources["TimerCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)TimerTab.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL93", ((RibbonCommand)Resources["TimerCommand"]).ToolTipDescription.ToString());


                ((RibbonToolTip)PulseTabButton.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10", ((RibbonCommand)Resources["PulseCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)PulseTabButton.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL89", ((RibbonCommand)Resources["PulseCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ShiftTabButton.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13", ((RibbonCommand)Resources["ShiftCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ShiftTabButton.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL90", ((RibbonCommand)Resources["ShiftCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)BatchTabButton.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14", ((RibbonCommand)Resources["BatchCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)BatchTabButton.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL91", ((RibbonCommand)Resources["BatchCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)TachoTabButton.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", ((RibbonCommand)Resources["TachometerCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)TachoTabButton.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL92", ((RibbonCommand)Resources["TachometerCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)TimerTabButton.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", ((RibbonCommand)Resources["TimerCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)TimerTabButton.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL93", ((RibbonCommand)Resources["TimerCommand"]).ToolTipDescription.ToString());


                ((RibbonToolTip)ribToolOpen.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL17", ((RibbonCommand)Resources["OpenCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribToolOpen.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL82", ((RibbonCommand)Resources["OpenCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribToolSave.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL18", ((RibbonCommand)Resources["SaveCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribToolSave.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL83", ((RibbonCommand)Resources["SaveCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribToolSaveAsGlobal.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL166", ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribToolSaveAsGlobal.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL180", ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribToolSaveAsIndividual.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL167", ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribToolSaveAsIndividual.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL181", ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribToolPrint.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL39", ((RibbonCommand)Resources["PrintCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribToolPrint.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL85", ((RibbonCommand)Resources["PrintCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribToolPreview.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL79", ((RibbonCommand)Resources["ReportCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribToolPreview.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL86", ((RibbonCommand)Resources["ReportCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribToolTransfer.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL23", ((RibbonCommand)Resources["TransferCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribToolTransfer.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL84", ((RibbonCommand)Resources["TransferCommand"]).ToolTipDescription.ToString());


                ((RibbonToolTip)ribAppNew.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL16", ((RibbonCommand)Resources["NewCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribAppNew.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL81", ((RibbonCommand)Resources["NewCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribAppOpen.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL17", ((RibbonCommand)Resources["OpenCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribAppOpen.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL82", ((RibbonCommand)Resources["OpenCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribAppSave.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL18", ((RibbonCommand)Resources["SaveCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribAppSave.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL83", ((RibbonCommand)Resources["SaveCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribAppSaveAs.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL19", ((RibbonCommand)Resources["SaveAsCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribAppSaveAs.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL83", ((RibbonCommand)Resources["SaveAsCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribAppSaveAsGlobal.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL166", ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribAppSaveAsGlobal.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL180", ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribAppSaveAsIndividual.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL167", ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribAppSaveAsIndividual.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL181", ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribAppPrint.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL39", ((RibbonCommand)Resources["PrintCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribAppPrint.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL85", ((RibbonCommand)Resources["PrintCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribAppPreview.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL79", ((RibbonCommand)Resources["ReportCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribAppPreview.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL86", ((RibbonCommand)Resources["ReportCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribAppTransfer.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL23", ((RibbonCommand)Resources["TransferCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribAppTransfer.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL84", ((RibbonCommand)Resources["TransferCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribMenuOpen.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL17", ((RibbonCommand)Resources["OpenCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribMenuOpen.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL82", ((RibbonCommand)Resources["OpenCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribMenuSave.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL18", ((RibbonCommand)Resources["SaveCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribMenuSave.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL83", ((RibbonCommand)Resources["SaveCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribMenuSaveAs.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL19", ((RibbonCommand)Resources["SaveAsCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribMenuSaveAs.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL83", ((RibbonCommand)Resources["SaveAsCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribMenuSaveAsGlobal.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL166", ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribMenuSaveAsGlobal.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL180", ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribMenuSaveAsIndividual.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL167", ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribMenuSaveAsIndividual.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL181", ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribMenuPrint.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL39", ((RibbonCommand)Resources["PrintCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribMenuPrint.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL85", ((RibbonCommand)Resources["PrintCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribMenuPreview.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL79", ((RibbonCommand)Resources["ReportCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribMenuPreview.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL86", ((RibbonCommand)Resources["ReportCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribMenuTransfer.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL23", ((RibbonCommand)Resources["TransferCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribMenuTransfer.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL84", ((RibbonCommand)Resources["TransferCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribMenuOptions.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL22", ((RibbonCommand)Resources["OptionCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribMenuOptions.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL125", ((RibbonCommand)Resources["OptionCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribMenuCoding.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL4", ((RibbonCommand)Resources["CodingCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribMenuCoding.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL87", ((RibbonCommand)Resources["CodingCommand"]).ToolTipDescription.ToString());

                // UserManuals updates if only if file exists.
                try
                {
                    ((RibbonToolTip)ribMenuUsermanual.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL184", ((RibbonCommand)Resources["UserManual"]).ToolTipTitle.ToString());
                    ((RibbonToolTip)ribMenuUsermanual.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL185", ((RibbonCommand)Resources["UserManual"]).ToolTipDescription.ToString());

                    ((RibbonToolTip)ribMenuSupplementaryUsermanual.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL187", ((RibbonCommand)Resources["SupplementaryUserManual"]).ToolTipTitle.ToString());
                    ((RibbonToolTip)ribMenuSupplementaryUsermanual.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL188", ((RibbonCommand)Resources["SupplementaryUserManual"]).ToolTipDescription.ToString());
                }
                catch
                {
                }
                ((RibbonToolTip)ribMenuApplications.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL9", ((RibbonCommand)Resources["GeneralCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribMenuApplications.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL88", ((RibbonCommand)Resources["GeneralCommand"]).ToolTipDescription.ToString());

                ((RibbonToolTip)ribMenuAbout.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL25", ((RibbonCommand)Resources["AboutCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribMenuAbout.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL25") + " " + LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL26", ((RibbonCommand)Resources["AboutCommand"]).ToolTipDescription.ToString());

                //Refresh Tooltip objects
                ((RibbonToolTip)ribToolNew.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL16", ((RibbonCommand)Resources["NewCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribToolNew.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL81", ((RibbonCommand)Resources["NewCommand"]).ToolTipDescription.ToString());

                // Clearing Command and setting it back forces a real property change. Because
                // Command is a dependency property, assigning the same instance again raises no
                // change notification, so this step makes the item take up NewCommand afresh with
                // the label texts just updated on it. ribToolNew gets no such reset here.
                ribMenuNew.Command = null;
                ribMenuNew.Command = (RibbonCommand)Resources["NewCommand"];
                ((RibbonToolTip)ribMenuNew.ToolTip).Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL16", ((RibbonCommand)Resources["NewCommand"]).ToolTipTitle.ToString());
                ((RibbonToolTip)ribMenuNew.ToolTip).Description = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL81", ((RibbonCommand)Resources["NewCommand"]).ToolTipDescription.ToString());
                // Refresh is called on ribMenuNew again after its tooltip is set.
                // UpdateRibbonCommandStrings has already called it once on this item and on
                // ribToolNew.
                ribMenuNew.Refresh();

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);

            }
            catch (MelvadexException melvadexUnhandled)
            {
                // The catches only log, and the method returns nothing, so a caller cannot tell a
                // full update from one that stopped part way through.
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Method to update ribbon menu command   strings.
        /// </summary>
        private void UpdateRibbonCommandStrings()
        {
            // Rewrites the text properties stored on the shared RibbonCommand objects, so every
            // control assigned a command shows the new texts. Each assignment reads the property's
            // current value, passes it as the second argument and stores the result back. Item
            // commands get LabelTitle, ToolTipTitle and ToolTipDescription, while the group
            // commands and ExitCommand get only LabelTitle. A missing key ends the method at that
            // point. The user manual commands have no inner guard here, unlike their tooltips in
            // LoadLocalizationStrings. This method logs only errors, with no start or end entry.
            try
            {
                //Menu Strings update

                //Command Name update                
                ((RibbonCommand)Resources["MenuGroupCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL78",
                           ((RibbonCommand)Resources["MenuGroupCommand"]).LabelTitle.ToString());

                //File
                ((RibbonCommand)Resources["NewCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL74",
                          ((RibbonCommand)Resources["NewCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["NewCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL16",
                          ((RibbonCommand)Resources["NewCommand"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["NewCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL81",
                          ((RibbonCommand)Resources["NewCommand"]).ToolTipDescription.ToString());


                ((RibbonCommand)Resources["OpenCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL75",
                          ((RibbonCommand)Resources["OpenCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["OpenCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL17",
                          ((RibbonCommand)Resources["OpenCommand"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["OpenCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL82",
                          ((RibbonCommand)Resources["OpenCommand"]).ToolTipDescription.ToString());


                ((RibbonCommand)Resources["SaveCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL76",
                          ((RibbonCommand)Resources["SaveCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["SaveCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL18",
                          ((RibbonCommand)Resources["SaveCommand"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["SaveCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL83",
                          ((RibbonCommand)Resources["SaveCommand"]).ToolTipDescription.ToString());


                ((RibbonCommand)Resources["SaveAsCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL77",
                          ((RibbonCommand)Resources["SaveAsCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["SaveAsCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL19",
                          ((RibbonCommand)Resources["SaveAsCommand"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["SaveAsCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL83",
                          ((RibbonCommand)Resources["SaveAsCommand"]).ToolTipDescription.ToString());


                ((RibbonCommand)Resources["SaveAsGlobalCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL178",
                         ((RibbonCommand)Resources["SaveAsGlobalCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL166",
                         ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL180",
                        ((RibbonCommand)Resources["SaveAsGlobalCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["SaveAsIdividualCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL179",
                        ((RibbonCommand)Resources["SaveAsIdividualCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL167",
                        ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL181",
                       ((RibbonCommand)Resources["SaveAsIdividualCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["PrintCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL39",
                        ((RibbonCommand)Resources["PrintCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["PrintCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL39",
                       ((RibbonCommand)Resources["PrintCommand"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["PrintCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL85",
                        ((RibbonCommand)Resources["PrintCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["ReportCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL79",
                       ((RibbonCommand)Resources["ReportCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["ReportCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL79",
                       ((RibbonCommand)Resources["ReportCommand"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["ReportCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL86",
                        ((RibbonCommand)Resources["ReportCommand"]).ToolTipDescription.ToString());

                //Transfer
                ((RibbonCommand)Resources["SummaryGroupCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL38",
                          ((RibbonCommand)Resources["SummaryGroupCommand"]).LabelTitle.ToString());

                //Programming
                ((RibbonCommand)Resources["TransferGroupCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL23",
                          ((RibbonCommand)Resources["TransferGroupCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["TransferCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL23",
                          ((RibbonCommand)Resources["TransferCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["TransferCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL23",
                          ((RibbonCommand)Resources["TransferCommand"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["TransferCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL84",
                          ((RibbonCommand)Resources["TransferCommand"]).ToolTipDescription.ToString());

                //CounterGroup
                ((RibbonCommand)Resources["CounterGroupCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL58",
                          ((RibbonCommand)Resources["CounterGroupCommand"]).LabelTitle.ToString());
                //Counter

                ((RibbonCommand)Resources["PulseCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL71",
                          ((RibbonCommand)Resources["PulseCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["PulseCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10",
                          ((RibbonCommand)Resources["PulseCommand"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["PulseCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL89",
                          ((RibbonCommand)Resources["PulseCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["ShiftCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL72",
                          ((RibbonCommand)Resources["ShiftCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["ShiftCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13",
                          ((RibbonCommand)Resources["ShiftCommand"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["ShiftCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL90",
                          ((RibbonCommand)Resources["ShiftCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["BatchCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL73",
                          ((RibbonCommand)Resources["BatchCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["BatchCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14",
                          ((RibbonCommand)Resources["BatchCommand"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["BatchCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL91",
                          ((RibbonCommand)Resources["BatchCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["TachometerCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11",
                          ((RibbonCommand)Resources["TachometerCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["TachometerCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11",
                          ((RibbonCommand)Resources["TachometerCommand"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["TachometerCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL92",
                          ((RibbonCommand)Resources["TachometerCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["TimerCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12",
                          ((RibbonCommand)Resources["TimerCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["TimerCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12",
                          ((RibbonCommand)Resources["TimerCommand"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["TimerCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL93",
                          ((RibbonCommand)Resources["TimerCommand"]).ToolTipDescription.ToString());

                //Extras
                ((RibbonCommand)Resources["OptionCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL22",
                          ((RibbonCommand)Resources["OptionCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["OptionCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL22",
                          ((RibbonCommand)Resources["OptionCommand"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["OptionCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL125",
                          ((RibbonCommand)Resources["OptionCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["ExitCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL20",
                          ((RibbonCommand)Resources["ExitCommand"]).LabelTitle.ToString());

                //Help
                ((RibbonCommand)Resources["CodingCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL4",
                          ((RibbonCommand)Resources["CodingCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["CodingCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL4",
                          ((RibbonCommand)Resources["CodingCommand"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["CodingCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL87",
                          ((RibbonCommand)Resources["CodingCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["UserManual"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL184",
                          ((RibbonCommand)Resources["UserManual"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["UserManual"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL184",
                          ((RibbonCommand)Resources["UserManual"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["UserManual"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL185",
                          ((RibbonCommand)Resources["UserManual"]).ToolTipDescription.ToString());


                ((RibbonCommand)Resources["SupplementaryUserManual"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL187",
                          ((RibbonCommand)Resources["SupplementaryUserManual"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["SupplementaryUserManual"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL187",
                          ((RibbonCommand)Resources["SupplementaryUserManual"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["SupplementaryUserManual"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL188",
                          ((RibbonCommand)Resources["SupplementaryUserManual"]).ToolTipDescription.ToString());


                ((RibbonCommand)Resources["GeneralCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL9",
                          ((RibbonCommand)Resources["GeneralCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["GeneralCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL9",
                          ((RibbonCommand)Resources["GeneralCommand"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["GeneralCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL88",
                          ((RibbonCommand)Resources["GeneralCommand"]).ToolTipDescription.ToString());

                ((RibbonCommand)Resources["AboutCommand"]).LabelTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL25",
                           ((RibbonCommand)Resources["AboutCommand"]).LabelTitle.ToString());

                ((RibbonCommand)Resources["AboutCommand"]).ToolTipTitle = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL25",
                           ((RibbonCommand)Resources["AboutCommand"]).ToolTipTitle.ToString());

                ((RibbonCommand)Resources["AboutCommand"]).ToolTipDescription = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL25")
                               + " " + LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL26", ((RibbonCommand)Resources["AboutCommand"]).ToolTipDescription.ToString());

                //Refresh Menu Strings
                ribAppNew.Refresh();
                // After the command texts change, Refresh is called on these four elements only.
                // Other controls that share the same commands get no explicit Refresh in this
                // method.
                ribApplication.Refresh();
                ribMenuNew.Refresh();
                ribToolNew.Refresh();
            }
            catch (MelvadexException melvadexUnhandled)
            {
                // Errors are logged and swallowed, so LoadLocalizationStrings, its caller in this
                // file, goes on to set headers and tooltips even when the command texts were only
                // partly updated.
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Use this method to enable all menu button events which are disabled.
        /// </summary>
        public void EnableMenuItems()
        {
            // Turns on twenty items: preview, print, save, both USB saves and transfer in all
            // three places, plus Save As in the application menu and the menu. The toolbar has no
            // Save As, so the counts are seven, seven and six. New, Open, Options and the help
            // items are not touched, and nothing in this file sets any of these back to false.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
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
                ribToolPreview.IsEnabled = true;
                ribToolPrint.IsEnabled = true;
                ribToolSave.IsEnabled = true;
                ribToolSaveAsGlobal.IsEnabled = true;
                ribToolSaveAsIndividual.IsEnabled = true;
                ribToolTransfer.IsEnabled = true;

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }
        #endregion

        #region Menu Event(s)
        /// <summary>
        /// About click event 
        /// </summary>
        private void About_Click(object sender, ExecutedRoutedEventArgs e)
        {
            // Subscribers run synchronously inside the try. A MelvadexException they throw is only
            // logged here, with no message box, which differs from Transfer, Save and the other
            // file commands.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                AboutExecuted(this, new EventArgs());
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Option click event
        /// </summary>
        private void Option_Click(object sender, ExecutedRoutedEventArgs e)
        {
            // As in About_Click, a MelvadexException thrown by a subscriber of OptionExecuted is
            // logged without being shown to the user.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                OptionExecuted(this, new EventArgs());

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Common                
        /// </summary>
        private void GeneralApplications_Click(object sender, ExecutedRoutedEventArgs e)
        {
            // GeneralApplicationExecuted is raised with empty EventArgs. Failures are logged
            // without a message box, as in About_Click and Option_Click.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                GeneralApplicationExecuted(this, new EventArgs());

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Transfer click event
        /// </summary>
        private void Transfer_Click(object sender, ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // Order matters here. The validation event runs first so its subscribers can set
                // IsUpdatedPresetPrescalerValues, the flag then decides IsReadMode, and only after
                // that is TransferExecuted raised, so its subscribers see the new mode. Unlike
                // Save, Print and Report, the transfer event is raised whatever the validation
                // result, and only the mode differs.
                if (ValidatePresetPrescalerUserTimes != null) ValidatePresetPrescalerUserTimes(this, new EventArgs());
                // For example, if validation leaves the flag true, IsReadMode becomes false. If it
                // leaves the flag false, IsReadMode becomes true and TransferExecuted is still
                // raised.
                if (MelvadexConstants.IsUpdatedPresetPrescalerValues) MelvadexConstants.IsReadMode = false;
                else MelvadexConstants.IsReadMode = true;

                TransferExecuted(this, new EventArgs());

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexUnhandled)
            {
                // In the click handlers, a MelvadexException reaches the user as a message box
                // titled with LBL59. Any other exception is only logged, and the click appears to
                // do nothing.
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                MessageBox.Show(melvadexUnhandled.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Report Execution. It is used to display settings of all countin mode settings on counter selected.
        /// </summary>
        private void Report_Click(object sender, ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // ReportExecuted is raised only when the flag is true after the validation event.
                // When it is false, the click ends without this method showing anything.
                if (ValidatePresetPrescalerUserTimes != null) ValidatePresetPrescalerUserTimes(this, new EventArgs());
                if (MelvadexConstants.IsUpdatedPresetPrescalerValues)

                    ReportExecuted(this, new EventArgs());

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);

            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                MessageBox.Show(melvadexUnhandled.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Exit Click event
        /// </summary>
        private void Exit_Click(object sender, ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // Close asks the main window to close, and the window's own Closing handlers can
                // still cancel it. This method does not check the outcome, and exceptions raised
                // during closing land in the catches below.
                Application.Current.MainWindow.Close();
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);

            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                MessageBox.Show(melvadexUnhandled.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Open Click event 
        /// </summary>
        private void Open_Click(object sender, ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            // The WinForms OpenFileDialog is created outside the try and released in finally, so
            // it is disposed on every path, including cancel and the exception thrown inside.
            System.Windows.Forms.OpenFileDialog OpenDialog = new System.Windows.Forms.OpenFileDialog();

            try
            {
                // The dialog starts in ApplicationSettings.DefaultConfigurationPath and lists only
                // *.tprj files. The returned name is still checked against the extension after OK.
                OpenDialog.InitialDirectory = ApplicationSettings.DefaultConfigurationPath;
                OpenDialog.Filter = "VR Project files (*.tprj)|*.tprj";
                // Cancel skips the whole block: no event is raised and no message appears.
                if (OpenDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The expected extension is cut out of the filter text. LastIndexOf finds the
                    // dot in the final "*.tprj", and Substring takes 5 characters from there,
                    // which gives ".tprj". The filter must therefore end in a dot followed by
                    // exactly four characters. A shorter ending makes Substring throw
                    // ArgumentOutOfRangeException, and a longer one is cut to its first four
                    // letters. EndsWith with CurrentCulture also compares case. Any name that
                    // fails the test raises the MelvadexException below, and the catch turns it
                    // into a message box.
                    if (OpenDialog.FileName.EndsWith(OpenDialog.Filter.Substring(OpenDialog.Filter.LastIndexOf(".", StringComparison.CurrentCulture), 5), StringComparison.CurrentCulture))
                        OpenConfigurationExecuted(this, new DataEventArgs<string>(OpenDialog.FileName));
                    else
                        throw new MelvadexException("IDS_Melvadex_MSG33");
                }
                // When the extension check throws, control jumps to the catch and this end entry
                // is not logged.
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                MessageBox.Show(melvadexUnhandled.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
            finally
            {
                OpenDialog.Dispose();
            }
        }

        /// <summary>
        /// Save Click event
        /// </summary>        
        private void Save_Click(object sender, ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                // The save path depends on IsFileOpened. False sends the user through
                // SaveAsConfiguration and its dialog, and true saves straight to
                // CurrentConfigurationPath. In this file the flag becomes true after
                // SaveAsConfiguration or after a USB folder is chosen, and false again once a USB
                // save has been raised, so the first Save after a USB save asks for a file name.
                if (ValidatePresetPrescalerUserTimes != null) ValidatePresetPrescalerUserTimes(this, new EventArgs());
                if (MelvadexConstants.IsUpdatedPresetPrescalerValues)
                {
                    // For example, after SaveAsConfiguration records "a.tprj", a later Save raises
                    // SaveConfigurationExecuted with "a.tprj" and opens no dialog.
                    if (MelvadexConstants.IsFileOpened == false)
                        SaveAsConfiguration();
                    else
                        SaveConfigurationExecuted(this, new DataEventArgs<string>(MelvadexConstants.CurrentConfigurationPath));
                }
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);

            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                MessageBox.Show(melvadexUnhandled.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// SaveAS Click event
        /// </summary>
        private void SaveAS_Click(object sender, ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // Validation runs here and again inside SaveAsConfiguration after the dialog, so
                // subscribers see two validation events for each Save As. The same is true when
                // Save_Click falls through to SaveAsConfiguration.
                if (ValidatePresetPrescalerUserTimes != null) ValidatePresetPrescalerUserTimes(this, new EventArgs());
                if (MelvadexConstants.IsUpdatedPresetPrescalerValues)
                    SaveAsConfiguration();
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);

            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                MessageBox.Show(melvadexUnhandled.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Save association with specific file name.
        /// </summary>
        public void SaveAsConfiguration()
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            System.Windows.Forms.SaveFileDialog SaveDialog = new System.Windows.Forms.SaveFileDialog();
            try
            {
                // IsSave is cleared first and set true only as the last step after OK. Afterwards
                // it is true exactly when the dialog was confirmed and SaveConfigurationExecuted
                // returned without throwing. Cancel, or a failure in any step before it, leaves it
                // false, which code outside the view can read after calling this public method.
                IsSave = false;

                // The start folder and filter are the same as in Open_Click.
                SaveDialog.InitialDirectory = ApplicationSettings.DefaultConfigurationPath;
                SaveDialog.Filter = "VR Project files (*.tprj)|*.tprj";
                if (SaveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Validation is raised again after OK, but IsUpdatedPresetPrescalerValues is
                    // not read here, so the save goes ahead whatever its subscribers set.
                    if (ValidatePresetPrescalerUserTimes != null) ValidatePresetPrescalerUserTimes(this, new EventArgs());
                    // The extension is taken from the filter in the same way as in Open_Click,
                    // which gives ".tprj" for this filter.
                    string checkString = SaveDialog.Filter.Substring(SaveDialog.Filter.LastIndexOf(".", StringComparison.CurrentCulture), 5);
                    // Unlike Open_Click, a name without the extension is completed instead of
                    // refused. For example, "config" becomes "config.tprj" and "config.tprj" is
                    // kept, while "config.TPRJ" fails the case-sensitive test and becomes
                    // "config.TPRJ.tprj".
                    if (!SaveDialog.FileName.EndsWith(checkString, StringComparison.CurrentCulture))
                    {
                        SaveDialog.FileName = SaveDialog.FileName + checkString;                        
                    }
                    // The save event is raised before IsFileOpened and CurrentConfigurationPath
                    // are updated. If a subscriber throws, both keep their earlier values, and a
                    // later Save still targets the old file, or asks for a name again if none was
                    // open.
                    SaveConfigurationExecuted(this, new DataEventArgs<string>(SaveDialog.FileName));
                    MelvadexConstants.IsFileOpened = true;
                    // Recording the path here is what lets Save_Click skip the dialog on the next
                    // save.
                    MelvadexConstants.CurrentConfigurationPath = SaveDialog.FileName ;
                    IsSave = true;
                }
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                // A MelvadexException is logged and passed on, so the calling click handler shows
                // its message box. Any other exception stops here after logging, and the caller
                // sees a normal return.
                throw;
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
            finally
            {
                // The dialog is disposed on every path, including the rethrow above.
                SaveDialog.Dispose();
            }
        }

        /// <summary>
        /// Print Click event.
        /// </summary>
        private void Print_Click(object sender, ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // Print follows Report_Click. PrintExecuted is raised only when the validation
                // subscribers leave IsUpdatedPresetPrescalerValues true, and otherwise nothing is
                // shown.
                if (ValidatePresetPrescalerUserTimes != null) ValidatePresetPrescalerUserTimes(this, new EventArgs());
                if (MelvadexConstants.IsUpdatedPresetPrescalerValues)
                    PrintExecuted(this, new EventArgs());

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);

            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                MessageBox.Show(melvadexUnhandled.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// CodingHelp Click event
        /// </summary>
        private void CodingHelp_Click(object sender, ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                CodingHelpExecuted(this, new EventArgs());
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);

            }
            catch (MelvadexException melvadexUnhandled)
            {
                // Here the box is shown before the error is logged. MessageBox.Show blocks until
                // the user closes it, so the log entry is written only afterwards.
                // UserManual_Click and SupplementaryUserManual_Click do the same.
                MessageBox.Show(melvadexUnhandled.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Pulse Tab button and menu item click event.
        /// </summary>
        private void Pulse_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // Convert.ToInt32 on an enum member returns its underlying number, the same
                // conversion HighlightCounter uses, so the number sent through ProgrammingExecuted
                // can be compared with CurrentCounter there. This handler does not set
                // CurrentCounter itself.
                LoadCounter(Convert.ToInt32(MelvadexConstants.Counter.PulseCounter, CultureInfo.InvariantCulture));
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Shift Tab button and menu item click event.
        /// </summary>
        private void Shift_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // This follows Pulse_Executed with the ShiftCounter member. The five counter
                // handlers differ only in the member they convert.
                LoadCounter(Convert.ToInt32(MelvadexConstants.Counter.ShiftCounter, CultureInfo.InvariantCulture));
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Batch Tab button and menu item click event.
        /// </summary>
        private void Batch_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                LoadCounter(Convert.ToInt32(MelvadexConstants.Counter.BatchCounter, CultureInfo.InvariantCulture));
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }

        }

        /// <summary>
        /// Tachometer Tab button and menu item click event.
        /// </summary>
        private void Tachometer_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                LoadCounter(Convert.ToInt32(MelvadexConstants.Counter.Tachometer, CultureInfo.InvariantCulture));
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Timer Tab button and menu item click event.
        /// </summary>
        private void Timer_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // The Timer member's number is passed on unchanged. If a subscriber stores it in
                // CurrentCounter, a later HighlightCounter call frames TimerTabButton.
                LoadCounter(Convert.ToInt32(MelvadexConstants.Counter.Timer, CultureInfo.InvariantCulture));
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// LoadCounter
        /// </summary>
        /// <param name="currentCounter"></param>
        private void LoadCounter(int currentCounter)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // Subscribers run here, and this method catches everything they throw, showing
                // MelvadexException text in a message box. The catches in Pulse_Executed and the
                // other counter handlers therefore see only failures from the conversion or the
                // logging around this call.
                ProgrammingExecuted(this, new DataEventArgs<int>(currentCounter));

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                MessageBox.Show(melvadexUnhandled.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Event for ribbon command executed
        /// </summary>
        private void RibbonCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }

        /// <summary>
        /// Event for SaveAsGlobal 
        /// </summary>
        private void SaveASGlobal_Click(object sender, ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                if (ValidatePresetPrescalerUserTimes != null) ValidatePresetPrescalerUserTimes(this, new EventArgs());
                if (MelvadexConstants.IsUpdatedPresetPrescalerValues)
                {
                    // Individual is set to false before the folder dialog and stays false even if
                    // the user cancels. SaveASIdividual_Click sets it to true on its own path, so
                    // whichever of the two ran last decides its value.
                    MelvadexConstants.Individual = false;
                    // SaveUSBFile returns false when the folder dialog was cancelled, and then
                    // nothing is saved.
                    if (SaveUSBFile())
                    {
                        // IsFileOpened is reset only after SaveUsbFileExecuted returns.
                        // SaveUSBFile has just set it true, so if a subscriber throws, it stays
                        // true while CurrentConfigurationPath keeps its earlier value, and
                        // Save_Click would then use that path.
                        this.SaveUsbFileExecuted(this, new EventArgs());
                        MelvadexConstants.IsFileOpened = false;
                    }
                }
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                MessageBox.Show(melvadexUnhandled.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Event for saving USB file
        /// </summary>
        /// <returns>True when a folder was chosen.</returns>
        private bool SaveUSBFile()
        {
            // The information box appears on every call, before the folder dialog and outside the
            // try, so a failure in the lookup or in the box goes straight to the calling click
            // handler.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            // This messagebox is added to intimate user to lauch the file at root of USB drive.
            MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG68"),LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"),MessageBoxButton.OK,MessageBoxImage.Information);

            // Like the file dialogs, the folder dialog is disposed in finally. The result flag
            // starts false, so cancel, or an exception caught here before a folder is chosen,
            // returns false.
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            bool folderChosen = false;

            try
            {
                // Only OK records a folder. Cancel leaves IsFileOpened and USBFileSavePath
                // untouched, and the method returns false.
                if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // IsFileOpened turns true as soon as a folder is chosen, before subscribers of
                    // the save event run. Both callers set it back to false once
                    // SaveUsbFileExecuted returns.
                    MelvadexConstants.IsFileOpened = true;
                    // The chosen folder goes into static state, not into the event arguments.
                    // SaveUsbFileExecuted carries only empty EventArgs, so its subscribers can
                    // find the folder, and the Individual mode, only in shared state such as
                    // MelvadexConstants.
                    MelvadexConstants.USBFileSavePath = folderDialog.SelectedPath;
                    folderChosen = true;
                }

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                // Rethrown so the click handler shows the message box and skips
                // SaveUsbFileExecuted. Other exceptions are only logged, and the caller then
                // raises SaveUsbFileExecuted only if the folder was chosen before them.
                throw;
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
            finally
            {
                folderDialog.Dispose();
            }
            return folderChosen;
        }

        /// <summary>
        /// Event for SaveAsIndividual click
        /// </summary>
        private void SaveASIdividual_Click(object sender, ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
               

                // Unlike the global save, the validation result is not read until after the device
                // count test, so with several devices connected the MSG59 box is shown whatever
                // validation decided.
                if (ValidatePresetPrescalerUserTimes != null) ValidatePresetPrescalerUserTimes(this, new EventArgs());

                #region Serial number checks
                // When IsReadDeviceSerialNumber is true, the device count is requested through
                // CheckMultipleDevicesConnected and read right after from
                // TotalDevicesConnectedToSystem. If no subscriber updates the count, a value left
                // from an earlier call is used.
                if (MelvadexConstants.IsReadDeviceSerialNumber)
                {
                    if(CheckMultipleDevicesConnected !=null) CheckMultipleDevicesConnected(this,new EventArgs());

                    // For example, a count of 2 shows MSG59 and saves nothing, while 1, and also
                    // 0, go on to the serial number checks.
                    if (MelvadexConstants.TotalDevicesConnectedToSystem > 1)
                    {
                        MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG59"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        // If Device is single.

                        if (MelvadexConstants.IsUpdatedPresetPrescalerValues)
                        {
                            MelvadexConstants.Individual = true;

                            // The three checks run in order on the trimmed value, and the first
                            // that fails shows its box. "   " trims to empty and gets MSG49,
                            // "12A456" does not parse and gets MSG62, and "12345" parses but has
                            // five characters and gets MSG60. "012345" passes all three and opens
                            // the USB folder flow. Trim runs before the emptiness test, so a null
                            // serial number throws here and ends in the general catch.
                            if (string.IsNullOrEmpty(MelvadexConstants.DeviceSerialNo.Trim()))
                            {
                                MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG49"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Information);

                            }
                            else if (!ValidateDSN(MelvadexConstants.DeviceSerialNo.Trim()))
                            {
                                MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG62"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                            else if (MelvadexConstants.DeviceSerialNo.Trim().Length != 6)
                            {
                                MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG60"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                            else
                            {
                                if (SaveUSBFile())
                                {
                                    // This raises the same event as SaveASGlobal_Click.
                                    // Individual, set to true just above, is what tells the two
                                    // cases apart in shared state.
                                    this.SaveUsbFileExecuted(this, new EventArgs());
                                    MelvadexConstants.IsFileOpened = false;
                                }
                            }
                        }
                    }
                }
                #endregion

                #region code for skipping device serial number reading
                // The flag is read again here instead of using else. If a subscriber raised in the
                // block above sets IsReadDeviceSerialNumber to false, this block also runs in the
                // same click and can show a second box or start a second save.
                if (!MelvadexConstants.IsReadDeviceSerialNumber)
                {
                    // Without the device count step, the same three serial number checks and the
                    // same USB save follow. Only the MSG59 test is left out.
                    if (MelvadexConstants.IsUpdatedPresetPrescalerValues)
                    {
                        MelvadexConstants.Individual = true;

                        if (string.IsNullOrEmpty(MelvadexConstants.DeviceSerialNo.Trim()))
                        {
                            MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG49"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Information);

                        }
                        else if (!ValidateDSN(MelvadexConstants.DeviceSerialNo.Trim()))
                        {
                            MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG62"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else if (MelvadexConstants.DeviceSerialNo.Trim().Length != 6)
                        {
                            MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG60"), LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else if (SaveUSBFile())
                        {
                            // This is reached only when all three serial checks pass and a folder
                            // was chosen. As in the block above, IsFileOpened is cleared only if
                            // no subscriber threw.
                            this.SaveUsbFileExecuted(this, new EventArgs());
                            MelvadexConstants.IsFileOpened = false;
                        }
                    }
               }
                #endregion
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);

            }
            catch (MelvadexException melvadexUnhandled)
            {
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                MessageBox.Show(melvadexUnhandled.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
            finally
            {
                // This runs on every path, including early messages and cancel, so each click uses
                // up the serial number. The next individual save meets an empty value and shows
                // MSG49 unless the number is set again before the checks.
                MelvadexConstants.DeviceSerialNo = string.Empty;
            }
        }

        /// <summary>
        /// To validate DSN
        /// </summary>
        /// <param name="DSN"></param>
        /// <returns></returns>
        private bool ValidateDSN(string DSN)
        {
            try
            {
                // Parse uses the current culture with NumberStyles.Integer, so surrounding white
                // space and a leading positive sign are accepted. Letters, a decimal point, or a
                // value above 4294967295 make it throw. Together with the six-character test in
                // the caller, a value such as "000123" passes, and so does "+12345" where the
                // culture's positive sign is "+".
                UInt32 result = UInt32.Parse(DSN);
                return true;
            }
            catch
            {
                // Every exception counts as invalid, so null, non-numeric and overflowing input
                // all give false in the same way.
                return false;
            }
        }

        /// <summary>
        /// EventHandler for User Manuals
        /// </summary>
        private void UserManual_Click(object sender, ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // No file check happens in this method. Whatever the subscribers do, a
                // MelvadexException they throw is shown to the user in a box.
                UserManualExecuted(this, new EventArgs());
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);

            }
            catch (MelvadexException melvadexUnhandled)
            {
                MessageBox.Show(melvadexUnhandled.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }


        /// <summary>
        /// EventHandler for Supplementary User Manuals
        /// </summary>
        private void SupplementaryUserManual_Click(object sender, ExecutedRoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // This follows the same flow as UserManual_Click, for the supplementary manual
                // event.
                SupplementaryUserManualExecuted(this, new EventArgs());
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);

            }
            catch (MelvadexException melvadexUnhandled)
            {
                MessageBox.Show(melvadexUnhandled.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.LogMessages(this, melvadexUnhandled.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (System.Exception unhandled)
            {
                Logging.LogMessages(this, unhandled.Message, Logging.MelvadexMessageType.Error);
            }
        }

        # endregion 
    }
}

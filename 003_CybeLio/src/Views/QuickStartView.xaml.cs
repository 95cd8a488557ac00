/*
 * Shows a modal start-up window where the user picks a language, toggles whether the window
 * appears at start-up, and chooses coding help, general help, programming or exit. The caller must
 * call LoadLanguages before ShowView: LoadLanguages binds the language dictionary that ShowView
 * iterates to preselect the stored language. A language change writes
 * ApplicationSettings.Language, sets the thread culture and reruns LoadLocalizationStrings, so
 * labels refresh while the window is open. The two help buttons raise events for subscribers
 * outside this class, while the programming button signals its choice through the shared
 * MelvadexConstants.IsProgramming flag before closing. Each handler logs start and end and catches
 * its own exceptions, so failures are logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Infrastructure.Constants;
using Infrastructure.Services;
using CybeLio.Properties;
using System.Reflection;
using Forms = System.Windows.Forms;

namespace CybeLio.Views
{
    /// <summary>
    /// Interaction logic for QuickStartView.xaml
    /// </summary>
    public partial class QuickStartView : Window, IQuickStartView
    {
        #region members

        #endregion

        #region Properties

        #endregion

        #region constructor

        public QuickStartView()
        {
            // InitializeComponent must run first, because skinning and LoadLocalizationStrings
            // read the content of controls such as lblLanguage and btnExit.
            InitializeComponent();
            // Owning the window to the main window keeps this dialog tied to it, above it and
            // centred on it when set so in XAML.
            this.Owner = Application.Current.MainWindow;
            Skins.LoadSkin(this);
            this.LoadLocalizationStrings();
        }

        #endregion

        #region Methods

        /// <summary>
        /// This method sets the localization resources of various controls
        /// </summary>
        private void LoadLocalizationStrings()
        {
            // Every method here follows the same pattern: EndMethod is reached only when the body
            // finishes without throwing. A MelvadexException is logged through its
            // Melvadex772ErrorMessage and any other exception through Message, and none is
            // rethrown.
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            MemoryStream ms = new MemoryStream();
            try
            {
                // The embedded System.Drawing icon is copied into a memory stream so WPF can
                // decode it as a BitmapFrame for the window icon.
                System.Drawing.Icon ic = CybeLio.Properties.Resources.Melvadex7Segment;
                ic.Save(ms);
                ic.Dispose();
                // Save leaves the stream position at the end, so it is rewound or the decoder
                // would read nothing.
                ms.Seek(0, SeekOrigin.Begin);
                // OnLoad decodes the whole image now, which lets the finally block dispose the
                // stream without breaking the icon.
                this.Icon = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                // The main window title is also relocalized here, so a language change in this
                // dialog retitles the main window too.
                Application.Current.MainWindow.Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL26", Application.Current.MainWindow.Title);
                Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL70", Title);
                lblLanguage.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL61", lblLanguage.Content.ToString());
                btnCodingHelp.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL4", btnCodingHelp.Content.ToString());
                btnProgramming.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL8", btnProgramming.Content.ToString());
                btnGeneralApplication.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL9", btnGeneralApplication.Content.ToString());
                chkQuickstart.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL63", chkQuickstart.Content.ToString());
                btnExit.ToolTip = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL20", btnExit.ToolTip.ToString());
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
            finally
            {
                // Runs on success and on failure, so the stream is released even when a resource
                // lookup throws.
                ms.Dispose();
            }
        }

        /// <summary>
        /// This method displays the view
        /// </summary>
        public void ShowView()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // If LoadLanguages has not run, ItemsSource is null and the foreach throws. That
                // exception is caught below and the dialog is not shown.
                this.cmbLanguage.Focus();
                int index = 0;
                // Finds the position of the stored language. For example, with items {"en-US":
                // "English", "de-DE": "Deutsch"} and Language "de-DE", index 1 is selected.
                // Dictionary keys are unique, so at most one item matches; with no match the
                // selection stays as it was.
                foreach (KeyValuePair<string, string> text in (Dictionary<string, string>)this.cmbLanguage.ItemsSource)
                {
                    if (text.Key == ApplicationSettings.Language)
                        this.cmbLanguage.SelectedIndex = index;
                    index++;
                }
                // ShowQuickStart holds the "True" or "False" text that chkQuickstart_Click writes,
                // so it parses back to the checkbox state.
                chkQuickstart.IsChecked = Convert.ToBoolean(ApplicationSettings.ShowQuickStart, CultureInfo.InvariantCulture);
                // ShowDialog blocks until the window closes, so EndMethod is logged only after the
                // user leaves the dialog.
                this.ShowDialog();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This method binds the languages to the combo box of supported languages
        /// </summary>
        /// <param name="languages"></param>
        public void LoadLanguages(Dictionary<string, string> languages)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // This dictionary is the one ShowView casts back from ItemsSource, so its type
                // must stay Dictionary<string, string>.
                this.cmbLanguage.ItemsSource = languages;
                // The value is shown as the label, while the key is kept as the culture name that
                // cmbLanguage_SelectionChanged stores.
                this.cmbLanguage.DisplayMemberPath = "Value";
                this.cmbLanguage.SelectionChanged += cmbLanguage_SelectionChanged;
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }


        #region IQuickStartView Members

        /// <summary>
        /// This method displays the help diaglog of selected language
        /// </summary>
        public event EventHandler<EventArgs> GeneralCodingHelp = delegate { };

        /// <summary>
        /// This method displays the generic application help dialog
        /// </summary>
        public event EventHandler<EventArgs> GeneralApplicationHelp = delegate { };

        #endregion


        #endregion

        #region UI element events

        /// <summary>
        /// This event is raised when the quickstart displayed on start-up is not to be shown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkQuickstart_Click(object sender, RoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // IsChecked is a nullable bool, so ToString stores "True" or "False" for a checked
                // or unchecked box.
                ApplicationSettings.ShowQuickStart = this.chkQuickstart.IsChecked.ToString();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This evene is raised when the General coding help needs to be displayed. The languages selected show the 
        /// languages available for coding.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCodingHelp_Click(object sender, RoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // The events start with an empty delegate, so raising them needs no null check
                // even when nothing has subscribed.
                this.GeneralCodingHelp(this, new EventArgs());
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                // Only here is a MelvadexException from a handler also shown to the user. Other
                // failures are only logged.
                MessageBox.Show(ex.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"),
                    MessageBoxButton.OK, MessageBoxImage.Error);
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This event is raised when the user needs to run the code flowing out of teh Melvadex 772
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnProgramming_Click(object sender, RoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // The wait cursor is set through Windows Forms before closing, so it is showing
                // while the caller moves on.
                Forms.Cursor.Current = Forms.Cursors.WaitCursor;
                // The flag is set before Close so that code running after ShowDialog returns can
                // see that programming was chosen.
                MelvadexConstants.IsProgramming = true;
                Close();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This event is raised when the General Help Application is displayed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGeneralApplication_Click(object sender, RoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // The window is hidden rather than closed, so help can be shown without this modal
                // dialog on top and the window can be reused afterwards.
                Hide();

                this.GeneralApplicationHelp(this, new EventArgs());
                // The path is checked after the handlers have run, so a value set during them
                // decides the outcome. A non-empty path ends the dialog; otherwise the dialog is
                // shown modally again.
                if (!string.IsNullOrEmpty(MelvadexConstants.ApplicationConfigurationPath))
                    Close();
                else
                    ShowDialog();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This event is raised when a diffrent option language is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbLanguage_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // With no SelectedValuePath set, SelectedValue is the bound KeyValuePair itself,
                // and its key is the culture name.
                ApplicationSettings.Language = ((KeyValuePair<string, string>)this.cmbLanguage.SelectedValue).Key;
                // The culture name must be one that CreateSpecificCulture accepts, or the
                // exception is logged and the language is not applied.
                LocalizedStrings.CurrentLanguage = CultureInfo.CreateSpecificCulture(ApplicationSettings.Language);
                // Only the current thread's formatting culture is changed. The UI text is
                // refreshed by the reload that follows.
                System.Threading.Thread.CurrentThread.CurrentCulture = LocalizedStrings.CurrentLanguage;
                this.LoadLocalizationStrings();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This event is raised when exit button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Environment.Exit ends the whole process with exit code 0, not only this window.
                System.Environment.Exit(0);
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        #endregion
    }
}

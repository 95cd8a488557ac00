/*
 * A modal settings dialog that edits the default configuration folder, the language, the skin and
 * two display flags kept in ApplicationSettings. The host fills the two combo boxes with
 * LoadLanguages and LoadSkins, copies the stored values onto the controls with LoadDefaultOptions,
 * then calls ShowView, which localizes the window and blocks in ShowDialog. Browse changes only
 * the path label, and nothing reaches ApplicationSettings until OK. OK writes every control back,
 * compares language and skin with their earlier values, raises LanguageUpdate, SkinUpdate and
 * StatusUpdate, and closes. Each method logs its start and end and swallows its exceptions after
 * logging them.
 */
namespace CybeLio.Views
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using Infrastructure.Constants;
    using Infrastructure.Services;
    using Microsoft.Practices.Composite.Events;
    using CybeLio.Properties;

    /// <summary>
    /// Interaction logic for Options.xaml
    /// </summary>
    public partial class Options : Window, IOptions
    {
        #region Public Events

        /// <summary>
        /// Language Update Event When Apply Language From the UI
        /// </summary>
        public event EventHandler<DataEventArgs<string>> LanguageUpdate = (sender, e) => { };

        /// <summary>
        /// Status Update Event When UpdateStatus
        /// </summary>
        public event EventHandler<EventArgs> StatusUpdate = (sender, e) => { };

        /// <summary>
        /// Skin Update Event Event When Apply New Skin From the UI
        /// </summary>
        public event EventHandler<DataEventArgs<string>> SkinUpdate = (sender, e) => { };

        #endregion Public Events

        /// <summary>
        /// Initializes a new instance of the Options Dialog class.
        /// </summary>
        public Options()
        {
            // Skins.LoadSkin runs here once for the window; btnOk_Click calls it again only when
            // the skin setting has changed.
            this.InitializeComponent();
            // Add Skins to All Window
            Skins.LoadSkin(this);
        }

        #region Public Methods

        /// <summary>
        /// This Method Shows View
        /// </summary>
        public void ShowView()
        {
            // StartMethod and EndMethod bracket the work, but EndMethod sits inside the try, so a
            // failed call logs the error and no end entry.
            Logging.StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Making the main window the owner keeps the modal dialog above it, and this needs
                // Application.Current.MainWindow to be set.
                this.Owner = System.Windows.Application.Current.MainWindow;
                // The icon and the localized text are reapplied on every show, so a language
                // chosen since the last show is picked up.
                this.LoadLocalizationStrings();

                this.btnBrowse.Focus();
                // ShowDialog blocks until the window closes, normally through the Close in
                // btnOk_Click, so EndMethod is logged only after the user leaves the dialog.
                this.ShowDialog();

                Logging.EndMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                // Both catch blocks log and swallow the exception, so callers of ShowView never
                // see a failure; a MelvadexException contributes its own message property instead
                // of Message.
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// This Method Loads the Languagje Items
        /// </summary>
        public void LoadLanguages(Dictionary<string, string> languages)
        {
            Logging.StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                // Load Default options
                this.cmbLanguage.ItemsSource = languages;
                // The dictionary binds as key/value pairs, with Key as the stored language code
                // and Value as the displayed text, so SelectedValue is matched against
                // ApplicationSettings.Language by key.
                this.cmbLanguage.SelectedValuePath = "Key";
                this.cmbLanguage.DisplayMemberPath = "Value";
                this.cmbLanguage.SelectedValue = ApplicationSettings.Language;

                Logging.EndMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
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
        /// This Method Loads the Skins Items 
        /// </summary>
        public void LoadSkins(Dictionary<string, string> skins)
        {
            Logging.StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // Load Default options
                this.cmbSkins.ItemsSource = skins;
                // This uses the same key/value binding as the language list, and a stored skin
                // that matches no key leaves the combo with no selection.
                this.cmbSkins.SelectedValuePath = "Key";
                this.cmbSkins.DisplayMemberPath = "Value";
                this.cmbSkins.SelectedValue = ApplicationSettings.Skin;

                Logging.EndMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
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
        /// This Method Loads Default Configuration Options
        /// </summary>
        public void LoadDefaultOptions()
        {
            Logging.StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                //// Load Default options
                if (string.IsNullOrEmpty(ApplicationSettings.DefaultConfigurationPath.Trim()))
                {
                    // When no default path is stored, the code falls back to a Configurations
                    // folder under the application base directory and creates it first, e.g. base
                    // C:\Tools\ gives C:\Tools\Configurations\. The Trim call needs
                    // DefaultConfigurationPath to be non-null.
                    if (!System.IO.Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "Configurations\\"))
                        System.IO.Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "Configurations\\");

                    // The fallback is written back to the settings, so later calls skip this
                    // branch.
                    ApplicationSettings.DefaultConfigurationPath = AppDomain.CurrentDomain.BaseDirectory + "Configurations\\";
                }

                // The label content acts as the working value: btnBrowse_Click changes it and
                // btnOk_Click saves it.
                this.lblDefaultPath.Content = ApplicationSettings.DefaultConfigurationPath;
                this.lblDefaultPath.ToolTip = ApplicationSettings.DefaultConfigurationPath;
                // Both combos are reset to the stored values, which drops any unsaved choice still
                // shown on them.
                this.cmbLanguage.SelectedValue = ApplicationSettings.Language;
                this.cmbSkins.SelectedValue = ApplicationSettings.Skin;

                // The flags are stored as text. Convert.ToBoolean accepts "True" or "False" in any
                // case and returns false for null, but other text throws a FormatException, which
                // is logged and leaves the later lines unrun.
                this.chkQuickstart.IsChecked = Convert.ToBoolean(ApplicationSettings.ShowQuickStart, System.Globalization.CultureInfo.InvariantCulture);
                this.chkShowMessage.IsChecked = Convert.ToBoolean(ApplicationSettings.ShowValidationMessage, System.Globalization.CultureInfo.InvariantCulture);
                // The checkbox state is mirrored into the shared MelvadexConstants flag that
                // ValidationMessage also writes, so code reading the flag agrees with the setting.
                MelvadexConstants.IsShowMessageValidation = this.chkShowMessage.IsChecked.Value;

                Logging.EndMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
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
        #endregion Pulbic Methods

        #region Private Methods

        /// <summary>
        /// This Method Loads Localization Stings For Options View
        /// </summary>
        private void LoadLocalizationStrings()
        {
            Logging.StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            // The stream is created outside the try so that the finally block can dispose it on
            // every path.
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            try
            {
                System.Drawing.Icon memoryIcon = CybeLio.Properties.Resources.Melvadex7Segment;
                memoryIcon.Save(memoryStream);
                // Saving copies the icon into the stream, so the icon object can be disposed
                // before the image is decoded.
                memoryIcon.Dispose();
                // The stream is rewound after writing because BitmapFrame reads from the current
                // position, which is now the end.
                memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
                // BitmapCacheOption.OnLoad decodes the whole image at once, and that lets the
                // finally block dispose the stream while the window keeps its icon.
                Icon = System.Windows.Media.Imaging.BitmapFrame.Create(memoryStream, System.Windows.Media.Imaging.BitmapCreateOptions.None, System.Windows.Media.Imaging.BitmapCacheOption.OnLoad);

                // Assign Localized Strings
                this.Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL22", this.Title);
                // Each control passes its key together with its current text. After a language
                // change that text is already the earlier localized one, which matters when
                // btnOk_Click calls this again.
                this.txbDefaultPath.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL60", this.txbDefaultPath.Text);
                this.txbLanguage.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL61", this.txbLanguage.Text);
                this.txbSkins.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL62", this.txbSkins.Text);
                // Content is typed as object, so ToString() gives its text; Content must be
                // non-null for this to work.
                this.chkQuickstart.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL63", this.chkQuickstart.Content.ToString());
                this.chkShowMessage.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL175", this.chkShowMessage.Content.ToString());
                this.btnBrowse.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL64", this.btnBrowse.Content.ToString());
                this.btnOk.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL28", this.btnOk.Content.ToString());
                this.btnCancel.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL29", this.btnCancel.Content.ToString());

                Logging.EndMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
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
                memoryStream.Dispose();
            }
        }
        #endregion Private Methods

        #region Button Click Methods

        /// <summary>
        /// Btn Ok Event When Save the Default Options of the Files
        /// </summary>
        /// <param name="sender">sender contains information of the control for if the event</param>
        /// <param name="e">e contains information of the arguments sended for the event</param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Logging.StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // The Windows Forms wait cursor is shown, and each exit path, including both
                // catches, sets the cursor back to Default.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                // Save Old Options
                string oldLanguage = ApplicationSettings.Language;
                // The old language and skin are captured before the writes below so that a change
                // can be detected afterwards.
                string oldSkin = ApplicationSettings.Skin;

                // Assign the New Values
                ApplicationSettings.DefaultConfigurationPath = this.lblDefaultPath.Content.ToString();
                ApplicationSettings.Language = this.cmbLanguage.SelectedValue.ToString();
                // With no combo selection, SelectedValue is null and ToString throws; the catch
                // logs it and the dialog stays open, and any settings assigned above keep their
                // new values.
                ApplicationSettings.Skin = this.cmbSkins.SelectedValue.ToString();
                // ToString on a bool? gives "True" or "False", which is the text that
                // LoadDefaultOptions reads back with Convert.ToBoolean.
                ApplicationSettings.ShowQuickStart = this.chkQuickstart.IsChecked.ToString();
                ApplicationSettings.ShowValidationMessage = this.chkShowMessage.IsChecked.ToString();
                MelvadexConstants.IsShowMessageValidation = this.chkShowMessage.IsChecked.Value;

                // The update runs only on a real difference, e.g. "en-US" replaced by "es-ES";
                // picking the same language again raises no event.
                if (ApplicationSettings.Language != oldLanguage)
                {
                    // CreateSpecificCulture turns the stored code into a culture that the current
                    // thread's formatting then follows, and this dialog is relocalized before the
                    // listeners are told.
                    LocalizedStrings.CurrentLanguage = System.Globalization.CultureInfo.CreateSpecificCulture(ApplicationSettings.Language);
                    System.Threading.Thread.CurrentThread.CurrentCulture = LocalizedStrings.CurrentLanguage;
                    this.LoadLocalizationStrings();

                    // INvocate Event to Update Languages
                    this.LanguageUpdate.Invoke(this, new DataEventArgs<string>(ApplicationSettings.Language));
                }

                if (ApplicationSettings.Skin != oldSkin)
                {
                    // INvocate Event to Update Skins
                    this.SkinUpdate.Invoke(this, new DataEventArgs<string>(ApplicationSettings.Skin));
                    // Listeners hear of the new skin first, and then this dialog reapplies the
                    // skin to itself just before it closes.
                    Skins.LoadSkin(this);
                }

                // StatusUpdate is raised on every OK that succeeds, whether or not anything
                // changed.
                this.StatusUpdate.Invoke(this, new System.EventArgs());

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                // Close ends the ShowDialog call that is waiting in ShowView.
                this.Close();
                Logging.EndMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                // The cursor is reset in each catch as well, because a failing step skips the
                // normal reset above.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Btn Browse Click Event When Select a New Default Configuration Path
        /// </summary>
        /// <param name="sender">sender contains information of the control for if the event</param>
        /// <param name="e">e contains information of the arguments sended for the event</param>
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            Logging.StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            // The folder browser is created outside the try so that the finally block always
            // disposes it.
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            try
            {

                // Load the Path Selected for the User
                folderBrowserDialog.SelectedPath = this.lblDefaultPath.Content.ToString();

                // Only OK updates the label and its tooltip; any other result leaves them
                // unchanged, and nothing is saved until btnOk_Click runs.
                if (System.Windows.Forms.DialogResult.OK == folderBrowserDialog.ShowDialog())
                {
                    this.lblDefaultPath.Content = folderBrowserDialog.SelectedPath;
                    this.lblDefaultPath.ToolTip = folderBrowserDialog.SelectedPath;
                }

                Logging.EndMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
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
                folderBrowserDialog.Dispose();
            }
        }

        #endregion Button Click Methods

    }
}

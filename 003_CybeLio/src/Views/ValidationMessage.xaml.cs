/*
 * A modal notice window that shows localized information text, an OK button and a "don't show"
 * checkbox. Creating the window applies the skin, and the caller then calls ShowView, which sets
 * the main window as owner, localizes the text and icon, and blocks in ShowDialog. On OK, the
 * inverse of the checkbox is stored in ApplicationSettings.ShowValidationMessage and in the shared
 * MelvadexConstants flag before the window closes. Options reads and writes this same pair, so the
 * two windows stay consistent.
 */
namespace CybeLio.Views
{
    using System;
    using System.Windows;
    using Infrastructure.Constants;
    using Infrastructure.Services;
    using CybeLio.Properties;

    /// <summary>
    /// Interaction logic for ValidationMessage.xaml
    /// </summary>
    public partial class ValidationMessage : Window
    {
        /// <summary>
        /// The skin is applied once, at construction, after InitializeComponent has built the
        /// controls.
        /// </summary>
        public ValidationMessage()
        {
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
            Logging.StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                this.Owner = System.Windows.Application.Current.MainWindow;
                // The text and icon are set on each show, so the window uses the language that is
                // current at that moment.
                this.LoadLocalizationStrings();

                this.btnOk.Focus();
                // The call blocks until btnOk_Click closes the window.
                this.ShowDialog();

                Logging.EndMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                // A failure is logged and swallowed, and the caller is not told about it.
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
        /// This Method Loads Localization Stings For Validation Message View
        /// </summary>
        private void LoadLocalizationStrings()
        {
            Logging.StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            // The icon is handled as in Options: it is copied into this stream, rewound and
            // decoded with OnLoad caching, so the finally block can dispose the stream.
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            try
            {
                System.Drawing.Icon memoryIcon = CybeLio.Properties.Resources.Melvadex7Segment;
                memoryIcon.Save(memoryStream);
                memoryIcon.Dispose();
                memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
                Icon = System.Windows.Media.Imaging.BitmapFrame.Create(memoryStream, System.Windows.Media.Imaging.BitmapCreateOptions.None, System.Windows.Media.Imaging.BitmapCacheOption.OnLoad);

                // Assign Localized Strings
                this.lblInformation.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL173", this.lblInformation.Content.ToString());
                this.Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL172", this.Title);
                this.chkDontShow.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL174", this.chkDontShow.Content.ToString());
                // The OK label uses the same resource key as the OK button in Options.
                this.btnOk.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL28", this.btnOk.Content.ToString());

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
        /// Btn Ok Event When Save the Show Message Option and Close the View
        /// </summary>
        /// <param name="sender">sender contains information of the control for if the event</param>
        /// <param name="e">e contains information of the arguments sended for the event</param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {            
            Logging.StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // The setting changes only while the checkbox is visible, so a hidden checkbox
                // leaves the stored choice as it was.
                if (this.chkDontShow.IsVisible)
                {
                    // The checkbox is the inverse of the setting: checked stores "False" through
                    // Convert.ToString(bool) and unchecked stores "True", and Options reads this
                    // text back with Convert.ToBoolean.
                    ApplicationSettings.ShowValidationMessage = Convert.ToString(!this.chkDontShow.IsChecked.Value);
                    // The shared flag gets the same inverted value, so code that checks it sees
                    // the new choice without rereading the settings.
                    MelvadexConstants.IsShowMessageValidation = !this.chkDontShow.IsChecked.Value;
                }

                this.Close();
                Logging.EndMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                // The cursor is set back to Default when the save or close fails, the same way the
                // Options handlers reset it in their catches.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        #endregion Button Click Methods
    }
}

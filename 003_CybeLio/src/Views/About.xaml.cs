/*
 * Shows a modal About dialog that is owned by the application's main window, styled by the skin
 * loader and filled with localized label text. The constructor sets it up in order (XAML, owner,
 * skin, texts), ShowView displays it with ShowDialog, and the OK button closes it.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;
using Infrastructure.Services;

namespace CybeLio.Views
{
    /// <summary>
    ///     Interaction logic for About.xaml
    /// </summary>
    public partial class About : IAbout
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="About" /> class.
        /// </summary>
        public About()
        {
            InitializeComponent();

            // Owning the dialog by the main window keeps it above that window and closes it along
            // with it; if MainWindow is null, the dialog has no owner.
            this.Owner = System.Windows.Application.Current.MainWindow;

            Infrastructure.Services.Skins.LoadSkin(this);
            this.LoadLocalizationStrings();
        }

        /// <summary>
        ///     Loads the localization strings.
        /// </summary>
        private void LoadLocalizationStrings()
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            using (var memory = new System.IO.MemoryStream())
            {
                // One try covers every step, so an exception while converting the icon leaves the
                // title and all labels with their XAML text.
                try
                {
                    System.Drawing.Icon icon = Properties.Resources.Melvadex7Segment;
                    icon.Save(memory);
                    icon.Dispose();
                    // Save leaves the stream positioned at its end, so the position is reset to 0
                    // before WPF decodes the image.
                    memory.Seek(0, System.IO.SeekOrigin.Begin);

                    // OnLoad makes the decoder read the whole image now, which is needed because
                    // the memory stream is disposed when the using block ends.
                    this.Icon = BitmapFrame.Create(memory, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    this.Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL25");
                    // Each label becomes the localized caption followed by ": " and a value from
                    // ApplicationSettings; the control's existing XAML text is passed along with
                    // the key.
                    this.txbCompanyName.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL65", this.txbCompanyName.Text) + ": " + ApplicationSettings.CompanyName;
                    this.txbVersion.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL66", this.txbVersion.Text) + ": " + ApplicationSettings.Version;
                    this.txbYear.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL67", this.txbYear.Text) + ": " + ApplicationSettings.Year;
                    this.txtLicense.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL68", this.txtLicense.Text);
                    this.btnOk.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL28", this.btnOk.Content.ToString());

                    Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
                }
                catch (Exception ex)
                {
                    Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                }
            }
        }

        #region Event Handling

        /// <summary>
        ///     Handles the Click event of the btnOk control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);

            try
            {
                this.Close();

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        public void ShowView()
        {
            // Blocks the caller until the dialog closes, normally through btnOk_Click.
            ShowDialog();
        }
        #endregion
    }
}

/*
 * Shows product information as a modal WPF dialog owned by the main window. The constructor builds
 * the XAML content, applies the skin and fills the icon, title and labels with localized text and
 * application settings values. ShowView opens it modally, and the Ok button closes it.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Infrastructure.Services;
using VersaCountXPProgramming.Properties;

namespace VersaCountXPProgramming.Views
{
    /// <summary>
    /// About class will provide the product information
    /// </summary>
    public partial class About : IAbout
    {
        /// <summary>
        /// Initializes a new instance of the About class
        /// </summary>
        public About()
        {
            InitializeComponent();
            // Application.Current.MainWindow must already exist when this dialog is created, since
            // it becomes the owner.
            Owner = Application.Current.MainWindow;
            Skins.LoadSkin(this);
            LoadLocalizationStrings();
        }

        /// <summary>
        /// loads localization string
        /// </summary>        
        private void LoadLocalizationStrings()
        {
            Logging.StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            using (var stream = new MemoryStream())
            {
                try
                {
                    var myIcon = VersaCountXPProgramming.Properties.Resources.Melvadex7Segment;
                    // Save leaves the stream position at its end, so the stream is rewound before
                    // BitmapFrame reads it.
                    myIcon.Save(stream);
                    myIcon.Dispose();
                    stream.Seek(0, SeekOrigin.Begin);
                    // BitmapCacheOption.OnLoad decodes the whole stream now, which lets the using
                    // block dispose it afterwards.
                    Icon = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL25");

                    // Each label is its localized caption followed by ": " and the matching
                    // ApplicationSettings value.
                    txbCompanyName.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL65", txbCompanyName.Text) + ": " +  ApplicationSettings.CompanyName;
                    txbVersion.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL66", txbVersion.Text) + ": " + ApplicationSettings.Version;
                    txbYear.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL67", txbYear.Text) + ": " + ApplicationSettings.Year;
                    txtLicense.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL68", txtLicense.Text);
                    btnOk.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL28", btnOk.Content.ToString());
                    
                    Logging.EndMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
                catch (Exception exception)
                {
                    // On failure the error is logged and the window still opens, with any labels
                    // not yet set keeping their XAML text.
                    Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
                }
            }
        }

        /// <summary>
        /// Event handler for Ok button.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event argument to use</param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Logging.StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                Close();
                Logging.EndMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Show window as a dialog
        /// </summary>
        public void ShowView()
        {
            // ShowDialog blocks the caller until the window closes.
            ShowDialog();
        }
    }
}

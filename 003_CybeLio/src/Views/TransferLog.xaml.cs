#region References
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Infrastructure.Services;
using System.Reflection;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using CybeLio.Properties;
using System.Globalization;
using Infrastructure.Constants;
#endregion
namespace CybeLio.Views
{
    /// <summary>
    /// Interaction logic for TransferLog.xaml
    /// </summary>
    public partial class TransferLog : Window, ITransferLog
    {
        #region Constructor
        /// <summary>
        /// InitializeComponent must run first so the named elements exist. AssignCounterModeLabel
        /// rewrites MelvadexConstants.TransferLog before ShowView binds the rows to it.
        /// </summary>
        public TransferLog()
        {
            InitializeComponent();
            Skins.LoadSkin(this);
            LoadLocalizationStrings();
            AssignCounterModeLabel();
        }
        #endregion


        #region Methods
        /// <summary>
        /// Loads the title,icon and labels
        /// </summary>
        private void LoadLocalizationStrings()
        {
            // The stream is declared outside the try so the finally block can reach it.
            MemoryStream ms = null;
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                var objIcon = Properties.Resources.Melvadex7Segment;

                ms = new MemoryStream();
                objIcon.Save(ms);
                objIcon.Dispose();
                // Save leaves the stream position at the end, so it is rewound before BitmapFrame
                // reads the icon.
                ms.Seek(0, SeekOrigin.Begin);
                Icon = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                // Owner is needed for WindowStartupLocation CenterOwner to center this window on
                // the main window.
                Owner = Application.Current.MainWindow;

                Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL135", Title.ToString());
                functionCodeHeader.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL51", functionCodeHeader.Header.ToString());
                valueSentHeader.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL136", valueSentHeader.Header.ToString());
                valueinDeviceHeader.Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL137", valueinDeviceHeader.Header.ToString());
                lblCounterMode.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL96", lblCounterMode.Content.ToString());
                lblTimeStamp.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL139", lblTimeStamp.Content.ToString());
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException Ticoex)
            {
                Logging.LogMessages(this, Ticoex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exc)
            {
                Logging.LogMessages(this, exc.Message, Logging.MelvadexMessageType.Error);
            }
            finally
            {
                ms.Dispose();
            }
        }

        /// <summary>
        /// Loads the Function code along with the selected counter mode in the transfer log window
        /// </summary>
        private void AssignCounterModeLabel()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                if (MelvadexConstants.TransferLog != null)
                {
                    // Every comma in the serialized XML becomes a point, not only decimal commas,
                    // so "12,5" reads as "12.5". Attribute text and timestamps are rewritten as
                    // well.
                    MelvadexConstants.TransferLog = XElement.Parse(MelvadexConstants.TransferLog.ToString().Replace(',', '.'));

                    // Only the first Counter element is used. If there is none, First() throws,
                    // the exception is logged, and the mode and time stamp stay blank.
                    var logCounterMode = Convert.ToInt32(((XElement)MelvadexConstants.TransferLog.Elements("Counter").First()).Attribute("Id").Value, CultureInfo.InvariantCulture);
                    // The time stamp is parsed with the current language's culture after the comma
                    // replacement above, then shown in the thread's current culture.
                    txtTimeStamp.Text = DateTime.Parse(((XElement)MelvadexConstants.TransferLog.Elements("Counter").First()).Attribute("TimeStamp").Value, LocalizedStrings.CurrentLanguage).ToString();

                    // If log counter mode is '0' then selectedCounter is the pulse counter
                    if (logCounterMode == Convert.ToInt32(MelvadexConstants.Counter.PulseCounter, CultureInfo.InvariantCulture))
                        txtCounterMode.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10", MelvadexConstants.Counter.PulseCounter.ToString());
                    // If log counter mode is '2' then selectedCounter is the timer
                    else if (logCounterMode == Convert.ToInt32(MelvadexConstants.Counter.Timer, CultureInfo.InvariantCulture))
                        txtCounterMode.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", MelvadexConstants.Counter.Timer.ToString());
                    // If log counter mode is '1' then selectedCounter is the tachometer
                    else if (logCounterMode == Convert.ToInt32(MelvadexConstants.Counter.Tachometer, CultureInfo.InvariantCulture))
                        txtCounterMode.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", MelvadexConstants.Counter.Tachometer.ToString());
                    // If log counter mode is '3' then selectedCounter is the shift counter
                    else if (logCounterMode == Convert.ToInt32(MelvadexConstants.Counter.ShiftCounter, CultureInfo.InvariantCulture))
                        txtCounterMode.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13", MelvadexConstants.Counter.ShiftCounter.ToString());
                    // Any other log counter mode ('4') is the batch counter
                    else
                        txtCounterMode.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14", MelvadexConstants.Counter.BatchCounter.ToString());

                    //For replacing back point with comma for exporting in case using German Language.
                    if (ApplicationSettings.Language == "de-DE")
                    {
                        // For de-DE every point becomes a comma, so "12.5" shows as "12,5". The
                        // else branch repeats the earlier comma-to-point pass and leaves the log
                        // unchanged. Both branches replace the shared MelvadexConstants.TransferLog
                        // that ShowView then binds.
                        MelvadexConstants.TransferLog = XElement.Parse(MelvadexConstants.TransferLog.ToString().Replace('.', ','));
                    }
                    else
                    {
                        MelvadexConstants.TransferLog = XElement.Parse(MelvadexConstants.TransferLog.ToString().Replace(',', '.'));
                    }
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException Ticoex)
            {
                Logging.LogMessages(this, Ticoex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exc)
            {
                Logging.LogMessages(this, exc.Message, Logging.MelvadexMessageType.Error);
            }
        }

        #endregion

        #region Interface implementation

        #region ITransferLog members
        /// <summary>
        /// Shows the transfer log view
        /// </summary>
        public void ShowView()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Each Function element becomes one row, and its Code, CommandValue and CurrentValue
                // attributes fill the columns. If TransferLog is null, this throws, the exception
                // is logged, and the window is never shown.
                lstTransferLog.ItemsSource = MelvadexConstants.TransferLog.Elements("Function");
                ShowInTaskbar = true;
                Show();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException Ticoex)
            {
                Logging.LogMessages(this, Ticoex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exc)
            {
                Logging.LogMessages(this, exc.Message, Logging.MelvadexMessageType.Error);
            }
        }

        #endregion

        #endregion

        #region Events Handlers

        /// <summary>
        /// Swaps the raw Code text in each row's first cell for a localized label. Setting the
        /// TextBlock text locally leaves the XML attribute holding the raw code.
        /// </summary>
        private void lstTransferLog_Loaded(object sender, RoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Get the ListViewItem container generator
                for (int count = 0; count < lstTransferLog.Items.Count; count++)
                {
                    ListViewItem item = (ListViewItem)lstTransferLog.ItemContainerGenerator.ContainerFromIndex(count);

                    //Retrieves the visual tree of the item and gets the GridViewRowPresenter element
                    var gvrPresenter = FindVisualChild<GridViewRowPresenter>(item);

                    // Get the first Grid column
                    var contpresenter = VisualTreeHelper.GetChild(gvrPresenter, 0);

                    // Get the reference to the ContentPresenter
                    var cp = contpresenter as ContentPresenter;

                    // Now get the content using the Content Presenter
                    DataTemplate dtTemplate = cp.ContentTemplate;

                    //Find the TextBlock
                    TextBlock _caption = (TextBlock)dtTemplate.FindName("txbCode", cp);

                    // Codes not listed here keep their raw attribute text.
                    if (_caption.Text == "CounterMode")
                        _caption.Text = LocalizedStrings.GetResourceValues("IDC_CV4", "Counter Mode");
                    else if (_caption.Text == "Prescaler")
                        _caption.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL100", "Prescaler");
                    else if (_caption.Text == "Preset0")
                        _caption.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL101", "Preset 1");
                    else if (_caption.Text == "Preset1")
                        _caption.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL102", "Preset 2");
                    else if (_caption.Text == "Preset2")
                        _caption.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL103", "Preset 3");
                    else if (_caption.Text == "UserTime1")
                        _caption.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL168", "User Time 1");
                    else if (_caption.Text == "UserTime2")
                        _caption.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL169", "User Time 2");
                    else if (_caption.Text == "UserTime3")
                        _caption.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL170", "User Time 3");

                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException Ticoex)
            {
                Logging.LogMessages(this, Ticoex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exc)
            {
                Logging.LogMessages(this, exc.Message, Logging.MelvadexMessageType.Error);
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Depth-first search in child order that returns the first element of the requested type,
        /// or null if there is none. The children of a match are not searched.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj)
                where childItem : DependencyObject
        {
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

        #endregion





    }
}

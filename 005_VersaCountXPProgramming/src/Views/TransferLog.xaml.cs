/*
 * Shows a window listing the transfer log held in the shared XElement
 * MelvadexConstants.TransferLog. The constructor applies the skin, sets the icon and localized
 * captions, then reads the first Counter element to fill the counter mode and timestamp boxes.
 * While doing so it rewrites the decimal separators of the shared XML in place. ShowView later
 * binds the Function elements of that rewritten element to the list and shows the window. When the
 * list loads, each row's visual tree is searched for the txbCode text block so that raw function
 * codes can be swapped for localized labels. Every method catches and logs exceptions instead of
 * throwing them.
 */
namespace VersaCountXPProgramming.Views
{
    #region References

    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Xml.Linq;
    using Infrastructure.Constants;
    using Infrastructure.Services;
    using VersaCountXPProgramming.Properties;
    using Services = Infrastructure.Services;

    #endregion

    /// <summary>
    /// Interaction logic for TransferLog.xaml.
    /// </summary>
    public partial class TransferLog : ITransferLog
    {
        #region Constructor
        /// <summary>
        /// InitializeComponent must run first so the named controls exist. Localization then reads
        /// the texts those controls got from XAML, and AssignCounterModeLabel runs last, so the
        /// shared TransferLog is already rewritten before ShowView can be called on the instance.
        /// </summary>
        public TransferLog()
        {
            this.InitializeComponent();
            Services.Skins.LoadSkin(this);
            this.LoadLocalizationStrings();
            this.AssignCounterModeLabel();
        }
        #endregion

        #region Localization

        /// <summary>
        /// Load the localization string based on user option
        /// </summary>
        private void LoadLocalizationStrings()
        {
            // Declared outside the try so the finally block can dispose it.
            System.IO.MemoryStream MemIcon = null;
            Services.Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // The resource icon is saved into a memory stream and rewound, then decoded by
                // BitmapFrame. BitmapCacheOption.OnLoad reads the whole image during Create, so
                // the stream can be disposed in finally without breaking the window icon.
                System.Drawing.Icon ico = Properties.Resources.Melvadex7Segment;
                MemIcon = new System.IO.MemoryStream();
                ico.Save(MemIcon);
                ico.Dispose();
                MemIcon.Seek(0, System.IO.SeekOrigin.Begin);
                this.Icon = BitmapFrame.Create(MemIcon, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                // Ties this window to the application's main window as its owner.
                this.Owner = Application.Current.MainWindow;
                // Each GetResourceValues call passes a resource key together with the text the
                // control already has from XAML.
                this.Title = Services.LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL135", this.Title.ToString());
                this.functionCodeHeader.Header = Services.LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL51", this.functionCodeHeader.Header.ToString());
                this.valueSentHeader.Header = Services.LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL136", this.valueSentHeader.Header.ToString());
                this.valueinDeviceHeader.Header = Services.LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL137", this.valueinDeviceHeader.Header.ToString());
                this.lblCounterMode.Content = Services.LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL96", this.lblCounterMode.Content.ToString());
                this.lblTimeStamp.Content = Services.LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL139", this.lblTimeStamp.Content.ToString());
                Services.Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                // A MelvadexException is logged with its Melvadex772ErrorMessage and any other
                // exception with its Message. Neither is rethrown, so construction continues with
                // whatever captions were set before the failure.
                Services.Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Services.Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
            finally
            {
                MemIcon.Dispose();
            }
        }

        #endregion

        #region Load Functions

        /// <summary>
        /// Fills txtCounterMode and txtTimeStamp from the first Counter element's Id and TimeStamp
        /// attributes. When TransferLog is null, nothing is changed and the boxes keep their XAML
        /// text. When no Counter element exists, First throws, and the error is caught and logged.
        /// </summary>
        private void AssignCounterModeLabel()
        {
            Services.Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
              if (MelvadexConstants.TransferLog != null)
              {
                  // Every comma in the whole XML text becomes a dot, so the invariant-culture
                  // parse of the Id works. The rewritten element replaces the shared
                  // MelvadexConstants.TransferLog, not a local copy.
                  MelvadexConstants.TransferLog = XElement.Parse(MelvadexConstants.TransferLog.ToString().Replace(',', '.'));

                  // The Id is parsed with the invariant culture, which the comma-to-dot rewrite
                  // above was done for.
                  int counterMode = Convert.ToInt32(((MelvadexConstants.TransferLog.Elements("Counter")).First()).Attribute("Id").Value, CultureInfo.InvariantCulture);

                  // The timestamp is parsed with the culture in LocalizedStrings.CurrentLanguage.
                  // It is then formatted back with the thread's current culture by the
                  // parameterless ToString.
                  this.txtTimeStamp.Text = DateTime.Parse(((MelvadexConstants.TransferLog.Elements("Counter")).First()).Attribute("TimeStamp").Value, LocalizedStrings.CurrentLanguage).ToString();

                  // The Id is compared with the numeric value of each MelvadexConstants.Counter
                  // member in turn. For example, an Id equal to HourMeter's value selects
                  // IDS_Melvadex_LBL12. Any Id matching none of the four checked members falls
                  // through to the Counter3 label.
                  if (counterMode == Convert.ToInt32(MelvadexConstants.Counter.Counter0, CultureInfo.InvariantCulture))
                  {
                      this.txtCounterMode.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL10", MelvadexConstants.Counter.Counter0.ToString());
                  }
                  else if (counterMode == Convert.ToInt32(MelvadexConstants.Counter.HourMeter, CultureInfo.InvariantCulture))
                  {
                      this.txtCounterMode.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL12", MelvadexConstants.Counter.HourMeter.ToString());
                  }
                  else if (counterMode == Convert.ToInt32(MelvadexConstants.Counter.Counter1, CultureInfo.InvariantCulture))
                  {
                      this.txtCounterMode.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL11", MelvadexConstants.Counter.Counter1.ToString());
                  }
                  else if (counterMode == Convert.ToInt32(MelvadexConstants.Counter.Counter2, CultureInfo.InvariantCulture))
                  {
                      this.txtCounterMode.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL13", MelvadexConstants.Counter.Counter2.ToString());
                  }
                  else
                  {
                      this.txtCounterMode.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL14", MelvadexConstants.Counter.Counter3.ToString());
                  }

                  // The shared XML is re-parsed with the separator for the chosen language. Under
                  // "de-DE", every dot anywhere in the XML text becomes a comma, so a value "1.5"
                  // turns into "1,5". Otherwise commas become dots, which matches what the first
                  // rewrite already produced.
                  if (ApplicationSettings.Language == "de-DE")
                  {
                      MelvadexConstants.TransferLog = XElement.Parse(MelvadexConstants.TransferLog.ToString().Replace('.', ','));
                  }
                  else
                  {
                      MelvadexConstants.TransferLog = XElement.Parse(MelvadexConstants.TransferLog.ToString().Replace(',', '.'));
                  }
              }

              Services.Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Services.Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Services.Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        #endregion

        #region Interface Implementation

        /// <summary>
        /// Show the transfer log view.
        /// </summary>
        public void ShowView()
        {
            // The list shows the Function elements of the shared element as the constructor left
            // it, so numbers appear with the language's separator. If TransferLog is null,
            // Elements fails before Show, the error is logged and the window stays hidden.
            Services.Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
              this.lstTransferLog.ItemsSource = MelvadexConstants.TransferLog.Elements("Function");
              this.ShowInTaskbar = true;
              this.Show();

              Services.Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Services.Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Services.Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        #endregion

        /// <summary>
        /// Runs once the list has loaded. For each item it gets the row container, finds the first
        /// GridViewRowPresenter inside it, and treats that presenter's first child as a
        /// ContentPresenter. It then looks up txbCode in that presenter's template. Known code
        /// names are replaced by localized text, and codes not listed are left as they are. Any
        /// exception ends the loop and is logged.
        /// </summary>
        private void lstTransferLog_Loaded(object sender, RoutedEventArgs e)
        {
            Services.Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                for (int i = 0; i < this.lstTransferLog.Items.Count; i++)
                {
                    ListViewItem lvItem = (ListViewItem)this.lstTransferLog.ItemContainerGenerator.ContainerFromIndex(i);
                    GridViewRowPresenter gvrPresenter = this.FindVisualChild<GridViewRowPresenter>(lvItem);
                    DependencyObject obj = VisualTreeHelper.GetChild(gvrPresenter, 0);
                    DataTemplate template = (obj as ContentPresenter).ContentTemplate;
                    TextBlock txtHead = (TextBlock)template.FindName("txbCode", (ContentPresenter)obj);

                    // Codes are zero-based while labels are one-based. For example, "Preset0"
                    // becomes the IDS_Melvadex_LBL101 text with the second argument "Preset 1",
                    // and "Preset2" becomes LBL103 with "Preset 3".
                    if (txtHead.Text == "CounterMode")
                    {
                        txtHead.Text = Services.LocalizedStrings.GetResourceValues("IDC_CV4", "Counter Mode");
                    }
                    else if (txtHead.Text == "Prescaler")
                    {
                        txtHead.Text = Services.LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL100", "Prescaler");
                    }
                    else if (txtHead.Text == "Preset0")
                    {
                        txtHead.Text = Services.LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL101", "Preset 1");
                    }
                    else if (txtHead.Text == "Preset1")
                    {
                        txtHead.Text = Services.LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL102", "Preset 2");
                    }
                    else if (txtHead.Text == "Preset2")
                    {
                        txtHead.Text = Services.LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL103", "Preset 3");
                    }
                    else if (txtHead.Text == "UserTime1")
                    {
                        txtHead.Text = Services.LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL168", "User Time 1");
                    }
                    else if (txtHead.Text == "UserTime2")
                    {
                        txtHead.Text = Services.LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL169", "User Time 2");
                    }
                    else if (txtHead.Text == "UserTime3")
                    {
                        txtHead.Text = Services.LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL170", "User Time 3");
                    }
                }

                Services.Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                Services.Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Services.Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }

        /// <summary>
        /// Searches the visual tree below obj depth-first and returns the first descendant of type
        /// childItem.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                // A matching child is returned at once. Otherwise its own subtree is searched
                // before the next sibling, so the first match in depth-first order wins.
                if (child != null && child is childItem)
                {
                    return (childItem)child;
                }
                else
                {
                    childItem childOfChild = this.FindVisualChild<childItem>(child);

                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }

            // Reached when no descendant has the requested type, including when obj has no
            // children at all.
            return null;
        }
   }
}

/*
 * Shows a modal list of XML application entries and reports the one the user picks.
 * GeneralApplicationsPresenter calls LoadApplicationList, which binds the child elements of the
 * given XElement to the list, and then ShowView, which sets the owner, icon and localized texts
 * before opening the dialog. When a row's select button is clicked, btnSelect_Click walks up from
 * the clicked element to that row's presenter and raises ApplicationSelected with the row's
 * XElement. Then it closes the window. Each handler logs its entry and exit, and it logs
 * exceptions rather than passing them to its caller.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Infrastructure.Services;
using CybeLio.Properties;
using Microsoft.Practices.Composite.Events;
using System.Windows.Forms;

namespace CybeLio.Views
{
    /// <summary>
    /// Interaction logic for GeneralApplications.xaml
    /// </summary>
    public partial class GeneralApplications : Window, IGeneralApplications
    {
        #region Events

        /// <summary>
        /// Starting from an empty delegate lets btnSelect_Click invoke the field without a null
        /// check, even when nothing has subscribed.
        /// </summary>
        private EventHandler<DataEventArgs<XElement>> _applicationSelected = delegate {};
        /// <summary>
        /// The accessors forward to the private field, so this class can raise the event by
        /// invoking the field directly.
        /// </summary>
        public event EventHandler<DataEventArgs<XElement>> ApplicationSelected { add { _applicationSelected += value; } remove { _applicationSelected -= value; } }

        #endregion

        #region Initialize

        public GeneralApplications()
        {
            InitializeComponent();
            Skins.LoadSkin(this);
        }

        #endregion

        #region Member Functions

        /// <summary>
        /// Sets the owner, converts the embedded icon and localizes the fixed texts. A
        /// MelvadexException shows a message box and is logged, while other exceptions are only
        /// logged. Any string set before the failure stays set, and the stream is disposed on every
        /// path.
        /// </summary>
        private void LoadLocalizationString()
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            MemoryStream ms = new MemoryStream();
            try
            {
                // This runs from ShowView before ShowDialog, so the dialog is owned by the main
                // window when it opens.
                Owner = System.Windows.Application.Current.MainWindow;

                System.Drawing.Icon icon = Properties.Resources.Melvadex7Segment;
                icon.Save(ms);
                icon.Dispose();
                // Save leaves the stream position at the end, so it is rewound first or
                // BitmapFrame.Create would read nothing.
                ms.Seek(0, System.IO.SeekOrigin.Begin);
                // OnLoad makes the frame decode the whole image now, so the icon still works after
                // the stream is disposed in the finally block.
                Icon = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);

                this.Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL9", this.Title);
                txbInformation.Text =LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL121", txbInformation.Text);
                // Four columns must exist and their headers must be non-null. Otherwise the lookup
                // throws, the general catch logs it, and the remaining texts keep their XAML
                // values.
                grdApplications.Columns[0].Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL117", grdApplications.Columns[0].Header.ToString());
                grdApplications.Columns[1].Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL120", grdApplications.Columns[1].Header.ToString());
                grdApplications.Columns[2].Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL32", grdApplications.Columns[2].Header.ToString());
                grdApplications.Columns[3].Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL119", grdApplications.Columns[3].Header.ToString());
                btnCancel.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL116", btnCancel.Content.ToString());

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (Infrastructure.Services.MelvadexException ex)
            {
                System.Windows.MessageBox.Show(ex.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Hand);
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                return;
            }
            catch (System.Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                return;
            }
            finally
            {
                ms.Dispose();
            }
        }

        /// <summary>
        /// This method is used to find a child object of the given type in the visual tree
        /// </summary>
        /// <typeparam name="childItem"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        private childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            // The search is depth first, in order. Each child is tested, and a child that does not
            // match is searched fully before its next sibling. The first match is returned, or
            // null when the subtree has none.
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

        #region IGeneralApplications Members

        /// <summary>
        /// This method is used to display the General application view
        /// </summary>
        public void ShowView()
        {
            // LoadLocalizationString must run before ShowDialog so that the owner and texts are in
            // place. ShowDialog blocks until the window closes, so EndMethod is logged only after
            // the dialog is gone.
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                LoadLocalizationString();
                ShowDialog();
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (Infrastructure.Services.MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                return;
            }
            catch (System.Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                return;
            }
        }

        /// <summary>
        /// This method is used to load application list
        /// </summary>
        public void LoadApplicationList(XElement applications)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // The list shows only the direct child elements of applications. A null argument
                // throws NullReferenceException, which is logged and swallowed.
                lstApplications.ItemsSource = applications.Elements();
                lstApplications.SelectedIndex = 0;

                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (Infrastructure.Services.MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                return;
            }
            catch (System.Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                return;
            }
        }

        #endregion

        #region Events

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // OriginalSource is the innermost element that was clicked, which may sit inside
                // the button's template. The loop climbs the parents until it reaches the row's
                // GridViewRowPresenter.
                DependencyObject obj = (DependencyObject)e.OriginalSource;

                while (obj != null && !(obj is GridViewRowPresenter))
                    obj = VisualTreeHelper.GetParent(obj);

                // If no row presenter is found, nothing is raised and the window stays open.
                if (obj != null)
                {
                    // The presenter's Content is the row's data item, one of the elements bound in
                    // LoadApplicationList.
                    XElement selectedMelvadexConfiguration = (XElement)(((GridViewRowPresenter)obj).Content);
                    // Subscribers run synchronously before Close. If
                    // GeneralApplicationsPresenter's handler rethrows a MelvadexException, control
                    // jumps to the first catch. The wait cursor and Close below are skipped.
                    _applicationSelected(this, new DataEventArgs<XElement>(selectedMelvadexConfiguration));
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    this.Close();
                }
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (Infrastructure.Services.MelvadexException ex)
            {
                // The window closes before the message box appears, so the box is not shown over
                // the dialog.
                this.Close();
                System.Windows.MessageBox.Show(ex.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK,MessageBoxImage.Hand);
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                return;
            }
            catch (System.Exception ex)
            {
                // Other exceptions are only logged and the dialog stays open.
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                return;
            }
        }

        private void lstApplications_Loaded(object sender, RoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                // Every row's button gets the same localized caption. The key matches the one used
                // for the fourth column header.
                for (int i = 0; i < lstApplications.Items.Count; i++)
                {
                    // ContainerFromIndex returns null for a row whose container has not been
                    // generated. The lookups that follow would then throw, the catch ends the
                    // loop, and later rows keep their original caption.
                    System.Windows.Controls.ListViewItem lvi = (System.Windows.Controls.ListViewItem)lstApplications.ItemContainerGenerator.ContainerFromIndex(i);
                    GridViewRowPresenter gvrp = FindVisualChild<GridViewRowPresenter>(lvi);
                    // The row presenter's children are one cell presenter per column in column
                    // order, so index 3 is the fourth column's cell, whatever the variable name
                    // says.
                    DependencyObject firstColumnTemplateElement = VisualTreeHelper.GetChild(gvrp, 3);
                    DataTemplate dt = ((ContentPresenter)firstColumnTemplateElement).ContentTemplate;
                    // FindName needs both the template and the templated element to locate the
                    // named button inside this particular cell's template instance.
                    System.Windows.Controls.Button btnSelect = (System.Windows.Controls.Button)dt.FindName("btnSelect", (FrameworkElement)firstColumnTemplateElement);
                    btnSelect.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL119");
                }
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (Infrastructure.Services.MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                return;
            }
            catch (System.Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                return;
            }
        }

        #endregion
    }
}

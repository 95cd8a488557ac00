using System;
using System.Collections.Generic;
using System.IO;

using System.Windows.Controls;
using System.Xml.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using System.Reflection;
using Infrastructure.Services;
using Infrastructure.Constants;
using System.Windows;
using Microsoft.Practices.Composite.Events;

namespace VersaCountXPProgramming.Views
{
	/// <summary>
    /// Interaction logic for GeneralApplications.xaml
    /// </summary>
    public partial class GeneralApplications : Window, IGeneralApplications
    {
	
		#region Events

		/// <summary>
        /// Event to Notify Application Selected
        /// </summary>
		event EventHandler<DataEventArgs<XElement>> _ApplicationSelected = delegate { };
		
        /// <summary>
        /// Implementation of Application Selected Event
        /// </summary>
        public event EventHandler<DataEventArgs<XElement>> ApplicationSelected
        {
            // Handlers go into a private field that starts with an empty delegate, so raising the
            // event with no subscribers does not throw.
            add { _ApplicationSelected += value; } 
			remove { _ApplicationSelected -= value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public GeneralApplications()
        {
            InitializeComponent();

            // Runs after InitializeComponent so the named elements already exist when the skin is
            // loaded.
            Skins.LoadSkin(this);
        }
		#endregion

        /// <summary>
        /// Must run before ShowDialog: the window uses CenterOwner, which positions it against the
        /// Owner set here.
        /// </summary>
        private void LoadLocalizationString()
        {
			Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            using (MemoryStream ms = new MemoryStream())
            {
				// Failures here are not rethrown. A MelvadexException is shown and logged,
				// anything else is only logged, and the window still opens with whatever was set
				// before the failing step.
				try{
					this.Owner = Application.Current.MainWindow;

                     //Load Localized icon
                    var varIcon1 = VersaCountXPProgramming.Properties.Resources.Melvadex7Segment;
                    varIcon1.Save(ms);
                    varIcon1.Dispose();
                    // Save leaves the position at the end of the stream, so it is rewound before
                    // the frame is decoded from it.
                    ms.Seek(0, SeekOrigin.Begin);
                    this.Icon = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);

					// Load Localized String

					this.Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL9", this.Title);
					txbInformation.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL121", this.txbInformation.Text);
					
					//Load Content for Column Header
					this.grdApplications.Columns[0].Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL117", this.grdApplications.Columns[0].Header.ToString());
					// Indices 0 to 3 follow the column order in the XAML (No., Description, Type,
					// Select). Reordering the columns there changes which header gets which
					// string.
					this.grdApplications.Columns[1].Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL120", this.grdApplications.Columns[1].Header.ToString());
					this.grdApplications.Columns[2].Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL32", this.grdApplications.Columns[2].Header.ToString());
					this.grdApplications.Columns[3].Header = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL119",this.grdApplications.Columns[3].Header.ToString());

					btnCancel.Content=LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL116",this.btnCancel.Content.ToString());

					Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
				}
				catch (MelvadexException tx)
                {
                    // Show Error Message in the Message Box
					MessageBox.Show(tx.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
					
					//Log Error
                    Logging.LogMessages(this, tx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);

                }
                catch (Exception Ex)
                {
                   // Log Error
                    Logging.LogMessages(this, Ex.Message, Logging.MelvadexMessageType.Error);
                }
            }
               
        }

         /// <summary>
         /// This Method find the Control in the Object 
         /// </summary>
         /// <typeparam name="childItem"></typeparam>
         /// <param name="obj"></param>
         /// <returns></returns>
         private childItem FindVisualChild<childItem>(DependencyObject obj)
            where childItem : DependencyObject
        {
            // Depth-first search that returns the first match in child order, checking each child
            // before its descendants.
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

            // Null when no descendant has that type, for example before the row template has been
            // applied.
            return null;
        }

        /// <summary>
        /// This Click event helps us to get the Selected Row and give it to parent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelect_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            try
            {
                //Get the object in the Selected Row Using the Views
                DependencyObject obj = (DependencyObject)e.OriginalSource;

                // The button sits inside a cell template, so the walk goes up from the clicked
                // element to its row presenter. The presenter's Content is the row's data item.
                while (obj != null && !(obj is GridViewRowPresenter))
                {
                    obj = VisualTreeHelper.GetParent(obj);
                }

                // A click from outside any row raises nothing and leaves the window open.
                if (obj != null)
                {
                    // The cast holds because ItemsSource is set to the child elements of an
                    // XElement.
                    XElement application = (XElement)((GridViewRowPresenter)obj).Content;

                    if (_ApplicationSelected != null)
                    {
                        // Raised before Close, so subscribers get the selection while the dialog
                        // is still open. ShowDialog in ShowView returns only after Close.
                        _ApplicationSelected(this, new DataEventArgs<XElement>(application));
                    }

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    this.Close();
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException tx)
            {
                //close Form
                this.Close();

                // Show Error Message in the Message Box
                MessageBox.Show(tx.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);

                //Log Error
                Logging.LogMessages(this, tx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);

            }
            catch (Exception Ex)
            {
                // Log Error
                Logging.LogMessages(this, Ex.Message, Logging.MelvadexMessageType.Error);

            }

        }


		#region IGeneralApplications

        /// <summary>
        /// This Method Shows the Dialog form
        /// </summary>
        public void ShowView()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            try
            {
                // load Localization Strings
                LoadLocalizationString();
                // Blocks until the window closes, either through a selection or through Cancel
                // (IsCancel).
                ShowDialog();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
                
            }
            catch (MelvadexException tx)
            {
                Logging.LogMessages(this, tx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception Ex)
            {
                Logging.LogMessages(this, Ex.Message, Logging.MelvadexMessageType.Error);
            }

        }

        /// <summary>
        /// This Method is used to Load the Application in the view
        /// </summary>
        /// <param name="applications"></param>
        public void LoadApplicationList(XElement applications)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            // A null applications element throws here and is only logged, which leaves the list
            // without rows.
            try
            {

                //Source the Application List to the ListView
                lstApplications.ItemsSource = applications.Elements();

                //Set the First Item as Default
                lstApplications.SelectedIndex = 0;

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException tx)
            {
                Logging.LogMessages(this, tx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception Ex)
            {
                Logging.LogMessages(this, Ex.Message, Logging.MelvadexMessageType.Error);
            }
        }
		#endregion

        /// <summary>
        /// Once List is Loaded find the Select Button and set the locallization string
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstApplications_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);

            // Expects every row to have a generated container. ContainerFromIndex returns null for
            // rows not yet generated, and the first such row ends the loop through the catch
            // below.
            try
            {
                //Find the Button in the ListView
                for (int i = 0; i < lstApplications.Items.Count; i++)
                {
                    
                    // to get container
                    ListViewItem item = (ListViewItem)lstApplications.ItemContainerGenerator.ContainerFromIndex(i);

                    GridViewRowPresenter presenter = FindVisualChild<GridViewRowPresenter>(item);

                    // Child 3 is the fourth cell, the Select column. This depends on the column
                    // order in the XAML.
                    DependencyObject col = VisualTreeHelper.GetChild(presenter, 3);
                    var path = (col as ContentPresenter).ContentTemplate;
                    // FindName resolves btnSelect within this cell's instance of the template, not
                    // in the window's namescope.
                    var button = (System.Windows.Controls.Button)path.FindName("btnSelect", col as FrameworkElement);

                    //Set the Localization Strings
                    button.Content = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL119");

                }

                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException tx)
            {
                Logging.LogMessages(this, tx.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception Ex)
            {
                Logging.LogMessages(this, Ex.Message, Logging.MelvadexMessageType.Error);
            }
        }

        

    }
}

#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows;
using Infrastructure.Services;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using Forms = System.Windows.Forms;

#endregion

namespace CybeLio.Views
{
    /// <summary>
    /// This class is used to display Summary report.
    /// </summary>
    /// <remarks></remarks>
    public partial class SummaryReport : ISummaryReport
    {
        #region Events

        /// <summary>
        /// Occurs when print executed.
        /// </summary>
        /// <remarks></remarks>
        public event EventHandler<EventArgs> PrintExecuted = delegate(object e, EventArgs i) {};

        #endregion

        #region Fields

        /// <summary>
        /// The _document
        /// </summary>
        /// <remarks></remarks>
        private FixedDocument _document;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SummaryReport"/> class.
        /// and assigning source initialized event handler.
        /// <para>
        /// Default Constructor
        /// </para>
        /// </summary>
        /// <remarks></remarks>
        public SummaryReport()
        {
            InitializeComponent();
            // This is subscribed before ShowDialog so it runs when the window handle is created.
            SourceInitialized += WinSourceInitialized;
        }

        /// <summary>
        /// Gets or sets Document property.
        /// </summary>
        /// <value>the _document value.</value>
        /// <remarks></remarks>
        public FixedDocument Document
        {
            get
            {
                return _document;
            }
            set
            {
                // Nothing refreshes the viewer when this is set. Set Document before ShowView,
                // because it is copied into the viewer only when the window loads.
                _document = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// This method is used to show the summary report.
        /// </summary>
        /// <remarks></remarks>
        public void ShowView()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // The document goes into the viewer before the localized strings are loaded and
                // before the window is shown.
                LoadXpsDocument();
                LoadLocalizationStrings();
                // The XAML uses WindowStartupLocation CenterOwner, which needs the owner set
                // before ShowDialog.
                Owner = Application.Current.MainWindow;
                // This blocks until the report window closes, so the end-of-method log is written
                // only after that.
                ShowDialog();
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                // Failures are logged and not rethrown, so the caller cannot tell whether the
                // window was shown.
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ErrorMessage);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ErrorMessage);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Load XPS Document.
        /// </summary>
        /// <remarks></remarks>
        private void LoadXpsDocument()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                docViewer.Document = Document;
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ErrorMessage);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ErrorMessage);
            }
        }

        /// <summary>
        /// Load localized strings for respective views
        /// </summary>
        /// <remarks></remarks>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "reason"), SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "reason")]
        private void LoadLocalizationStrings()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            using (MemoryStream ms = new MemoryStream())
            {
                try
                {
                    Icon icon = Properties.Resources.Melvadex7Segment;
                    icon.Save(ms);
                    icon.Dispose();
                    // Save leaves the stream at its end, and BitmapFrame.Create reads from the
                    // current position, so the stream is rewound first.
                    ms.Seek(0, SeekOrigin.Begin);
                    Icon = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    Title = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL95", Title.ToString());
                    // Each name must match an x:Name in the viewer template in SummaryReport.xaml.
                    // Each button also needs a ToolTip there. If a lookup or ToolTip.ToString()
                    // fails, the catch below is reached and the remaining tooltips keep their XAML
                    // text. The template is applied here, as the window is not shown yet.
                    docViewer.ApplyTemplate();
                    Button button = (Button)docViewer.Template.FindName("btnPrint", docViewer);
                    button.ToolTip = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL39", button.ToolTip.ToString());
                    button = (Button)docViewer.Template.FindName("btnExportXps", docViewer);
                    button.ToolTip = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL115", button.ToolTip.ToString());
                    button = (Button)docViewer.Template.FindName("btnZoomIn", docViewer);
                    button.ToolTip = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL108", button.ToolTip.ToString());
                    button = (Button)docViewer.Template.FindName("btnZoomOut", docViewer);
                    button.ToolTip = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL109", button.ToolTip.ToString());
                    button = (Button)docViewer.Template.FindName("btnActualSize", docViewer);
                    button.ToolTip = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL110", button.ToolTip.ToString());
                    button = (Button)docViewer.Template.FindName("btnFitWidth", docViewer);
                    button.ToolTip = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL111", button.ToolTip.ToString());
                    button = (Button)docViewer.Template.FindName("btnWholePage", docViewer);
                    button.ToolTip = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL112", button.ToolTip.ToString());
                    button = (Button)docViewer.Template.FindName("btnTwoPages", docViewer);
                    button.ToolTip = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL113", button.ToolTip.ToString());
                    Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
                }
                catch (MelvadexException ex)
                {
                    Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ErrorMessage);
                }
                catch (Exception ex)
                {
                    Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ErrorMessage);
                }
            }
        }

        /// <summary>
        /// Win_s the source initialized.
        /// </summary>
        /// <param name="sender">The window source. </param>
        /// <param name="e">Router event arguments.</param>
        /// <remarks></remarks>
        private void WinSourceInitialized(object sender, EventArgs e)
        {
            IntPtr handle = new WindowInteropHelper(this).Handle;
            // This runs on SourceInitialized because the window handle exists only from that
            // point; the constructor is too early to change its style.
            NativeMethods.ModifyStyle(handle, 131072, 0);
        }

        /// <summary>
        /// Handles the Click event of the Export control.
        /// </summary>
        /// <param name="sender">The Source. </param>
        /// <param name="e">Router event arguments.</param>
        /// <remarks></remarks>
        private void Export_Click(object sender, RoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                Forms.SaveFileDialog dialog = new Forms.SaveFileDialog();
                dialog.Filter = "Xps files (*.xps)|*.xps";
                if (dialog.ShowDialog() == Forms.DialogResult.OK)
                {
                    // This takes the extension from the filter text, so it must stay in step with
                    // the filter above. For example, the last "." sits at index 19, and 4
                    // characters from there give ".xps".
                    string extension = "Xps files (*.xps)|*.xps".Substring("Xps files (*.xps)|*.xps".LastIndexOf(".", StringComparison.CurrentCulture), 4);
                    // The check is case-sensitive, so a name ending in ".XPS" also gets ".xps"
                    // appended.
                    if (!dialog.FileName.EndsWith(extension, StringComparison.CurrentCulture))
                    {
                        dialog.FileName = dialog.FileName + extension;
                    }
                    // An existing file is removed first so the package is created empty and is not
                    // opened with the old file's parts.
                    if (File.Exists(dialog.FileName))
                    {
                        File.Delete(dialog.FileName);
                    }
                    XpsDocument xpsDoc = new XpsDocument(dialog.FileName.ToString(), System.IO.FileAccess.ReadWrite);
                    try
                    {
                        XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(xpsDoc);
                        writer.Write(Document);
                    }
                    finally
                    {
                        // Closing the package writes it out and releases the file, also when
                        // the write failed; the file is not complete before this.
                        xpsDoc.Close();
                    }
                }
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ErrorMessage);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ErrorMessage);
            }
        }

        /// <summary>
        /// Handles the Click event of the Print control.
        /// </summary>
        /// <param name="sender">The Source. </param>
        /// <param name="e">Router event arguments.</param>
        /// <remarks></remarks>
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // This is never null: the event starts with an empty handler that outside code
                // cannot remove, so it is safe to raise with no subscribers.
                PrintExecuted(this, new EventArgs());
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                // Only MelvadexException from print listeners is shown to the user; any other
                // exception is only logged.
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ErrorMessage);
                MessageBox.Show(ex.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ErrorMessage);
            }
        }

        /// <summary>
        /// This method is used to handle right click event to disable the context menu.
        /// </summary>
        /// <param name="sender">The Source. </param>
        /// <param name="e">Context menu event arguments.</param>
        /// <remarks></remarks>
        private void docViewer_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // Marking the event handled stops the DocumentViewer's built-in context menu from
                // opening.
                e.Handled = true;
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException ex)
            {
                Logging.LogMessages(this, ex.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ErrorMessage);
                MessageBox.Show(ex.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.ErrorMessage);
            }
        }

        #endregion
    }
}

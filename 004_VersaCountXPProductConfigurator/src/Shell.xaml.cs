using System;
using VersaCountXPProductConfigurator;
using System.Windows;
using Microsoft.Practices.Composite.Events;
using Winforms=System.Windows.Forms;
using Infrastructure.Services;
using Infrastructure.Constants;
using VersaCountXPProductConfigurator.Properties;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.IO;
using System.Windows.Controls;
using Infrastructure;
using System.ComponentModel;

namespace VersaCountXPProductConfigurator
{
    /// <summary>
    /// Interaction logic for Shell.xaml
    /// </summary>
    public partial class Shell : Window,IShellView
    {
        public Shell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called from the bootstrapper's CreateShell; the skin and icon are applied before the
        /// window appears.
        /// </summary>
        public void ShowView()
        {
            Skins.LoadSkin(this);
            #region Application Icon            
            System.Drawing.Icon ico = Properties.Resources.Melvadex7Segment;
            // The icon is saved to a stream so it can be converted to a WPF image.
            MemoryStream memoryImageStream = new MemoryStream();
            ico.Save(memoryImageStream);
            // The stream must be rewound to the start, or BitmapFrame would read from the end.
            memoryImageStream.Seek(0, SeekOrigin.Begin);
            Icon = BitmapFrame.Create(memoryImageStream);
            #endregion
            Show();
        }

        #region IShellView Members
         /// <summary>
         /// Each event starts as an empty delegate, so it can be raised without a null check.
         /// </summary>
         public event EventHandler<DataEventArgs<string>> SaveConfigurationExecuted = delegate { };
         public event EventHandler<EventArgs> CheckConfigurationSaved = delegate { };
         public event EventHandler<EventArgs> ValidatePresetPrescalerUserTimes = delegate { };
        #endregion

        #region Events
         void Window_Closing(object sender, CancelEventArgs e)
         {
             Logging.StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
             try
             {
                 // Raised before the flags are read, so handlers can update them first.
                 CheckConfigurationSaved(this, new EventArgs());
                 // The save prompt appears only when both flags are set; otherwise the window
                 // closes without asking.
                 if (MelvadexConstants.IsProgramming)
                 {
                     if (MelvadexConstants.IsConfigurationModified)
                     {
                         MessageBoxResult result = MessageBox.Show(LocalizedStrings.GetResourceValues(
                                 "IDS_Melvadex_MSG2"),
                              LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"),
                              MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);
                         // Yes saves and then closes, No closes without saving, and Cancel keeps
                         // the window open.
                         if (result == MessageBoxResult.Yes)
                         {
                             if (ValidatePresetPrescalerUserTimes != null)
                             {
                                 // A MelvadexException from validation or saving reaches the first
                                 // catch below, which cancels the close and shows the message.
                                 ValidatePresetPrescalerUserTimes(this, new EventArgs());
                             }
                             if (!MelvadexConstants.IsFileOpened)
                             {
                                 // As in Save, with no file opened the user picks one; cancelling
                                 // that dialog still lets the window close unsaved.
                                 SaveAsConfiguration();
                             }
                             else
                             {
                                 SaveConfigurationExecuted(this, new DataEventArgs<string>(MelvadexConstants.CurrentConfigurationPath));
                             }
                         }
                         else if (result == MessageBoxResult.Cancel)
                         {
                             e.Cancel = true;
                         }
                     }
                 }
                 Logging.EndMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
             }
             catch (MelvadexException melvadexExp)
             {
                 // Only a MelvadexException cancels the close; any other exception is logged and the
                 // window still closes.
                 e.Cancel = true;
                 Logging.LogMessages(this, melvadexExp.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                 MessageBox.Show(melvadexExp.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues(
                                         "IDS_Melvadex_LBL59"), MessageBoxButton.OK, MessageBoxImage.Error);
             }
             catch (Exception ex)
             {
                 Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
             }
         }
        /// <summary>
        /// Asks for a .tprj target and raises the save event with the chosen path; it does nothing
        /// if the dialog is cancelled. A MelvadexException is rethrown, so a failed save on this
        /// path stops the window closing as on the Save path.
        /// </summary>
        void SaveAsConfiguration()
        {
            Logging.StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            Winforms.SaveFileDialog sfd = new Winforms.SaveFileDialog();
            {
                try
                {
                    sfd.Filter = "VR Project files (*.tprj)|*.tprj";
                    if (sfd.ShowDialog() == Winforms.DialogResult.OK)
                    {
                        SaveConfigurationExecuted(this, new DataEventArgs<string>(sfd.FileName));
                    }
                    Logging.EndMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
                catch (MelvadexException melvadexExp)
                {
                    Logging.LogMessages(this, melvadexExp.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                    throw;
                }
                catch (Exception ex)
                {
                    Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                }
                finally
                {
                    // Disposes the dialog on every path, including after an exception.
                    sfd.Dispose();
                }
            }
        }
        #endregion
    }
}

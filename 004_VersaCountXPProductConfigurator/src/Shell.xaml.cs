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
            MemoryStream memoryMageStream = new MemoryStream();
            ico.Save(memoryMageStream);
            // The stream must be rewound to the start, or BitmapFrame would read from the end.
            memoryMageStream.Seek(0, SeekOrigin.Begin);
            Icon = BitmapFrame.Create(memoryMageStream);
            #endregion
            Show();
        }

        #region IShellView Members
         /// <summary>
         /// Each backing delegate starts as an empty delegate, so it can be raised without a null
         /// check.
         /// </summary>
         EventHandler<DataEventArgs<string>> SaveConfigExecuted = delegate { };
         public event EventHandler<DataEventArgs<string>> SaveConfigurationExecuted
         {
             add
             {
                 // Lock-free add: the combined delegate is written only if the field still holds
                 // the value just read; otherwise the loop retries with the newer value.
                 EventHandler<DataEventArgs<string>> handler = SaveConfigExecuted;
                 EventHandler<DataEventArgs<string>> wrappedHandler;
                 do
                 {
                     wrappedHandler = handler;
                     handler = System.Threading.Interlocked.CompareExchange(ref SaveConfigExecuted, wrappedHandler + value, handler);
                 } while (handler != wrappedHandler);
             }
             remove
             {
                 // Same retry loop as add, removing the handler instead.
                 EventHandler<DataEventArgs<string>> handler = SaveConfigExecuted;
                 EventHandler<DataEventArgs<string>> wrappedHandler;
                 do
                 {
                     wrappedHandler = handler;
                     handler = System.Threading.Interlocked.CompareExchange(ref SaveConfigExecuted, wrappedHandler - value, handler);
                 } while (handler != wrappedHandler);
             }
         }
         /// <summary>
         /// Backing field for CheckConfigurationSaved; the field and event names differ.
         /// </summary>
         EventHandler<EventArgs> ValidateProductConfiguration = delegate { };
         public event EventHandler<EventArgs> CheckConfigurationSaved
         {
             add
             {
                 EventHandler<EventArgs> handler = ValidateProductConfiguration;
                 EventHandler<EventArgs> wrappedHandler;
                 do
                 {
                     wrappedHandler = handler;
                     handler = System.Threading.Interlocked.CompareExchange(ref ValidateProductConfiguration, wrappedHandler + value, handler);
                 } while (handler != wrappedHandler);
             }
             remove
             {
                 EventHandler<EventArgs> handler = ValidateProductConfiguration;
                 EventHandler<EventArgs> wrappedHandler;
                 do
                 {
                     wrappedHandler = handler;
                     handler = System.Threading.Interlocked.CompareExchange(ref ValidateProductConfiguration, wrappedHandler - value, handler);
                 } while (handler != wrappedHandler);
             }
         }
         /// <summary>
         /// Backing field for ValidatePresetPrescalerUserTimes.
         /// </summary>
         EventHandler<EventArgs> ValidatePresetAndPrescaler = delegate { };
         public event EventHandler<EventArgs> ValidatePresetPrescalerUserTimes
         {
             add
             {
                 EventHandler<EventArgs> handler = ValidatePresetAndPrescaler;
                 EventHandler<EventArgs> wrappedHandler;
                 do
                 {
                     wrappedHandler = handler;
                     handler = System.Threading.Interlocked.CompareExchange(ref ValidatePresetAndPrescaler, wrappedHandler + value, handler);
                 } while (handler != wrappedHandler);
             }
             remove
             {
                 EventHandler<EventArgs> handler = ValidatePresetAndPrescaler;
                 EventHandler<EventArgs> wrappedHandler;
                 do
                 {
                     wrappedHandler = handler;
                     handler = System.Threading.Interlocked.CompareExchange(ref ValidatePresetAndPrescaler, wrappedHandler - value, handler);
                 } while (handler != wrappedHandler);
             }
         }
        #endregion

        #region Events
         void Window_Closing(object sender, CancelEventArgs e)
         {
             Logging.StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
             try
             {
                 // Raised before the flags are read, so handlers can update them first.
                 ValidateProductConfiguration(this, new EventArgs());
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
                             if (ValidatePresetAndPrescaler != null)
                             {
                                 // A MelvadexException from validation or saving reaches the first
                                 // catch below, which cancels the close and shows the message.
                                 ValidatePresetAndPrescaler(this, new EventArgs());
                             }
                             if (!MelvadexConstants.IsFileOpened)
                             {
                                 // As in Save, with no file opened the user picks one; cancelling
                                 // that dialog still lets the window close unsaved.
                                 SaveAsConfiguration();
                             }
                             else
                             {
                                 SaveConfigExecuted(this, new DataEventArgs<string>(MelvadexConstants.CurrentConfigurationPath));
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
             catch (MelvadexException tExp)
             {
                 // Only a MelvadexException cancels the close; any other exception is logged and the
                 // window still closes.
                 e.Cancel = true;
                 Logging.LogMessages(this, tExp.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                 MessageBox.Show(tExp.Melvadex772ErrorMessage, LocalizedStrings.GetResourceValues(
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
                        SaveConfigExecuted(this, new DataEventArgs<string>(sfd.FileName));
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

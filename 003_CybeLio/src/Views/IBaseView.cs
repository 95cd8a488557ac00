/*
 * Declares the main window's contract with its presenter. Each ribbon or menu command reaches the
 * presenter as an event: programming carries the counter number, and opening or saving a
 * configuration carries a string. The presenter in turn pushes status text, a highlighted counter,
 * a skin, localized strings and the menu state back into the view through the methods.
 */
using System;
using Microsoft.Practices.Composite.Events;

namespace CybeLio.Views
{
    /// <summary>
    /// The base view: ribbon, status bar and the region for the programming view.
    /// </summary>
    public interface IBaseView
    {
        event EventHandler<EventArgs> AboutExecuted;
        event EventHandler<EventArgs> CodingHelpExecuted;
        event EventHandler<EventArgs> UserManualExecuted;
        event EventHandler<EventArgs> SupplementaryUserManualExecuted;
        event EventHandler<EventArgs> GeneralApplicationExecuted;
        event EventHandler<EventArgs> OptionExecuted;
        event EventHandler<EventArgs> TransferExecuted;
        /// <summary>
        /// The int in DataEventArgs is the counter number that programming is requested for.
        /// </summary>
        event EventHandler<DataEventArgs<int>> ProgrammingExecuted;
        event EventHandler<EventArgs> ReportExecuted;
        event EventHandler<EventArgs> PrintExecuted;
        event EventHandler<DataEventArgs<string>> OpenConfigurationExecuted;
        event EventHandler<DataEventArgs<string>> SaveConfigurationExecuted;
        event EventHandler<EventArgs> ValidatePresetPrescalerUserTimes;
        event EventHandler<EventArgs> SaveUsbFileExecuted;
        event EventHandler<EventArgs> CheckMultipleDevicesConnected;
        bool IsSave { get; }
        void OnStatusBarUpdate(string message);
        void HighlightCounter(int counter);
        void LoadSkin(string skin);
        void LoadLocalizationStrings();
        void EnableMenuItems();
        void SaveAsConfiguration();
    }
}

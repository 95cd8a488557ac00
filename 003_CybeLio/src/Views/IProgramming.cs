/*
 * Declares the programming view's contract. The view holds the opened configuration as XML, loads
 * function codes and configuration sections keyed by name, and hands back XML for transfer or
 * saving, a printable FixedDocument built from a PrintDialog, and a validation result. Events
 * report counter changes, a device check and the removal of subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Linq;
using Microsoft.Practices.Composite.Events;

namespace CybeLio.Views
{
    /// <summary>
    /// The programming view: function codes, presets, prescaler and user times.
    /// </summary>
    public interface IProgramming
    {
        XElement OpenedConfiguration { get; set; }
        event EventHandler<EventArgs> RemoveSubscriptions;
        event EventHandler<EventArgs> CheckDevicesConnected;
        event EventHandler<DataEventArgs<int>> Counterchange;
        void LoadLanguages();
        void LoadSkin(string skin);
        void LoadFunctionCodes(XElement functions);
        void OpenConfiguration(Dictionary<string, XElement> configuration);
        void UpdateConfiguration(Dictionary<string, XElement> configuration);
        XElement TransferFunctionCodePresetPrescaler();
        FixedDocument ProgrammingFixedDocument(PrintDialog printDialog);
        XElement SaveConfiguration();
        bool ValidatePresetPrescalerUserTimes();
        void UpdatePresetValues();
    }
}

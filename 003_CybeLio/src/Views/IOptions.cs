/*
 * Declares the options dialog: its presenter fills it with language and skin dictionaries and
 * shows it, and it raises events with the chosen language or skin string and a status update.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.Composite.Events;

namespace CybeLio.Views
{
    /// <summary>
    /// The options dialog.
    /// </summary>
    public interface IOptions
    {
        event EventHandler<DataEventArgs<string>> LanguageUpdate;
        event EventHandler<DataEventArgs<string>> SkinUpdate;
        event EventHandler<EventArgs> StatusUpdate;
        void LoadLanguages(Dictionary<string, string> languages);
        void LoadSkins(Dictionary<string, string> skins);
        void LoadDefaultOptions();
        void ShowView();
    }
}

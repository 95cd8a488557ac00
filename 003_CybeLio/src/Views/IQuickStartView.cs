/*
 * Declares the quick start dialog, which is filled from a language dictionary and raises events
 * for coding and application help.
 */
using System;
using System.Collections.Generic;

namespace CybeLio.Views
{
    /// <summary>
    /// The quick start dialog.
    /// </summary>
    public interface IQuickStartView
    {
        event EventHandler<EventArgs> GeneralCodingHelp;
        event EventHandler<EventArgs> GeneralApplicationHelp;
        void LoadLanguages(Dictionary<string, string> languages);
        void ShowView();
    }
}

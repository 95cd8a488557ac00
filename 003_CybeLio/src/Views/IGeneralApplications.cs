/*
 * A view contract: it is given the applications as one XElement, is shown, and reports a selected
 * application as an XElement.
 */
using System;
using System.Xml.Linq;
using Microsoft.Practices.Composite.Events;

namespace CybeLio.Views
{
    /// <summary>
    /// The list of general applications.
    /// </summary>
    public interface IGeneralApplications
    {
        event EventHandler<DataEventArgs<XElement>> ApplicationSelected;
        void LoadApplicationList(XElement applications);
        void ShowView();
    }
}

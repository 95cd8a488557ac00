using System;
using System.Windows.Documents;

namespace CybeLio.Views
{
    /// <summary>
    /// The summary report preview.
    /// </summary>
    public interface ISummaryReport
    {
        event EventHandler<EventArgs> PrintExecuted;
        FixedDocument Document { set; }
        void ShowView();
    }
}

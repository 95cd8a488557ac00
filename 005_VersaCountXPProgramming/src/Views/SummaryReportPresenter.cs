/*
 * Connects the summary report view's print request to the application event bus. The constructor
 * subscribes to the view's PrintExecuted event, and each raise publishes PrintSummaryDocument
 * through the event aggregator; whichever subscribers handle that event do the printing.
 */
using System;

using Infrastructure.Constants;
using Infrastructure.Services;
using Microsoft.Practices.Composite.Events;

namespace VersaCountXPProgramming.Views
{
    /// <summary>
    /// SummaryReportPresenter class
    /// </summary>
    public class SummaryReportPresenter
    {
        /// <summary>
        /// Gets or sets SummaryReportView property
        /// </summary>
        public ISummaryReport View { get; set; }

        /// <summary>
        /// Gets or sets EventAggregator property
        /// </summary>
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// SummaryReportPresenter method
        /// </summary>
        /// <param name="view">ISummaryReport view</param>
        /// <param name="eventAggregator">IEventAggregator eventAggregator</param>
        public SummaryReportPresenter(ISummaryReport view, IEventAggregator eventAggregator)
        {
            View = view;
            EventAggregator = eventAggregator;
            // The handler ignores sender and arguments, and the presenter never unsubscribes it.
            View.PrintExecuted += (sender, e) => LoadPrintWindow();
        }

        /// <summary>
        /// LoadPrintWindow method
        /// </summary>
        private void LoadPrintWindow()
        {
            Logging.StartMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                // The payload is a new, empty EventArgs, so subscribers receive no report data
                // with it.
                EventAggregator.GetEvent<EventNames.PrintSummaryDocument>().Publish(new EventArgs());
                Logging.EndMethod(this, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                // Publishing failures are logged only; nothing is shown to the user or rethrown to
                // the view.
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.Error);
            }
        }
    }
}

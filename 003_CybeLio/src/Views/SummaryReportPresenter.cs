/*
 * Turns a print request from the summary report view into a PrintSummaryDocument event on the
 * event aggregator. The constructor stores both dependencies and subscribes to the view's
 * PrintExecuted event, so each raise publishes one event carrying empty arguments.
 */
using System;
using Infrastructure.Constants;
using Infrastructure.Services;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Wpf.Events;
using System.Reflection;

namespace CybeLio.Views
{
    public class SummaryReportPresenter
    {
        #region Private variables

        private ISummaryReport summaryReportView;
        private IEventAggregator eventAggregator;
        #endregion

        #region Public Properties

        public ISummaryReport View
        {
            get { return summaryReportView; }
            set { summaryReportView = value; }
        }

        public IEventAggregator EventAggregator
        {
            get { return eventAggregator; }
            set { eventAggregator = value; }
        }

        #endregion

        public SummaryReportPresenter(ISummaryReport view,
            IEventAggregator eventAggregator)
        {
            View = view;
            EventAggregator = eventAggregator;
            // The handler is attached once, to the view passed in here; assigning a different View
            // later leaves that new view unsubscribed.
            View.PrintExecuted += (sender, e) =>
            {
                this.LoadPrintWindow();
            };
        }

        private void LoadPrintWindow()
        {
            Logging.StartMethod(this, MethodBase.GetCurrentMethod().Name);
            try
            {
                // EventAggregator is read at call time, so a replacement set after construction is
                // the one used.
                EventAggregator.GetEvent<Infrastructure.Constants.EventNames.PrintSummaryDocument>().Publish(new EventArgs());
                Logging.EndMethod(this, MethodBase.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexException)
            {
                // Both catch blocks only log, so any exception from publishing never reaches the
                // code that raised PrintExecuted.
                Logging.LogMessages(this, melvadexException.Melvadex772ErrorMessage, Logging.MelvadexMessageType.ERROR);
            }
            catch (Exception exception)
            {
                Logging.LogMessages(this, exception.Message, Logging.MelvadexMessageType.ERROR);
            }
        }

    }
}

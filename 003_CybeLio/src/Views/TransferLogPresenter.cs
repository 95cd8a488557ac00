namespace CybeLio.Views
{
    /// <summary>
    /// Presenter for the transfer log view
    /// </summary>
    public class TransferLogPresenter
    {
        private ITransferLog transferLogView;

        public ITransferLog View
        {
            get { return transferLogView; }
            set { transferLogView = value; }
        }

        /// <summary>
        ///Transfer Log Presenter
        /// </summary>
        /// <param name="view">Log View</param>
        public TransferLogPresenter(ITransferLog view)
        {
            // The view is only stored here; this presenter subscribes to no view events and adds
            // no behaviour.
            View = view;
        }
    }
}

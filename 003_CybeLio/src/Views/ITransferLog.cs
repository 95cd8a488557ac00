namespace CybeLio.Views
{
    /// <summary>
    /// The TransferLog window.
    /// </summary>
    public interface ITransferLog
    {
        void ShowView();
    }
}

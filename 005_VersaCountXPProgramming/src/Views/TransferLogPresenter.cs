/*
 * Keeps the transfer-log view passed to its constructor, exposed through View.
 */
namespace VersaCountXPProgramming.Views
{
	public class TransferLogPresenter
	{
		public ITransferLog View { get; set; }

		public TransferLogPresenter(ITransferLog view)
		{
			View = view;
		}
	}
}

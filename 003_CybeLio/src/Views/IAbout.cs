namespace CybeLio.Views
{
    /// <summary>
    /// The About window.
    /// </summary>
    public interface IAbout
    {
        void ShowView();
    }
}

namespace CybeLio.Views
{
    using System.Windows;
    using Infrastructure.Services;

    /// <summary>
    /// Interaction logic for ProgressWindow.xaml
    /// </summary>
    public partial class ProgressWindow : Window
    {
        /// <summary>
        /// Initializes a new instance of the ProgressWindow class.
        /// </summary>
        public ProgressWindow(string messageId)
        {
            this.InitializeComponent();
            // messageId is a resource key, not display text; it must exist in LocalizedStrings.
            lblMessage.Content = LocalizedStrings.GetResourceValues(messageId);

            Skins.LoadSkin(this);
        }
    }
}

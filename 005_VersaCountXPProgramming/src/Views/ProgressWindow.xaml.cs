using System.Windows;
using Infrastructure.Services;

namespace VersaCountXPProgramming.Views
{
    /// <summary>
    /// Interaction logic for ProgressWindow.xaml
    /// </summary>
    public partial class ProgressWindow : Window
    {
        /// <summary>
        /// messageId is a resource key, not display text. It is looked up once, here.
        /// </summary>
        public ProgressWindow(string messageId)
        {
            InitializeComponent();

            // Load Language String
            lblMessage.Content = LocalizedStrings.GetResourceValues(messageId);

            // Load Skin
            Skins.LoadSkin(this);
        }
    }
}

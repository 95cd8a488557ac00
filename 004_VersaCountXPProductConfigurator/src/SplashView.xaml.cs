/*
 * Splash window that App shows during startup. Each of its three text blocks is replaced with a
 * localized string, passing the block's XAML text as the second argument.
 */
using System.Windows;
using System.Windows.Controls;
using Infrastructure;
using Infrastructure.Services;

namespace VersaCountXPProductConfigurator
{
    /// <summary>
    /// Interaction logic for SplashView.xaml
    /// </summary>
    public partial class SplashView : Window
    {
        public SplashView()
        {
            InitializeComponent();
            this.txbWelcome.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL1",this.txbWelcome.Text);
            this.txbCounterType.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL69", this.txbCounterType.Text);
            this.txbDeviceName.Text = LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59", this.txbDeviceName.Text);
        }
    }
}

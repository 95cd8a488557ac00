/*
 * WPF user control code-behind whose constructor only loads the XAML-declared layout.
 */
namespace VersaCountXPProgramming.Views
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class SummaryReportModel : UserControl
    {
        public SummaryReportModel()
        {
            this.InitializeComponent();
        }
    }
}

/*
 * A WPF user control with no logic beyond loading its markup-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace CybeLio.Views
{
    /// <summary>
    /// Interaction logic for SummaryReportModel.xaml
    /// </summary>
    public partial class SummaryReportModel : UserControl
    {
        public SummaryReportModel()
        {
            // Must run first, because elements declared in the markup do not exist until this
            // returns.
            InitializeComponent();


        }
    }
}

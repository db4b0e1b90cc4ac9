/*
 * Code-behind for the home screen view; InitializeComponent loads its XAML markup.
 */
using System.Windows.Controls;

namespace Diagnostic_Software.Views
{
    public partial class AvailableUnitsView : UserControl
    {
        public AvailableUnitsView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the COunitView user control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace UnitDisplay.Views
{
    public partial class COunitView : UserControl
    {
        public COunitView()
        {
            InitializeComponent();
        }
    }
}

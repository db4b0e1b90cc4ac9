/*
 * Code-behind for the SmokeOnBaseTestView user control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace UnitDisplay.Views
{
    public partial class SmokeOnBaseTestView : UserControl
    {
        public SmokeOnBaseTestView()
        {
            InitializeComponent();
        }
    }
}

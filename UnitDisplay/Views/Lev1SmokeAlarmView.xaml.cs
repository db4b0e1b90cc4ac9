/*
 * Code-behind for the Lev1SmokeAlarmView user control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace UnitDisplay.Views
{
    public partial class Lev1SmokeAlarmView : UserControl
    {
        public Lev1SmokeAlarmView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the Lev2SmokeAlarmView user control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace UnitDisplay.Views
{
    public partial class Lev2SmokeAlarmView : UserControl
    {
        public Lev2SmokeAlarmView()
        {
            InitializeComponent();
        }
    }
}

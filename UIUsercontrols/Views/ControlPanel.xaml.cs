/*
 * Code-behind for the ControlPanel user control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace UIUsercontrols.Views
{
    public partial class ControlPanel : UserControl
    {
        public ControlPanel()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the HistoryView user control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace UnitDisplay.Views
{
    public partial class HistoryView : UserControl
    {
        public HistoryView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the CommandButtonsUC user control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace UnitDisplay.Views
{
    public partial class CommandButtonsUC : UserControl
    {
        public CommandButtonsUC()
        {
            InitializeComponent();
        }
    }
}

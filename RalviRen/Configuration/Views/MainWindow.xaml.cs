/*
 * Code-behind for a user control whose constructor loads the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace RalviRen.Configuration.Views
{
    public partial class MainWindow : UserControl
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace UnitDisplay.Views
{
    public partial class MainWindow : UserControl
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}

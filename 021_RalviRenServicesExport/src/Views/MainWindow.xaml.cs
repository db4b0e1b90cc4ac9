using System.Windows;

namespace RalviRen.Services.Export.Views
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}

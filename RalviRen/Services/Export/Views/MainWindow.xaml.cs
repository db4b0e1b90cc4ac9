using System.Windows;

namespace RalviRen.Services.Export.Views
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // The windows manager shows and hides this one window: closing it only hides it.
            Closing += (s, e) => { e.Cancel = true; Hide(); };
        }
    }
}

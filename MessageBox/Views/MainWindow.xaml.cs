/*
 * Code-behind whose constructor loads MainWindow's XAML layout, which holds the okBtn button.
 */
using System.Windows;

namespace MessageBox.Views
{
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            // The windows manager shows and hides this one window: closing it only hides it.
            Closing += (s, e) => { e.Cancel = true; Hide(); };
        }
    }
}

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
        }
    }
}

/*
 * Window whose constructor only loads the layout declared in its XAML.
 */
using System.Windows;

namespace PasswordBox.Views
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}

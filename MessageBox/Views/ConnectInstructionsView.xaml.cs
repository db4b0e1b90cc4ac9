/*
 * Popup window whose constructor only loads the layout declared in its XAML.
 */
using System.Windows;

namespace MessageBox.Views
{
    public partial class ConnectInstructionsView : Window
    {
        public ConnectInstructionsView()
        {
            InitializeComponent();
        }
    }
}

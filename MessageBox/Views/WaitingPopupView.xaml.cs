/*
 * Code-behind whose constructor loads the WaitingPopupView window's XAML layout, which shows the
 * view model's Message.
 */
using System.Windows;

namespace MessageBox.Views
{
    public partial class WaitingPopupView
    {
        public WaitingPopupView()
        {
            InitializeComponent();
            // The windows manager shows and hides this one window, which the user may not close.
            Closing += (s, e) => e.Cancel = true;
        }
    }
}

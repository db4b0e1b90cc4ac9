/*
 * Code-behind whose constructor loads the WaitingPopupView window's XAML layout, which declares no
 * content.
 */
using System.Windows;

namespace MessageBox.Views
{
    public partial class WaitingPopupView
    {
        public WaitingPopupView()
        {
            InitializeComponent();
        }
    }
}

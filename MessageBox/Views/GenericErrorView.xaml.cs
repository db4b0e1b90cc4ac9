using System.Windows;

namespace MessageBox.Views
{
    public partial class GenericErrorView : Window
    {
        public GenericErrorView()
        {
            InitializeComponent();
            // The windows manager shows and hides this one window: closing it only hides it.
            Closing += (s, e) => { e.Cancel = true; Hide(); };
        }
    }
}

using System.Windows;

namespace MessageBox.Views
{
    public partial class GenericErrorView : Window
    {
        public GenericErrorView()
        {
            InitializeComponent();
        }
    }
}

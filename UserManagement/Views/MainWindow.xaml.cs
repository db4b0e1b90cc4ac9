/*
 * Main window code-behind that pushes each PasswordBox's SecurePassword to the DataContext's
 * NewPassword or ConfirmPassword whenever its text changes, and skips this while no DataContext is
 * set.
 */
using System.Windows;
using System.Windows.Controls;

namespace UserManagement.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // The windows manager shows and hides this one window: closing it only hides it.
            Closing += (s, e) => { e.Cancel = true; Hide(); };
        }

       private void pwdChangedEvent(object sender, RoutedEventArgs e)
        {

            if (DataContext != null)
                ((dynamic)DataContext).NewPassword = ((System.Windows.Controls.PasswordBox)sender).SecurePassword;

        }

        /// <summary>
        /// This handler is separate from the first box's handler so that each SecureString lands in
        /// its own property.
        /// </summary>
        private void pwdChangedConfirmEvent(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
                ((dynamic)DataContext).ConfirmPassword = ((System.Windows.Controls.PasswordBox)sender).SecurePassword;
        }
    }
}

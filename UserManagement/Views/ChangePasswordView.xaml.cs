/*
 * Code-behind for the change-password dialog: each keystroke copies a box's SecurePassword onto
 * the late-bound DataContext, and the constructor passes the given user name to its SelectedUser.
 */
using System.Windows;
using System.Windows.Controls;

namespace UserManagement.Views
{
    /// <summary>
    /// Interaction logic for ChangePasswordView.xaml
    /// </summary>
    public partial class ChangePasswordView : Window
    {
       public string User { get; set; }
        public ChangePasswordView( string user)
        {
            InitializeComponent();
            SetUSer(user);
        }

        /// <summary>
        /// The dynamic cast binds NewPassword at run time, so any DataContext with a settable
        /// SecureString property of that name works here.
        /// </summary>
        private void pwdChangedEvent(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
                ((dynamic)this.DataContext).NewPassword = ((System.Windows.Controls.PasswordBox)sender).SecurePassword;
        }

        private void pwdChangedConfirmEvent(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
                ((dynamic)DataContext).ConfirmPassword = ((System.Windows.Controls.PasswordBox)sender).SecurePassword;
        }

        private void SetUSer(string user)
        {
            ((dynamic)this.DataContext).SelectedUser = user;
        }
    }
}

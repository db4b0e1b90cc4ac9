/*
 * View model for the change-password dialog: the view writes the two passwords and the target user
 * into it, and its cancel command publishes CloseChangePassword through the injected event
 * aggregator.
 */
using RalviRen.Events;
using RalviRen.Services.Logger;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System.Security;
using System.Windows.Input;

namespace UserManagement.ViewModels
{
    public class ChangePasswordViewModel : BindableBase
    {
        IEventAggregator ea;
        ILogger log;
        public ICommand cancelBtn { get; set; }
        public ICommand okBtn { get; set; }
        /// <summary>
        /// The private getter makes the password write-only from outside, so the view can push it
        /// in but no binding can read it back.
        /// </summary>
        public SecureString NewPassword { private get; set; }

        public SecureString ConfirmPassword { private get; set; }

        public string Title
        {
            get { return "Change Password"; }
        }

        /// <summary>
        /// This value is held until the view assigns SelectedUser.
        /// </summary>
        string selectedUser = "Admins";

        public ChangePasswordViewModel(IEventAggregator earef, ILogger logref)
        {
            ea = earef;
            log = logref;
            cancelBtn = new DelegateCommand(closewindow);
        }

        private void closewindow()
        {
           ea.GetEvent<RalviRen.Events.CloseChangePassword>().Publish();
        }






        public string SelectedUser
        { get { return selectedUser; }
            set
            {
                 selectedUser = value; RaisePropertyChanged("SelectedUser");
            }
        }

    }
}

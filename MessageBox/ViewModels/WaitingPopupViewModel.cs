/*
 * View model of the waiting popup: its text comes from SetWaitingMessageEvent.
 */
using Prism.Events;
using Prism.Mvvm;
using RalviRen.Events;

namespace MessageBox.ViewModels
{
    public class WaitingPopupViewModel : BindableBase
    {
        /// <summary>
        /// Starts empty, so the popup shows no text until the first SetWaitingMessageEvent arrives.
        /// </summary>
        private string message = "";
        public string Message { get => message; set => SetProperty(ref message, value); }

        public WaitingPopupViewModel(IEventAggregator earef)
        {
            // Each publish replaces the shown text, and SetProperty raises no change when it
            // equals the old.
            earef.GetEvent<SetWaitingMessageEvent>().Subscribe(setMessage);
        }

        private void setMessage(string msg)
        {
            Message = msg;
        }
    }
}

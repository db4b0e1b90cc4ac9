/*
 * View model of the generic error popup: its text comes from SetGenericErrorEvent, and OK publishes
 * closeGenericErrorEvent.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using RalviRen.Events;
using System.Windows.Input;

namespace MessageBox.ViewModels
{
    public class GenericErrorViewModel : BindableBase
    {
        public IEventAggregator ea;
        public ICommand okBtn { get; set; }

        private string message = "";
        /// <summary>
        /// SetProperty raises a change only when the text differs, so the same error published
        /// twice in a row does not notify the view again.
        /// </summary>
        public string Message { get => message; set => SetProperty(ref message, value); }

        public GenericErrorViewModel(IEventAggregator earef)
        {
            ea = earef;
            // OK only publishes the close event. Whoever handles closeGenericErrorEvent closes the
            // window, and Message keeps its text until the next SetGenericErrorEvent.
            okBtn = new DelegateCommand(() => ea.GetEvent<closeGenericErrorEvent>().Publish());
            ea.GetEvent<SetGenericErrorEvent>().Subscribe(setMessage);
        }

        private void setMessage(string msg)
        {
            Message = msg;
        }
    }
}

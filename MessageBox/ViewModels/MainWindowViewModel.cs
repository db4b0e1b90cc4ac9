/*
 * View model for a message dialog that takes its text from an open event, where text after a pipe
 * sets the font colour. It reads the timeout indicator's visibility from the shared comms service.
 * The OK command hides that indicator and publishes a close event.
 */
using RalviRen.Events;
using RalviRen.Services.Communication;
using Prism.Events;
using Prism.Mvvm;
using System.Windows;

namespace MessageBox.ViewModels
{
    public class MainWindowViewModel : BindableBase
    {
        public IEventAggregator ea;
        public System.Windows.Input.ICommand okBtn { get; set; }

        public ICommsService comms;

        private string _title = "Message";
        public string Title { get { return _title; } set { SetProperty(ref _title, value); } }

        private string message = "Blank";
        public string Message { get => message; set { message = value; RaisePropertyChanged(nameof(Message)); } }

        /// <summary>
        /// Read straight from the comms service, so the view only refreshes when a change is raised
        /// for this property by name.
        /// </summary>
        public Visibility ShowTimeout { get => comms.ShowTimeout; }

        private string level = "Info";
        public string Level { get => level; set { level = value; RaisePropertyChanged(nameof(Level)); } }

        private string fontColour = "Black";
        public string FontColour { get => fontColour; set { fontColour = value; RaisePropertyChanged(nameof(FontColour)); } }


        public MainWindowViewModel(IEventAggregator earef, ICommsService commsref)
        {
            ea = earef;
            comms = commsref;
            okBtn = new Prism.Commands.DelegateCommand(closeCmd);
            // A Prism event does not replay earlier publishes, so messages sent before this
            // subscription are never shown.
            ea.GetEvent<MessageBoxOpenEvent>().Subscribe(setMessage);
        }
        private void closeCmd()
        {
            comms.ShowTimeout = System.Windows.Visibility.Hidden;
            ea.GetEvent<MessageBoxCloseEvent>().Publish();
        }
        private void setMessage(string msg)
        {
            // For example, "Disk full|Red" gives Message "Disk full" and FontColour "Red". Any
            // text after a second pipe is dropped.
            if (msg.Contains("|"))
            {
                Message = msg.Split('|')[0];
                FontColour = msg.Split('|')[1];
                // Only the coloured branch re-reads the timeout visibility. A plain message keeps
                // the last shown state.
                RaisePropertyChanged(nameof(ShowTimeout));
            }
            else
            {
                Message = msg;
            }
        }

    }
}

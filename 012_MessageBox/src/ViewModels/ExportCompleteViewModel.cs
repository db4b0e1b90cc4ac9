/*
 * Backs the export-complete popup: the text that SetExportCompleteEvent carries (the files
 * written) and OK, which publishes closeExportCompleteEvent.
 */
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using RalviRen.Events;

namespace MessageBox.ViewModels
{
    public class ExportCompleteViewModel : BindableBase
    {
        /// <summary>
        /// The windows manager publishes SetExportCompleteEvent and only then creates the new
        /// popup, whose view model (a new one from the container) subscribes too late. The view
        /// model of the popup it replaces, still held by the windows manager, receives the text;
        /// it is kept here, where the new view model starts from it.
        /// </summary>
        private static string lastMessage = "";

        private IEventAggregator ea;

        public ICommand okBtn { get; set; }

        private string message = lastMessage;
        public string Message
        {
            get { return message; }
            set { SetProperty(ref message, value); }
        }

        public ExportCompleteViewModel(IEventAggregator earef)
        {
            ea = earef;
            okBtn = new DelegateCommand(() => ea.GetEvent<closeExportCompleteEvent>().Publish());
            ea.GetEvent<SetExportCompleteEvent>().Subscribe(SetMessage);
        }

        private void SetMessage(string text)
        {
            lastMessage = text;
            Message = text;
        }
    }
}

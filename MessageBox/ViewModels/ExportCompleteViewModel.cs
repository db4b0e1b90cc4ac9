/*
 * Backs the export-complete popup: the text that SetExportCompleteEvent carries (the files
 * written) and OK, which publishes closeExportCompleteEvent. The start registers it as a
 * singleton: the windows manager publishes the text before it creates each new popup, whose view
 * is then autowired to this same view model.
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
        private IEventAggregator ea;

        public ICommand okBtn { get; set; }

        private string message = "";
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
            Message = text;
        }
    }
}

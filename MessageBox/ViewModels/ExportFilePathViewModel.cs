/*
 * Backs the export dialog, a new one for each OpenExportFilePathEvent: the folder starts as the
 * tier's report folder and the file name as model_serial_time; Browse picks another folder.
 * Export writes the report once for each configured file type, closes the dialog and names the
 * files in the export-complete popup; a write error goes to the generic error popup and leaves
 * the dialog open. Cancel closes it.
 */
using System;
using System.Windows.Input;
using CurrentUnit;
using CurrentUser;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using RalviRen.Configuration.Models;
using RalviRen.Events;
using RalviRen.Services.Comms.Interfaces;
using RalviRen.Services.Export.ViewModels;
using RalviRen.Services.Logger;

namespace MessageBox.ViewModels
{
    public class ExportFilePathViewModel : BindableBase
    {
        private IEventAggregator ea;
        private ICurrentUnit cu;
        private IGen5Results gen5results;
        private IConfigDatabaseRepo configrepo;
        private ILogger log;

        public ICommand BrowseBtn { get; set; }
        public ICommand ExportBtn { get; set; }
        public ICommand CancelBtn { get; set; }

        private string folder = "";
        public string Folder
        {
            get { return folder; }
            set { SetProperty(ref folder, value); }
        }

        private string fileName = "";
        public string FileName
        {
            get { return fileName; }
            set { SetProperty(ref fileName, value); }
        }

        public ExportFilePathViewModel(IEventAggregator earef, ICurrentUnit curef, IGen5Results gen5resultsref, IConfigDatabaseRepo configreporef, ICurrentUser cuserref, ILogger logref)
        {
            ea = earef;
            cu = curef;
            gen5results = gen5resultsref;
            configrepo = configreporef;
            log = logref;

            BrowseBtn = new DelegateCommand(Browse);
            ExportBtn = new DelegateCommand(Export);
            CancelBtn = new DelegateCommand(() => ea.GetEvent<CloseExportFilePathEvent>().Publish());

            Folder = UnitReport.Folder(configrepo.ReportPath, cuserref.Tier);
            try
            {
                FileName = UnitReport.From(cu, gen5results).FileName(DateTime.Now);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Export file name error : {0} {1}", ex.Message, ex.StackTrace));
            }
        }

        private void Browse()
        {
            var fd = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = Folder };
            if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Folder = fd.SelectedPath;
            }
        }

        private void Export()
        {
            try
            {
                string done = UnitReport.From(cu, gen5results).Save(Folder, FileName, configrepo.ExportFileTypes);
                log.Information(done);
                ea.GetEvent<CloseExportFilePathEvent>().Publish();
                ea.GetEvent<showExportCompleteEvent>().Publish(done);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Export error : {0} {1}", ex.Message, ex.StackTrace));
                ea.GetEvent<showGenericErrorEvent>().Publish(ex.Message);
            }
        }
    }
}

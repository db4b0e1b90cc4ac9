/*
 * Backs the Export window, which the windows manager creates at the start and shows or hides, so
 * this view model lives from the start: the report on screen is read again when the window is
 * shown and whenever the unit's data changes. Export opens the export dialog, Close hides the
 * window. The unit screens' update-reports command (UpdateReportEvent) writes the report to the
 * tier's report folder under the default name.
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
using RalviRen.Services.Logger;

namespace RalviRen.Services.Export.ViewModels
{
    public class MainWindowViewModel : BindableBase
    {
        private IEventAggregator ea;
        private ICurrentUnit cu;
        private IGen5Results gen5results;
        private IConfigDatabaseRepo configrepo;
        private ICurrentUser cuser;
        private ILogger log;

        public ICommand ExportBtn { get; set; }
        public ICommand CloseBtn { get; set; }

        private UnitReport report = new UnitReport();
        public UnitReport Report
        {
            get { return report; }
            set { SetProperty(ref report, value); }
        }

        public MainWindowViewModel(IEventAggregator earef, ICurrentUnit curef, IGen5Results gen5resultsref, IConfigDatabaseRepo configreporef, ICurrentUser cuserref, ILogger logref)
        {
            ea = earef;
            cu = curef;
            gen5results = gen5resultsref;
            configrepo = configreporef;
            cuser = cuserref;
            log = logref;

            ExportBtn = new DelegateCommand(() => ea.GetEvent<OpenExportFilePathEvent>().Publish(""));
            CloseBtn = new DelegateCommand(() => ea.GetEvent<hideexportevent>().Publish());

            ea.GetEvent<ShowExportEvent>().Subscribe(Refresh);
            ea.GetEvent<DataUpdateEvent>().Subscribe(Refresh);
            ea.GetEvent<UpdateReportEvent>().Subscribe(UpdateReport);
        }

        private void Refresh()
        {
            try
            {
                Report = UnitReport.From(cu, gen5results);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Export report error : {0} {1}", ex.Message, ex.StackTrace));
            }
        }

        private void UpdateReport()
        {
            try
            {
                Report = UnitReport.From(cu, gen5results);
                string done = Report.Save(UnitReport.Folder(configrepo.ReportPath, cuser.Tier), Report.FileName(DateTime.Now), configrepo.ExportFileTypes);
                log.Information(done);
                ea.GetEvent<showExportCompleteEvent>().Publish(done);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Update report error : {0} {1}", ex.Message, ex.StackTrace));
                ea.GetEvent<showGenericErrorEvent>().Publish(ex.Message);
            }
        }
    }
}

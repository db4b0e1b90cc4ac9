/*
 * Backs the unit display's command buttons: each command either writes one command byte to the
 * unit through the shared comms service or publishes a Prism event. Device commands lower
 * CmdInProgress before sending. Cleardata wipes the readings held on the shared current-unit
 * object and then publishes DataUpdateEvent. The report-folder command picks a subfolder from the
 * user's tier before opening it in Explorer.
 */
using System;
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using RalviRen.Configuration.Models;
using RalviRen.Services.Communication;
using RalviRen.Services.Logger;
using System.Diagnostics;
using CurrentUser;
using CurrentUnit;
using RalviRen.Events;

namespace UnitDisplay.ViewModels
{
    public  class CommandButtonsUCViewModel : BindableBase
    {
        public ICommand StopLiveCmd { get; set; }
        public ICommand ClearBtn { get; set; }
        public ICommand ResetOpCmd { get; set; }
        public ICommand ResetActiveCmd { get; set; }
        public ICommand clrAlarmsCmd { get; set; }
        public ICommand ClearFltsCmd { get; set; }
        public ICommand ExportBtn { get; set; }
        public ICurrentUser cuser { get; set; }
        public ICommand OpenDirCmd { get; set; }
        public ICommand GetStatusCmd { get; set; }
        public ICommsService comms { get; set; }
        public ICommand LiveDataCmd { get; set; }
        public IEventAggregator ea;
        public ICurrentUnit cu { get; set; }
        public IConfigDatabaseRepo configrepo;
        private bool livemode = false;
        public ILogger log { get; set; }


        public string subdir { get; set; }
        public CommandButtonsUCViewModel(IEventAggregator earef, ICommsService commsref, ICurrentUnit curef, ILogger logref, IConfigDatabaseRepo configreporef, ICurrentUser cuserref)
        {
            ea = earef;
            configrepo = configreporef;
            comms = commsref;
            cu = curef;
            log = logref;
            cuser = cuserref;

            // A ClearDataEvent from any publisher, this class's status command included, wipes the
            // shared unit data.
            ea.GetEvent<ClearDataEvent>().Subscribe(Cleardata);


            ResetOpCmd = new DelegateCommand(() =>
            {
                // CmdInProgress is lowered for the send and raised again afterwards. The
                // reset-active, alarm and fault commands below follow the same pattern, each with
                // its own byte.
                comms.CmdInProgress = false;
                comms.SendCommand(new byte[] { Commands.ResetOpHours });
                comms.CmdInProgress = true;


            });


            ResetActiveCmd = new DelegateCommand(() =>
            {
                comms.CmdInProgress = false;
                comms.SendCommand(new byte[] { Commands.ResetActivations });
                comms.CmdInProgress = true;

            });

            ClearBtn = new DelegateCommand(Cleardata);

            clrAlarmsCmd = new DelegateCommand(() =>
            {
                comms.CmdInProgress = false;
                comms.SendCommand(new byte[] { Commands.ClearAlarms });
                comms.CmdInProgress = true;

            });


            ClearFltsCmd = new DelegateCommand(() =>
            {
                comms.CmdInProgress = false;
                comms.SendCommand(new byte[] { Commands.ClearFaults });
                comms.CmdInProgress = true;

            });

            GetStatusCmd = new DelegateCommand(() =>
            {
                // Clearing DeviceReadComplete before connecting marks the coming read as not yet
                // finished.
                comms.DeviceReadComplete = false;
                // The subscription uses Prism's default publisher-thread delivery, so Cleardata
                // runs here before connectEvent goes out, and old readings are gone before new
                // ones arrive.
                ea.GetEvent<ClearDataEvent>().Publish();
                ea.GetEvent<connectEvent>().Publish();
                RaisePropertyChanged();
            });


            // This command only raises OpenExportFilePathEvent; the export itself is done by
            // whichever subscriber handles that event.
            ExportBtn = new DelegateCommand(() => { ea.GetEvent<OpenExportFilePathEvent>().Publish(""); });



            LiveDataCmd = new DelegateCommand(GetLiveDataBtn);
            StopLiveCmd = new DelegateCommand(StopLiveBtn);

            OpenDirCmd = new DelegateCommand(() =>
            {
                updatePath();

                // No separator is added between the two parts, so ReportPath must end with one.
                // For example, tier "2" opens ReportPath + "Diagnostic Files (Level 2)", and any
                // tier other than 1 or 2 opens ReportPath itself. The folder is made first, as nothing
                // else makes it before a report is saved.
                System.IO.Directory.CreateDirectory(configrepo.ReportPath + subdir);
                Process.Start("explorer.exe", configrepo.ReportPath + subdir);
            });
        }

        public bool LiveMode
        {
            get { return livemode; }
            set { livemode = value; RaisePropertyChanged("LiveMode"); }
        }

        /// <summary>
        /// Live data is started and stopped with the same byte, so LiveMode is the only local
        /// record of which state was asked for.
        /// </summary>
        private void GetLiveDataBtn()
        {
            // Unlike the other device commands, this leaves CmdInProgress false while live data
            // runs; StopLiveBtn sets it back to true.
            comms.CmdInProgress = false;
            comms.SendCommand(new byte[] { Commands.Startlive });
            LiveMode = true;
        }



        private void StopLiveBtn()
        {
            comms.CmdInProgress = false;
            comms.SendCommand(new byte[] { Commands.Startlive });
            LiveMode = false;
            comms.CmdInProgress = true;
        }

        /// <summary>
        /// Tier is compared as a string, so only exactly "1" or "2" picks a tier folder. Anything
        /// else, null included, gives an empty subdir.
        /// </summary>
        private void updatePath()
        {
            //**** L1 ****
            if (cuser.Tier == "1")
            {
                subdir = "Bulk Process (Level 1)";
            }

            //**** L2 ****
            else if (cuser.Tier == "2")
            {
                subdir = "Diagnostic Files (Level 2)";
            }

            else
            {
                subdir = "";
            }


        }

      

        /// <summary>
        /// This runs from the Clear button and from every ClearDataEvent, status reads included.
        /// </summary>
        void Cleardata()
        {
            // Collections are emptied in place rather than replaced, so bound views keep the same
            // instances.
            if (cu.Co2Type2.HistoricalReadings != null) cu.Co2Type2.HistoricalReadings.Clear();
            if (cu.Co2Type2.StoredFaults != null) cu.Co2Type2.StoredFaults.Clear();
            cu.Co2Type2.BackupPeak = "";
            cu.Co2Type2.Battery = "";
            cu.Co2Type2.COcalib = "";
            cu.Co2Type2.CurrentCO = "";
            cu.Co2Type2.DiodeCalib = "";
            cu.Co2Type2.Temperature = "";
            cu.Co2Type2.RawCO = "";
            cu.Co2Type2.TodaysPeak = "";
            cu.BatchNo = "";
            cu.BatteryVoltage = "";
            cu.CalVolatge = 0;
            cu.Comments = "";
            cu.contID = "";
            if (cu.CurrentErrorlist != null) cu.CurrentErrorlist.Clear();
            if (cu.CurrentFaultList != null) cu.CurrentFaultList.Clear();
            if (cu.CurrentFaultListFail != null) cu.CurrentFaultListFail.Clear();
            if (cu.CurrentFaultListPass != null) cu.CurrentFaultListPass.Clear();
            if (cu.DataList != null) cu.DataList.Clear();
            if (cu.DataListHistoricalFaults != null) cu.DataListHistoricalFaults.Clear();
            if (cu.DataListLastActivation != null) cu.DataListLastActivation.Clear();
            cu.DiodeVoltage = 0;
            cu.done = false;
            if (cu.Faultevents != null) cu.Faultevents.Clear();
            cu.faultIndex = "";
            if (cu.faultTImes != null) cu.faultTImes.Clear();
            if (cu.faultWord != null) cu.faultWord.Clear();
            cu.FirstActiveDate = "";
            cu.FirstActiveHours = 0;
            if (cu.HistoricReadings != null) cu.HistoricReadings.Clear();
            cu.HoursOperating = 0;
            cu.HoursSinceProduction = 0;
            cu.Image = null;
            cu.ManufacturedData = "";
            cu.ModelHex = null;
            cu.NumSelftests = 0;
            // OpData, RemoteActivations and SelfTestEvents are cleared without a null check, so
            // they must already exist or the reset throws partway through.
            cu.OpData.Clear();
            cu.ProductionData = "";
            cu.RefNo = "";
            cu.RemoteActivations.Clear();
            cu.RMID = "";
            cu.SelfTestEvents.Clear();
            cu.SystemID = "";
            // smokeAdaptor gets a new object instead of being cleared, so anything still holding
            // the old instance keeps its values.
            cu.smokeAdaptor = new SmokeAdaptor();


            // This is published last so that listeners refresh only after every field has been
            // reset.
            ea.GetEvent<DataUpdateEvent>().Publish();
        }

    }
}

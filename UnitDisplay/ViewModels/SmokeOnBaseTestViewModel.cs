/*
 * Builds the bindable screen state for one connected alarm unit, reading everything from the
 * shared current-unit service and its smoke adaptor. The refresh routine runs on every data-update
 * event and every language-change event. It rebuilds the localized text lines, the newest-first
 * alarm and activation lists, the current-fault list, the unit picture and the tier flags. It then
 * raises change notifications for the computed properties, since those have no setters. Each list
 * section has a pair of Visibility flags, an "available" flag and a "none" flag, which are set to
 * opposite values so the view shows either the list or an empty message. The memory-dump command
 * fills a hex table on demand, and each later refresh hides that table again.
 */
using CurrentUnit;
using CurrentUser;
using RalviRen.Events;
using RalviRen.Services.Communication;
using RalviRen.Services.Logger;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace UnitDisplay.ViewModels
{
    /// <summary>
    /// Bound as the data context for the unit screen, and refreshed only through the
    /// event-aggregator subscriptions set up in the constructor.
    /// </summary>
    public class SmokeOnBaseTestViewModel : BindableBase
    {
        /// <summary>
        /// These services come from the constructor. The Cunit and Cuser properties below expose
        /// the same instances to bindings.
        /// </summary>
        public ICurrentUnit cunit;
        public IEventAggregator ea;
        public ICommsService comms;
        public ICurrentUser cuser;
        public ILogger log;

        private Visibility eepromVisible;
        private Visibility eepromButtonVisible;
        /// <summary>
        /// Stays null until the memory-dump command runs, and holds the rows produced by the unit's
        /// hex conversion.
        /// </summary>
        private List<EepromData> hexEEPROM;
        private Visibility showTier2;
        private Visibility showTier3;
        private BitmapImage image;

        public ICommand GetEepromCmd { get; set; }

        /// <summary>
        /// Read through Cunit on every access, so bindings see whatever adaptor the unit holds at
        /// that moment. The refresh raises "smokeData" so the view re-reads it.
        /// </summary>
        public SmokeAdaptor smokeData { get { return Cunit.smokeAdaptor; } }

        public Visibility EepromVisible { get { return eepromVisible; } set { SetProperty(ref eepromVisible, value); } }
        public Visibility EepromButtonVisible { get { return eepromButtonVisible; } set { SetProperty(ref eepromButtonVisible, value); } }
        public List<EepromData> HexEEPROM { get { return hexEEPROM; } set { SetProperty(ref hexEEPROM, value); } }

        public ICurrentUnit Cunit { get { return cunit; } }
        public ICurrentUser Cuser { get { return cuser; } }


        public Visibility ShowTier2 { get { return showTier2; } set { SetProperty(ref showTier2, value); } }
        public Visibility ShowTier3 { get { return showTier3; } set { SetProperty(ref showTier3, value); } }

        /// <summary>
        /// Takes the first comma-separated field of the unit string and returns the text between
        /// its first and second '['. For example, "a[b[c,d" gives "b". A field with no '[' makes
        /// index 1 out of range and throws.
        /// </summary>
        public string UnitName
        {
            get
            {
                return cunit.CurrentUnitstr.Split(',')[0].Split('[')[1];
            }
        }

        public string ProductionDate
        {
            get
            {
                return cunit.ProductionData;
            }
        }

        public BitmapImage Image
        {
            get
            {
                return image;
            }

            set
            {
                SetProperty(ref image, value);
            }
        }


        /// <summary>
        /// Exposes the adaptor's live collection without sorting. LocalAlarms holds the sorted copy
        /// that the refresh builds.
        /// </summary>
        public ObservableCollection<CurrentUnit.CurrentUnit.DisplayItem> LatestAlarmList
        {
            get
            {
                return smokeData.Alarms;
            }
        }

        private string _batteryVoltageText = "";
        public string BatteryVoltageText
        {
            get
            {
                return _batteryVoltageText;
            }
            set
            {
                SetProperty(ref _batteryVoltageText, value);
            }
        }

        private string _hoursSinceCalibrationText = "";
        public string HoursSinceCalibrationText
        {
            get
            {
                return _hoursSinceCalibrationText;
            }
            set
            {
                SetProperty(ref _hoursSinceCalibrationText, value);
            }
        }

        private string _temperatureText = "";
        public string TemperatureText
        {
            get
            {
                return _temperatureText;
            }
            set
            {
                SetProperty(ref _temperatureText, value);
            }
        }

        public ICommand UpdateReports { get; set; }


        private string activationHeader = "";

        public string ActivationHeader
        {
            get
            {
                return activationHeader;
            }
            set
            {
                SetProperty(ref activationHeader, value);
            }
        }

        /// <summary>
        /// Puts a point after the first digit and drops the final character. For example, "372"
        /// becomes "3" + "." + "7" + "V" = "3.7V", and "3721" becomes "3.72V". Strings shorter than
        /// three characters return "0".
        /// </summary>
        public string BatteryVoltage
        {
            get
            {
                string batstr = cunit.BatteryVoltage;
                if (batstr.Length >= 3)
                {
                    return batstr.Substring(0, 1) + "." + batstr.Substring(1, batstr.Length - 2) + "V";
                }
                return "0";
            }
        }

        private string _deviceName = "";

        /// <summary>
        /// The setter always raises the notification, even when the value is unchanged, because it
        /// does not go through SetProperty.
        /// </summary>
        public string DeviceName
        {
            get
            {
                return _deviceName;
            }

            set
            {
                _deviceName = value;
                RaisePropertyChanged("DeviceName");
            }
        }

        /// <summary>
        /// Null until the first refresh, which replaces it with a newest-first copy of the
        /// adaptor's alarms or with an empty list.
        /// </summary>
        private List<CurrentUnit.CurrentUnit.DisplayItem> _localAlarms = null;
        public List<CurrentUnit.CurrentUnit.DisplayItem> LocalAlarms
        {
            get { return _localAlarms; }
            set
            {
                SetProperty(ref _localAlarms, value);
            }
        }

        private List<CurrentUnit.CurrentUnit.DisplayItem> _remoteAlarms = null;
        public List<CurrentUnit.CurrentUnit.DisplayItem> RemoteAlarms
        {
            get { return _remoteAlarms; }
            set
            {
                SetProperty(ref _remoteAlarms, value);
            }
        }

        /// <summary>
        /// Visibility pairs from here on start as Visible, so both the list and its empty message
        /// show until the first refresh sets one of each pair to Collapsed. CurrentFaultsAvail is
        /// the only one that starts Collapsed.
        /// </summary>
        private Visibility faultsAvail = Visibility.Visible;

        public Visibility FaultsAvail
        {
            get
            {
                return faultsAvail;
            }
            set
            {
                SetProperty(ref faultsAvail, value);
            }
        }

        private Visibility noFaults = Visibility.Visible;

        public Visibility NoFaults
        {
            get
            {
                return noFaults;
            }
            set
            {
                SetProperty(ref noFaults, value);
            }
        }

        private Visibility currentFaultsAvail = Visibility.Collapsed;

        public Visibility CurrentFaultsAvail
        {
            get
            {
                return currentFaultsAvail;
            }
            set
            {
                SetProperty(ref currentFaultsAvail, value);
            }
        }

        private Visibility noCurrentFaults = Visibility.Visible;

        public Visibility NoCurrentFaults
        {
            get
            {
                return noCurrentFaults;
            }
            set
            {
                SetProperty(ref noCurrentFaults, value);
            }
        }

        private Visibility alarmsAvail = Visibility.Visible;

        public Visibility AlarmsAvail
        {
            get
            {
                return alarmsAvail;
            }
            set
            {
                SetProperty(ref alarmsAvail, value);
            }
        }

        private Visibility noAlarms = Visibility.Visible;

        public Visibility NoAlarms
        {
            get
            {
                return noAlarms;
            }
            set
            {
                SetProperty(ref noAlarms, value);
            }
        }

        private Visibility localAlarmsAvail = Visibility.Visible;

        public Visibility LocalAlarmsAvail
        {
            get
            {
                return localAlarmsAvail;
            }
            set
            {
                SetProperty(ref localAlarmsAvail, value);
            }
        }

        private Visibility noLocalAlarms = Visibility.Visible;

        public Visibility NoLocalAlarms
        {
            get
            {
                return noLocalAlarms;
            }
            set
            {
                SetProperty(ref noLocalAlarms, value);
            }
        }

        private Visibility remoteAlarmsAvail = Visibility.Visible;

        public Visibility RemoteAlarmsAvail
        {
            get
            {
                return remoteAlarmsAvail;
            }
            set
            {
                SetProperty(ref remoteAlarmsAvail, value);
            }
        }

        private Visibility noRemoteAlarms = Visibility.Visible;

        public Visibility NoRemoteAlarms
        {
            get
            {
                return noRemoteAlarms;
            }
            set
            {
                SetProperty(ref noRemoteAlarms, value);
            }
        }

        private Visibility selfTestsAvail = Visibility.Visible;

        public Visibility SelfTestsAvail
        {
            get
            {
                return selfTestsAvail;
            }
            set
            {
                SetProperty(ref selfTestsAvail, value);
            }
        }

        private Visibility noSelfTests = Visibility.Visible;

        public Visibility NoSelfTests
        {
            get
            {
                return noSelfTests;
            }
            set
            {
                SetProperty(ref noSelfTests, value);
            }
        }

        private Visibility activationsAvail = Visibility.Visible;

        public Visibility ActivationsAvail
        {
            get
            {
                return activationsAvail;
            }
            set
            {
                SetProperty(ref activationsAvail, value);
            }
        }

        private Visibility noActivations = Visibility.Visible;

        public Visibility NoActivations
        {
            get
            {
                return noActivations;
            }
            set
            {
                SetProperty(ref noActivations, value);
            }
        }

        /// <summary>
        /// Like DeviceName, the setter raises its notification directly rather than through
        /// SetProperty.
        /// </summary>
        private List<CurrentUnit.CurrentUnit.DisplayItem> _selfTests = null;
        public List<CurrentUnit.CurrentUnit.DisplayItem> SelfTests
        {
            get { return _selfTests; }
            set
            {
                _selfTests = value;
                RaisePropertyChanged("SelfTests");
            }
        }

        private List<FaultEvent> _historicFaults = null;
        public List<FaultEvent> HistoricFaults
        {
            get { return _historicFaults; }
            set
            {
                SetProperty(ref _historicFaults, value);
            }
        }

        /// <summary>
        /// The setter stores the list without announcing "CurrentFaults". This is why SetFaults and
        /// the refresh raise that name explicitly after the list is rebuilt.
        /// </summary>
        private List<FaultEvent> _currentFaults = null;
        public List<FaultEvent> CurrentFaults
        {
            get { return _currentFaults; }
            set
            {
                _currentFaults = value;
                RaisePropertyChanged("HistoricFaults");
            }
        }

        /// <summary>
        /// Holds only the timestamps of the unit's last-activation records, sorted newest first by
        /// the refresh.
        /// </summary>
        private List<DateTime> _activations = null;
        public List<DateTime> Activations
        {
            get { return _activations; }
            set
            {
                _activations = value;
                RaisePropertyChanged("Activations");
            }
        }

        private ObservableCollection<CurrentUnit.CurrentUnit.DisplayItem> faultlist = new ObservableCollection<CurrentUnit.CurrentUnit.DisplayItem>();
        public ObservableCollection<CurrentUnit.CurrentUnit.DisplayItem> Faultlist
        {
            get
            {
                return faultlist;
            }
            set
            {
                SetProperty(ref faultlist, value);
            }
        }

        /// <summary>
        /// The text lines below are computed on every read from a localized resource label plus an
        /// adaptor value. They have no setters, so the view picks up a new language or new readings
        /// only when the refresh raises their names.
        /// </summary>
        public string FirmwareText
        {
            get
            {
                return string.Format("{0} : {1}", Application.Current.Resources["Firmware"].ToString(), this.smokeData.Firmware);
            }
        }

        public string ManufacturedDateText
        {
            get
            {
                return string.Format("{0} : {1}", Application.Current.Resources["ManufacturedData"].ToString(), cunit.ProductionData);
            }
        }

        public string ReflectionThresholdText
        {
            get
            {
                return string.Format("{0} : {1}", Application.Current.Resources["ReflectionThreshold"].ToString(), smokeData.Reflection_Threshold);
            }
        }

        public string SmokeThresholdText
        {
            get
            {
                return string.Format("{0} : {1}", Application.Current.Resources["SmokeThreshold"].ToString(), smokeData.Smoke_threshold);
            }
        }

        public string SmokeLevelText
        {
            get
            {
                return string.Format("{0} : {1}", Application.Current.Resources["SmokeLevel"].ToString(), smokeData.Smoke_Level);
            }
        }

        /// <summary>
        /// The "mA" unit is added here, after whatever value the adaptor reports.
        /// </summary>
        public string IRCurrentText
        {
            get
            {
                return string.Format("{0} : {1}mA", Application.Current.Resources["IRCurrent"].ToString(), smokeData.IR_Current);
            }
        }

        //Contructor
        public SmokeOnBaseTestViewModel(CurrentUnit.ICurrentUnit curef, IEventAggregator earef, ICommsService commsref, ICurrentUser cuserref, ILogger logref)
        {
            cunit = curef;
            ea = earef;
            cuser = cuserref;
            comms = commsref;
            log = logref;

            // Publishes an event with no payload. Whatever handles UpdateReportEvent decides what
            // a report update does.
            UpdateReports = new DelegateCommand(() => ea.GetEvent<UpdateReportEvent>().Publish());

            // The same handler serves both events, so a language switch rebuilds every localized
            // string from the same unit data.
            ea.GetEvent<DataUpdateEvent>().Subscribe(ForcePropertyUpdate);
            ea.GetEvent<LanguageChangeEvent>().Subscribe(ForcePropertyUpdate);

            // Converts the unit's stored memory bytes into hex rows, passing false. It then swaps
            // the request button for the table. The next refresh swaps them back.
            GetEepromCmd = new DelegateCommand(() =>
            {
                HexEEPROM = cunit.ConvertByteEepromToHexArray(false);
                EepromButtonVisible = Visibility.Collapsed;
                EepromVisible = Visibility.Visible;
            });
        }

        /// <summary>
        /// Runs from both subscriptions. Its steps build the lists and flags first, and the long
        /// run of notifications at the end makes the view re-read the computed properties, which
        /// cannot raise changes themselves.
        /// </summary>
        private void ForcePropertyUpdate()
        {
            // Chooses the activation heading from the unit map's type node. Only "1", "2" and "3"
            // have labels. Any other value leaves ActivationHeader as it was from the previous
            // refresh, or empty on the first one.
            switch (cunit.CurrentUnitMap.type_node.InnerText)
            {
                case "1":
                    ActivationHeader = Application.Current.Resources["BatteryPowSmoke"].ToString();
                    break;
                case "2":
                    ActivationHeader = Application.Current.Resources["BatteryCOAlarm"].ToString();
                    break;
                case "3":
                    ActivationHeader = Application.Current.Resources["BatteryHeatSmoke"].ToString();
                    break;
            }

            BatteryVoltageText = string.Format("{0} : {1}", Application.Current.Resources["batVolt"].ToString(), smokeData.Battery_Volts);
            DeviceName = GetDeviceName(cunit);
            // The hours conversion receives the raw hours plus a type key. The key is taken from
            // the text after the last '[' in the first comma field, the same key used for the
            // device name and the picture.
            string hoursSinceCalibration = Cunit.GetHoursSinceCalibrationConversion(smokeData.HoursSinceCalibration, cunit.CurrentUnitstr.Split(',').First().Split('[').Last());
            HoursSinceCalibrationText = string.Format("{0} : {1}", Application.Current.Resources["HoursSinceCalibration"].ToString(), hoursSinceCalibration);
            TemperatureText = string.Format("{0} : {1}", Application.Current.Resources["Temp"].ToString(), smokeData.Temperature);

            // Starts from an empty list so the count check below still works when the adaptor has
            // no alarms.
            LocalAlarms = new List<CurrentUnit.CurrentUnit.DisplayItem>();
            if (smokeData.Alarms.Count > 0)
            {
                // The sort makes a new list, so LocalAlarms stays newest first without reordering
                // the adaptor's collection.
                LocalAlarms = smokeData.Alarms.OrderByDescending(x => x.timestampdt).ToList();
                this.AlarmsAvail = Visibility.Visible;
                this.NoAlarms = Visibility.Collapsed;
                this.LocalAlarmsAvail = Visibility.Visible;
                this.NoLocalAlarms = Visibility.Collapsed;
            }
            else
            {
                this.LocalAlarmsAvail = Visibility.Collapsed;
                this.NoLocalAlarms = Visibility.Visible;
            }

            // Covers the empty case for the combined alarm flags, which the else branch above
            // leaves untouched.
            if (LocalAlarms.Count == 0)
            {
                this.AlarmsAvail = Visibility.Collapsed;
                this.NoAlarms = Visibility.Visible;
            }

            Activations = new List<DateTime>();
            if (Cunit.DataListLastActivation.Count > 0)
            {
                // Projects the records to their timestamps before sorting. For example, times
                // 10:00, 12:00 and 11:00 become 12:00, 11:00, 10:00.
                Activations = Cunit.DataListLastActivation.Select(s => s.timestampdt).ToList();
                Activations = Activations.OrderByDescending(x => x).ToList();
                this.ActivationsAvail = Visibility.Visible;
                this.NoActivations = Visibility.Collapsed;
            }
            else
            {
                this.ActivationsAvail = Visibility.Collapsed;
                this.NoActivations = Visibility.Visible;
            }

            // Empties the previous list object before dropping it. Any view still holding that
            // instance then sees no stale faults before SetFaults assigns a fresh list.
            if (CurrentFaults!=null)
            {
                CurrentFaults.Clear();
                CurrentFaults = null; 
            }

            SetFaults();

            // Clearing the picture first means the view gets a change even when the same image
            // object is set again. The unit's cached image takes priority, and otherwise the
            // picture is looked up by the type key.
            Image = null;
            if (Cunit.Image != null)
            {
                Image = Cunit.Image;
            }
            else
            {
                Image = cunit.GetImage(cunit.CurrentUnitstr.Split(',').First().Split('[').Last());
            }

            // Raised here as well as inside SetFaults, after the picture is set, so the fault list
            // is re-read late in the refresh.
            RaisePropertyChanged("CurrentFaults");

            ShowTier2 = cuser.ShowTier2;
            ShowTier3 = cuser.ShowTier3;

            // Every refresh hides any memory dump shown earlier and brings back the request
            // button, so a dump never stays on screen across new data.
            EepromVisible = Visibility.Collapsed;
            EepromButtonVisible = Visibility.Visible;
            RaisePropertyChanged("ShowTier2");
            RaisePropertyChanged("ShowTier3");

            RaisePropertyChanged("HistoricFaults");
            RaisePropertyChanged("FaultsAvail");
            RaisePropertyChanged("NoFaults");
            RaisePropertyChanged("NoAlarms");
            RaisePropertyChanged("AlarmsAvail");
            RaisePropertyChanged("NoLocalAlarms");
            RaisePropertyChanged("LocalAlarmsAvail");
            RaisePropertyChanged("NoRemoteAlarms");
            RaisePropertyChanged("RemoteAlarmsAvail");
            RaisePropertyChanged("NoSelfTests");
            RaisePropertyChanged("SelfTestsAvail");
            RaisePropertyChanged("NoActivations");
            RaisePropertyChanged("ActivationsAvail");
            RaisePropertyChanged("BatteryVoltage");
            RaisePropertyChanged("Faultlist");
            RaisePropertyChanged("ActivationHeader");
            RaisePropertyChanged("DeviceName");
            RaisePropertyChanged("FirmwareText");
            RaisePropertyChanged("BatteryVoltageText");
            RaisePropertyChanged("ManufacturedDateText");
            RaisePropertyChanged("ReflectionThresholdText");
            RaisePropertyChanged("SmokeLevelText");
            RaisePropertyChanged("SmokeThresholdText");
            RaisePropertyChanged("IRCurrentText");

            RaisePropertyChanged("smokeData");
        }

        /// <summary>
        /// Uses the text after the last '[' in the first comma field as a resource key. Unlike
        /// UnitName, a field without '[' gives the whole field as the key rather than throwing.
        /// </summary>
        private string GetDeviceName(ICurrentUnit cunit)
        {
            string type = cunit.CurrentUnitstr.Split(',').First().Split('[').Last();
            return Application.Current.Resources[type].ToString();
        }

        /// <summary>
        /// Rebuilds CurrentFaults from four fault slots on the adaptor: low battery, degraded
        /// chamber, calibration repair and lost calibration. They are checked in that order, which
        /// is the order they appear in the list.
        /// </summary>
        private void SetFaults()
        {
            CurrentFaults = null;

            CurrentFaults = new List<FaultEvent>(); 
            bool fault = false;
            // A slot counts as a fault only when its Name is non-empty and differs from "No
            // Fault". Each such slot adds one FaultEvent with its timestamp as
            // day/month/year-hour:minute:second, a single error with code 0 and localized text,
            // and the slot's own name.
            if (!String.IsNullOrEmpty(this.smokeData.LowBatteryHours.Name) && this.smokeData.LowBatteryHours.Name.Length > 0)
            {
                if (this.smokeData.LowBatteryHours.Name != "No Fault")
                {
                    fault = true;
                    FaultEvent lowBatThrs = new FaultEvent();
                    lowBatThrs.time = this.smokeData.LowBatteryHours.timestampdt.ToString("dd/MM/yyyy-HH:mm:ss");
                    lowBatThrs.errors = new List<error>();
                    lowBatThrs.errors.Add(new error { code = 0, text = Application.Current.Resources["Lowbatthrs"].ToString() });
                    lowBatThrs.name = this.smokeData.LowBatteryHours.Name;
                    CurrentFaults.Add(lowBatThrs);
                }
            }
            if (!String.IsNullOrEmpty(this.smokeData.degradedChamberhours.Name) && this.smokeData.degradedChamberhours.Name.Length > 0)
            {
                if (this.smokeData.degradedChamberhours.Name != "No Fault")
                {
                    fault = true;
                    FaultEvent degradedChamber = new FaultEvent();
                    degradedChamber.time = this.smokeData.degradedChamberhours.timestampdt.ToString("dd/MM/yyyy-HH:mm:ss");
                    degradedChamber.errors = new List<error>();
                    degradedChamber.errors.Add(new error { code = 0, text = Application.Current.Resources["degradedchamberhrs"].ToString() });
                    degradedChamber.name = this.smokeData.degradedChamberhours.Name;
                    CurrentFaults.Add(degradedChamber);
                }
            }
            if (!String.IsNullOrEmpty(this.smokeData.CalibrationRepairHours.Name) && this.smokeData.CalibrationRepairHours.Name.Length > 0)
            {
                if (this.smokeData.CalibrationRepairHours.Name != "No Fault")
                {
                    fault = true;
                    FaultEvent calibrateRepair = new FaultEvent();
                    calibrateRepair.time = this.smokeData.CalibrationRepairHours.timestampdt.ToString("dd/MM/yyyy-HH:mm:ss");
                    calibrateRepair.errors = new List<error>();
                    calibrateRepair.errors.Add(new error { code = 0, text = Application.Current.Resources["CalibrationrepairHours"].ToString() });
                    calibrateRepair.name = this.smokeData.CalibrationRepairHours.Name;
                    CurrentFaults.Add(calibrateRepair);
                }
            }
            if (!String.IsNullOrEmpty(this.smokeData.LostCalibrationHours.Name) && this.smokeData.LostCalibrationHours.Name.Length > 0)
            {
                if (this.smokeData.LostCalibrationHours.Name != "No Fault")
                {
                    fault = true;
                    FaultEvent lostCal = new FaultEvent();
                    lostCal.time = this.smokeData.LostCalibrationHours.timestampdt.ToString("dd/MM/yyyy-HH:mm:ss");
                    lostCal.errors = new List<error>();
                    lostCal.errors.Add(new error { code = 0, text = Application.Current.Resources["LostCalHours"].ToString() });
                    lostCal.name = this.smokeData.LostCalibrationHours.Name;
                    CurrentFaults.Add(lostCal);
                }
            }
            // Any one fault shows both the general and the current fault sections; with no faults
            // both show their empty messages.
            if (fault)
            {
                this.NoFaults = Visibility.Collapsed;
                this.FaultsAvail = Visibility.Visible;
                this.NoCurrentFaults = Visibility.Collapsed;
                this.CurrentFaultsAvail = Visibility.Visible;
            }
            else
            {
                this.NoFaults = Visibility.Visible;
                this.FaultsAvail = Visibility.Collapsed;
                this.NoCurrentFaults = Visibility.Visible;
                this.CurrentFaultsAvail = Visibility.Collapsed;
            }
            // Needed because the CurrentFaults setter does not raise its own name, so without this
            // the view would keep showing the list object it already had.
            RaisePropertyChanged("CurrentFaults");

        }
    }
}

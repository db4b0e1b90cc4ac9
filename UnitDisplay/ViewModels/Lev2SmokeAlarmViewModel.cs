/*
 * Backs a detail screen for one connected alarm by reading everything from the shared ICurrentUnit
 * and ICurrentUser and turning it into bindable lists, labels and Visibility flags.
 * ForcePropertyUpdate does all the work and runs whenever a DataUpdateEvent or LanguageChangeEvent
 * is published. It rebuilds the alarm, self-test and activation lists newest first, resolves
 * localized labels, calls SetFaults to split fault events into the current fault and its history,
 * and then raises change notifications for properties that have no setter. Each list has a pair of
 * flags, so the view shows either the list or its empty message. GetEepromCmd loads the memory
 * dump on demand, and the next refresh hides it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using RalviRen.Services.Communication;
using CurrentUnit;
using System.Collections.ObjectModel;
using System.Windows;
using RalviRen.Events;
using System.Windows.Media.Imaging;
using CurrentUser;
using System.Windows.Documents;
using System.Windows.Input;

namespace UnitDisplay.ViewModels
{
    /// <summary>
    /// Keeps only derived state of its own; unit data, fault collections and tier flags are read
    /// live from cunit and cuser or copied from them on each refresh.
    /// </summary>
    public class Lev2SmokeAlarmViewModel : BindableBase
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced; Cunit and Cuser expose two of them
        /// read-only.
        /// </summary>
        public ICurrentUnit cunit;
        public IEventAggregator ea;
        public ICommsService comms;
        public ICurrentUser cuser;
        public RalviRen.Services.Logger.ILogger log;

        public ICommand GetEepromCmd { get; set; }

        /// <summary>
        /// The EEPROM pair is always set as opposites: every refresh shows the button and hides the
        /// dump, and GetEepromCmd does the reverse.
        /// </summary>
        private Visibility eepromVisible;
        public Visibility EepromVisible
        {
            get { return eepromVisible; }
            set { SetProperty(ref eepromVisible, value); }
        }
        private Visibility eepromButtonVisible;
        public Visibility EepromButtonVisible
        {
            get { return eepromButtonVisible; }
            set { SetProperty(ref eepromButtonVisible, value); }
        }
        /// <summary>
        /// Stays null until GetEepromCmd runs; it is replaced as a whole list, so SetProperty
        /// reports each new dump.
        /// </summary>
        private List<EepromData> hexEEPROM;
        public List<EepromData> HexEEPROM
        {
            get { return hexEEPROM; }
            set { SetProperty(ref hexEEPROM, value); }
        }



        /// <summary>
        /// Copied from cuser on every refresh, so they follow the user's tier only as of the last
        /// DataUpdateEvent or LanguageChangeEvent.
        /// </summary>
        private Visibility showTier2;
        private Visibility showTier3;
        public Visibility ShowTier2
        {
            get { return showTier2; }
            set { SetProperty(ref showTier2, value); }
        }
        public Visibility ShowTier3
        {
            get { return showTier3; }
            set { SetProperty(ref showTier3, value); }
        }
        /// <summary>
        /// Each list on the screen has an Avail flag and a No flag; all of them start Visible, so
        /// before the first refresh the list and its empty message both show.
        /// </summary>
        private Visibility faultsAvail = Visibility.Visible;
        public Visibility FaultsAvail
        {
            get { return faultsAvail; }
            set { SetProperty(ref faultsAvail, value); }
        }

        private Visibility noFaults = Visibility.Visible;
        public Visibility NoFaults
        {
            get { return noFaults; }
            set
            {
                SetProperty(ref noFaults, value);
            }
        }

        private Visibility showBatteryVoltage = Visibility.Visible;
        public Visibility ShowBatteryVoltage
        {
            get { return showBatteryVoltage; }
            set
            {
                SetProperty(ref showBatteryVoltage, value);
            }
        }

        /// <summary>
        /// SetFaults changes this pair only when it finds an event at faultIndex; otherwise both
        /// keep their previous values.
        /// </summary>
        private Visibility currentFaultsAvail = Visibility.Collapsed;
        public Visibility CurrentFaultsAvail
        {
            get { return currentFaultsAvail; }
            set
            {
                SetProperty(ref currentFaultsAvail, value);
            }
        }
        private Visibility noCurrentFaults = Visibility.Visible;
        public Visibility NoCurrentFaults
        {
            get { return noCurrentFaults; }
            set { SetProperty(ref noCurrentFaults, value); }
        }

        /// <summary>
        /// Covers local and remote alarms together: either list having entries makes it Visible,
        /// and only both lists being empty turns it back.
        /// </summary>
        private Visibility alarmsAvail = Visibility.Visible;
        public Visibility AlarmsAvail
        {
            get { return alarmsAvail; }
            set { SetProperty(ref alarmsAvail, value); }
        }

        private Visibility noAlarms = Visibility.Visible;
        public Visibility NoAlarms
        {
            get { return noAlarms; }
            set
            {
                SetProperty(ref noAlarms, value);
            }
        }

        private Visibility localAlarmsAvail = Visibility.Visible;
        public Visibility LocalAlarmsAvail
        {
            get { return localAlarmsAvail; }
            set { SetProperty(ref localAlarmsAvail, value); }
        }

        private Visibility noLocalAlarms = Visibility.Visible;
        public Visibility NoLocalAlarms
        {
            get { return noLocalAlarms; }
            set
            {
                SetProperty(ref noLocalAlarms, value);
            }
        }

        private Visibility remoteAlarmsAvail = Visibility.Visible;
        public Visibility RemoteAlarmsAvail
        {
            get { return remoteAlarmsAvail; }
            set { SetProperty(ref remoteAlarmsAvail, value); }
        }

        private Visibility noRemoteAlarms = Visibility.Visible;
        public Visibility NoRemoteAlarms
        {
            get { return noRemoteAlarms; }
            set
            {
                SetProperty(ref noRemoteAlarms, value);
            }
        }

        private Visibility selfTestsAvail = Visibility.Visible;
        public Visibility SelfTestsAvail
        {
            get { return selfTestsAvail; }
            set { SetProperty(ref selfTestsAvail, value); }
        }

        private Visibility noSelfTests = Visibility.Visible;
        public Visibility NoSelfTests
        {
            get { return noSelfTests; }
            set
            {
                SetProperty(ref noSelfTests, value);
            }
        }

        private Visibility activationsAvail = Visibility.Visible;
        public Visibility ActivationsAvail
        {
            get { return activationsAvail; }
            set { SetProperty(ref activationsAvail, value); }
        }

        private Visibility noActivations = Visibility.Visible;
        public Visibility NoActivations
        {
            get { return noActivations; }
            set
            {
                SetProperty(ref noActivations, value);
            }
        }

        #region BitmapImage //this is for the Unit Picture
        private BitmapImage image;

        public BitmapImage Image
        {
            get { return image; }
            set
            {
                SetProperty(ref image, value);
            }
        }
        #endregion

        /// <summary>
        /// Read straight from cunit on each get with no notification of its own; SerialNumberText
        /// and FirmwareText are built from it.
        /// </summary>
        public CurrentUnit.CurrentUnit.StatusItem StatusData
        {
            get { return cunit.StatusData; }

        }

        public ICurrentUnit Cunit
        {
            get { return cunit; }
        }
        public ICurrentUser Cuser
        {
            get { return cuser; }
        }

        /// <summary>
        /// Set only for unit type codes "1", "2" and "3"; any other code leaves the header from the
        /// previous refresh, which starts out empty.
        /// </summary>
        private string activationHeader = "";
        public string ActivationHeader
        {
            get
            { return activationHeader; }
            set
            { SetProperty(ref activationHeader, value); }
        }

        /// <summary>
        /// Only publishes UpdateReportEvent with no payload; this view model itself redraws only
        /// when a DataUpdateEvent or LanguageChangeEvent arrives.
        /// </summary>
        public ICommand UpdateReports { get; set; }

        private ObservableCollection<CurrentUnit.CurrentUnit.DisplayItem> faultlist = new ObservableCollection<CurrentUnit.CurrentUnit.DisplayItem>();
        public ObservableCollection<CurrentUnit.CurrentUnit.DisplayItem> Faultlist
        {
            get { return faultlist; }
            set { SetProperty(ref faultlist, value); }
        }
        private System.Windows.Threading.DispatcherTimer timeout = new System.Windows.Threading.DispatcherTimer() { Interval = new System.TimeSpan(0, 0, 1) };
        private string _deviceName = "";
        public string DeviceName { get { return _deviceName; } set { _deviceName = value; RaisePropertyChanged("DeviceName"); } }

        /// <summary>
        /// Builds "label : value" from a localized resource on every get; a missing resource key
        /// makes the indexer return null and ToString throw. ForcePropertyUpdate raises this name
        /// explicitly, since there is no setter to do it.
        /// </summary>
        public string SerialNumberText
        {
            get { return string.Format("{0} : {1}", Application.Current.Resources["SerialNo"].ToString(), StatusData.AlarmID); }
        }
        public string FirmwareText
        {
            get { return string.Format("{0} : {1}", Application.Current.Resources["Firmware"].ToString(), StatusData.FirmwareVer); }
        }
        /// <summary>
        /// The three fault collections pass straight through to cunit's ObservableCollections, so
        /// the view tracks their changes without this class raising anything.
        /// </summary>
        public ObservableCollection<CurrentUnit.CurrentUnit.FaultItem> CurrentFaultlistFail
        {
            get { return cunit.CurrentFaultListFail; }
        }
        public ObservableCollection<CurrentUnit.CurrentUnit.FaultItem> CurrentFaultList
        {
            get { return cunit.CurrentFaultList; }
        }
        public ObservableCollection<CurrentUnit.CurrentUnit.FaultItem> CurrentFaultlistPass
        {
            get { return cunit.CurrentFaultListPass; }
        }

        /// <summary>
        /// Puts a decimal point after the first character, takes Length - 2 characters after it,
        /// and appends "V". For example, "372" gives "3" + "." + "7" + "V" = "3.7V", and "3725"
        /// gives "3.72V", so the last character is never included. Values shorter than three
        /// characters give "0" with no unit, and a null value throws.
        /// </summary>
        public string BatteryVoltage
        {
            get
            {
                string voltage = Cunit.BatteryVoltage;
                if (voltage.Length >= 3)
                {
                    return voltage.Substring(0, 1) + "." + voltage.Substring(1, voltage.Length - 2) + "V";
                }
                else
                {
                    return "0";
                }
            }

        }

        /// <summary>
        /// A snapshot of BatteryVoltage with its localized label, rewritten only in
        /// ForcePropertyUpdate.
        /// </summary>
        private string _batteryVoltageText = "";
        public string BatteryVoltageText { get { return _batteryVoltageText; } set { _batteryVoltageText = value; RaisePropertyChanged("BatteryVoltageText"); } }

        private string[] Tier1Alarms = new string[] { "Low Battery", "High Impedance", "Hardware Failure", "Degraded Chamber", "Sensor Fault" };

        /// <summary>
        /// Null until the first refresh; each refresh assigns new lists instead of changing these
        /// in place, so the view learns of the change through the property setters.
        /// </summary>
        private List<CurrentUnit.CurrentUnit.DisplayItem> _localAlarms;
        private List<CurrentUnit.CurrentUnit.DisplayItem> _remoteAlarms;
        private List<DateTime> _selfTests;
        private List<DateTime> _activations;
        private List<FaultEvent> _historicFaults;
        private FaultEvent _currentFault;


        /// <summary>
        /// Does not call ForcePropertyUpdate, so the lists stay null and the flags keep their
        /// defaults until the first DataUpdateEvent or LanguageChangeEvent is published. Both
        /// events share one handler because a language change must also re-read every localized
        /// label.
        /// </summary>
        public Lev2SmokeAlarmViewModel(ICurrentUnit curef, IEventAggregator earef, ICommsService commsref, ICurrentUser cuserref, RalviRen.Services.Logger.ILogger logref)
        {
            cunit = curef;
            ea = earef;
            cuser = cuserref;
            comms = commsref;
            log = logref;
            conversion = new Conversion(curef, logref);


            #region Setting the eventAggregator
            UpdateReports = new DelegateCommand(() => ea.GetEvent<UpdateReportEvent>().Publish());
            ea.GetEvent<DataUpdateEvent>().Subscribe(ForcePropertyUpdate);
            ea.GetEvent<LanguageChangeEvent>().Subscribe(ForcePropertyUpdate);
            // Reads the unit's memory into hex rows and swaps the button for the dump;
            // ForcePropertyUpdate swaps them back, so the dump must be requested again after each
            // refresh.
            GetEepromCmd = new DelegateCommand(() =>
            {
                HexEEPROM = cunit.ConvertByteEepromToHexArray(false);
                EepromButtonVisible = Visibility.Collapsed;
                EepromVisible = Visibility.Visible;
            });

        }
        #endregion

        public List<CurrentUnit.CurrentUnit.DisplayItem> LocalAlarms
        {
            get
            {
                return _localAlarms;
            }
            set
            {
                SetProperty(ref _localAlarms, value);
            }
        }

        public List<CurrentUnit.CurrentUnit.DisplayItem> RemoteAlarms
        {
            get
            {
                return _remoteAlarms;
            }
            set
            {
                SetProperty(ref _remoteAlarms, value);
            }
        }

        /// <summary>
        /// Unlike SetProperty, this setter raises the change every time, even when the same list is
        /// assigned again.
        /// </summary>
        public List<DateTime> SelfTests
        {
            get
            {
                return _selfTests;
            }
            set
            {
                _selfTests = value;
                RaisePropertyChanged("SelfTests");
            }
        }

        public List<DateTime> Activations
        {
            get
            {
                return _activations;
            }
            set
            {
                _activations = value;
                RaisePropertyChanged("Activations");
            }
        }

        /// <summary>
        /// The resource key is "ManufacturedData" as written; a missing key throws when the text is
        /// read.
        /// </summary>
        public string ManufacturedDateText
        {
            get { return string.Format("{0} : {1}", Application.Current.Resources["ManufacturedData"].ToString(), Cunit.ProductionData); }
        }
        /// <summary>
        /// Takes the text before the first comma and then the piece after the first '['. For
        /// example, "A[B,C" gives "A[B" and then "B". It throws IndexOutOfRangeException when that
        /// first piece has no '['. Other members use Last(), which picks a different piece when
        /// there is more than one '['.
        /// </summary>
        public string UnitName
        {
            get
            {
                return cunit.CurrentUnitstr.Split(',').First().Split('[')[1];
            }
        }

        public List<FaultEvent> HistoricFaults
        {
            get
            {
                return _historicFaults;
            }
            set
            {
                _historicFaults = value;
                RaisePropertyChanged("HistoricFaults");
            }
        }

        /// <summary>
        /// SetFaults sets this to the event at position faultIndex, or leaves it null when no event
        /// matches.
        /// </summary>
        public FaultEvent CurrentFault
        {
            get
            {
                return _currentFault;
            }
            set
            {
                SetProperty(ref _currentFault, value);
            }
        }

        public Conversion conversion;
        /// <summary>
        /// Rebuilds the whole screen in a fixed order: header and labels, device name, alarms,
        /// self-tests, activations, faults, image, tier flags and EEPROM state, then change
        /// notifications. Every list is replaced, never edited.
        /// </summary>
        private void ForcePropertyUpdate()
        {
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
            BatteryVoltageText = string.Format("{0} : {1}", Application.Current.Resources["batVolt"].ToString(), BatteryVoltage);
            DeviceName = GetDeviceName(cunit);
            // Compares against the localized resource text, so the battery line is hidden only
            // when this unit's resource value is exactly this string.
            if (DeviceName == "Extreme Temperature Alarm (WETA)")
            {
                ShowBatteryVoltage = Visibility.Collapsed;
            }
            else
            {
                ShowBatteryVoltage = Visibility.Visible;
            }
            // Reset to empty lists first, so the combined empty check below holds even when both
            // filters find nothing.
            LocalAlarms = new List<CurrentUnit.CurrentUnit.DisplayItem>();
            RemoteAlarms = new List<CurrentUnit.CurrentUnit.DisplayItem>();
            // Entries with units "0 ppm" or an unset timestamp (DateTime.MinValue) are dropped as
            // empty slots. The queries are deferred, so they are evaluated once by Count() and
            // again when sorted.
            IEnumerable<CurrentUnit.CurrentUnit.DisplayItem> local = Cunit.LocalAlarms.Where(x => x.units != "0 ppm" && x.timestampdt != DateTime.MinValue);
            IEnumerable<CurrentUnit.CurrentUnit.DisplayItem> remote = Cunit.RemoteAlarms.Where(x => x.units != "0 ppm" && x.timestampdt != DateTime.MinValue);

            if (local.Count() > 0)
            {
                LocalAlarms = local.OrderByDescending(x => x.timestampdt).ToList();
                AlarmsAvail = Visibility.Visible;
                NoAlarms = Visibility.Collapsed;
                LocalAlarmsAvail = Visibility.Visible;
                NoLocalAlarms = Visibility.Collapsed;
            }
            else
            {
                LocalAlarmsAvail = Visibility.Collapsed;
                NoLocalAlarms = Visibility.Visible;
            }
            if (remote.Count() > 0)
            {
                RemoteAlarms = remote.OrderByDescending(x => x.timestampdt).ToList();
                AlarmsAvail = Visibility.Visible;
                NoAlarms = Visibility.Collapsed;
                RemoteAlarmsAvail = Visibility.Visible;
                NoRemoteAlarms = Visibility.Collapsed;
            }
            else
            {
                RemoteAlarmsAvail = Visibility.Collapsed;
                NoRemoteAlarms = Visibility.Visible;
            }
            // For example, two local entries and no remote ones leave AlarmsAvail Visible and
            // NoAlarms Collapsed, while the remote pair shows its empty message.
            if (LocalAlarms.Count == 0 && RemoteAlarms.Count == 0)
            {
                AlarmsAvail = Visibility.Collapsed;
                NoAlarms = Visibility.Visible;
            }


            SelfTests = new List<DateTime>();

            // Only the timestamps are kept, newest first; unlike alarms, no entries are filtered
            // out.
            if (Cunit.SelfTestEvents.Count > 0)
            {
                SelfTests = Cunit.SelfTestEvents.Select(s => s.timestampdt).ToList();
                SelfTests = SelfTests.OrderByDescending(x => x).ToList();
                SelfTestsAvail = Visibility.Visible;
                NoSelfTests = Visibility.Collapsed;
            }
            else
            {
                SelfTestsAvail = Visibility.Collapsed;
                NoSelfTests = Visibility.Visible;
            }

            Activations = new List<DateTime>();

            if (Cunit.DataListLastActivation.Count > 0)
            {
                Activations = Cunit.DataListLastActivation.Select(s => s.timestampdt).ToList();
                Activations = Activations.OrderByDescending(x => x).ToList();
                ActivationsAvail = Visibility.Visible;
                NoActivations = Visibility.Collapsed;
            }
            else
            {
                ActivationsAvail = Visibility.Collapsed;
                NoActivations = Visibility.Visible;
            }

            // SetFaults must run first because it builds HistoricFaults. The sort then replaces
            // that list with a newest-first copy, and the null check covers a unit that has never
            // had fault events.
            SetFaults();
            if (HistoricFaults != null)
            {
                HistoricFaults = HistoricFaults.OrderByDescending(x => x.timestamp).ToList();
            }
            // Uses the unit's own image when cunit has one; otherwise it looks one up by the text
            // after the last '[' in the first comma-separated piece.
            Image = null;
            if (Cunit.Image != null)
            {
                Image = Cunit.Image;
            }
            else
            {
                Image = cunit.GetImage(cunit.CurrentUnitstr.Split(',').First().Split('[').Last());
            }

            ShowTier2 = cuser.ShowTier2;
            ShowTier3 = cuser.ShowTier3;

            EepromVisible = Visibility.Collapsed;
            EepromButtonVisible = Visibility.Visible;

            // Computed properties such as SerialNumberText, BatteryVoltage and
            // ManufacturedDateText have no setter, so these raises are the only way the view
            // learns their new values.
            RaisePropertyChanged("ShowTier2");
            RaisePropertyChanged("ShowTier3");
            RaisePropertyChanged("CurrentFault");
            RaisePropertyChanged("errors");
            RaisePropertyChanged("HistoricFaults");
            RaisePropertyChanged("FaultsAvail");
            RaisePropertyChanged("NoFaults");
            RaisePropertyChanged("NoAlarms");
            RaisePropertyChanged("AlarmsAvail");
            RaisePropertyChanged("NoLocalAlarms");
            RaisePropertyChanged("LocalAlarmsAvail");
            RaisePropertyChanged("NoRemoteAlarms");
            RaisePropertyChanged("RemoteAlarmsAvail");
            RaisePropertyChanged("SelfTests");
            RaisePropertyChanged("NoSelfTests");
            RaisePropertyChanged("SelfTestsAvail");
            RaisePropertyChanged("NoActivations");
            RaisePropertyChanged("ActivationsAvail");
            RaisePropertyChanged("BatteryVoltage");
            RaisePropertyChanged("Faultlist");
            RaisePropertyChanged("ActivationHeader");

            RaisePropertyChanged("DeviceName");
            RaisePropertyChanged("SerialNumberText");
            RaisePropertyChanged("FirmwareText");
            RaisePropertyChanged("BatteryVoltageText");
            RaisePropertyChanged("ManufacturedDateText");
        }

        /// <summary>
        /// Uses the same key as the image lookup; for example, "A[B,C" gives key "B". A key missing
        /// from the application resources makes the indexer return null, and ToString then throws.
        /// </summary>
        private string GetDeviceName(ICurrentUnit cunit)
        {
            string unit = cunit.CurrentUnitstr.Split(',').First().Split('[').Last();
            return Application.Current.Resources[unit].ToString();
        }
        private void SetTierDisplayCurrentFaults()
        {
            #region Tier2
            Faultlist = new ObservableCollection<CurrentUnit.CurrentUnit.DisplayItem>();
            if (cunit.CurrentErrorlist.Count > 0 || cunit.DataListHistoricalFaults.Count > 0)
            {
                cunit.CurrentStatusFlag = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
            }
            else
            {
                cunit.CurrentStatusFlag = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LimeGreen);
            }
            foreach (CurrentUnit.CurrentUnit.FaultItem fault in cunit.CurrentErrorlist)
            {
                CurrentUnit.CurrentUnit.DisplayItem item = new CurrentUnit.CurrentUnit.DisplayItem();
                if (cuser.Tier == "1")
                {
                    if (Array.Exists(Tier1Alarms, element => element == fault.ErrorString))
                    {
                        item.Name = fault.ErrorString;
                        item.contents = "";
                        Faultlist.Add(item);
                    }
                }
                else if (cuser.Tier == "2" || cuser.Tier == "3")
                {
                    item.Name = fault.ErrorString;
                    item.contents = "";
                    Faultlist.Add(item);
                }
            }
            #endregion
        }

        /// <summary>
        /// Walks Faultevents with a 1-based counter. The event whose position equals faultIndex
        /// becomes CurrentFault and is shown even when it has no errors, and every other event with
        /// at least one error goes into the history. For example, with faultIndex "2" and three
        /// events, the second becomes current, and the first and third are added to the history
        /// only if their errors lists are not empty.
        /// </summary>
        private void SetFaults()
        {
            CurrentFault = null;
            // This local is set to true once any event with errors is found, whether current or
            // historic, and it chooses the panel flags below.
            bool anyFaults = false;
            if (Cunit.Faultevents.Count > 0)
            {
                // Replaced only when Faultevents has entries; otherwise HistoricFaults keeps the
                // list from the previous call.
                HistoricFaults = new List<FaultEvent>();
                int i = 1;
                foreach (FaultEvent f in Cunit.Faultevents)
                {
                    // int.Parse runs on every pass and throws FormatException when faultIndex is
                    // not integer text. A faultIndex outside 1 to Count matches nothing, so
                    // CurrentFault stays null.
                    if (int.Parse(Cunit.faultIndex) == i)
                    {
                        foreach (error er in f.errors)
                        {
                            // Writes the looked-up text into the error objects themselves, so
                            // cunit's FaultEvent instances carry it afterwards.
                            er.text = Cunit.GetFaultText(Cunit.CurrentUnitstr.Split(',').First().Split('[').Last(), er.code);
                        }
                        CurrentFault = f;
                        if (f.errors.Count > 0)
                        {
                            NoCurrentFaults = Visibility.Collapsed;
                            CurrentFaultsAvail = Visibility.Visible;
                            anyFaults = true;
                        }
                        else
                        {
                            NoCurrentFaults = Visibility.Visible;
                            CurrentFaultsAvail = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        if (f.errors.Count > 0)
                        {
                            foreach (error er1 in f.errors)
                            {
                                er1.text = Cunit.GetFaultText(Cunit.CurrentUnitstr.Split(',').First().Split('[').Last(), er1.code);
                            }
                            HistoricFaults.Add(f);
                            anyFaults = true;
                        }
                    }
                    i++;
                }
            }

            if (!anyFaults)
            {
                NoFaults = Visibility.Visible;
                FaultsAvail = Visibility.Collapsed;
            }
            else
            {
                NoFaults = Visibility.Collapsed;
                FaultsAvail = Visibility.Visible;
            }

            // Raised again so the view re-reads even when CurrentFault was given the same object
            // as before, which SetProperty would not report.
            RaisePropertyChanged("CurrentFault");
            RaisePropertyChanged("HistoricFaults");
        }
    }
}

/*
 * Builds the display state for a single alarm unit from the shared current-unit object, re-reading
 * it whenever a data-update or language-change event arrives. ForcePropertyUpdate is the one
 * refresh path. It sets activation and alarm lists, faults, image, CO and calibration texts and
 * role tiers in order, then raises change notifications for the computed getters. Most list
 * sections have a pair of Visibility properties, one for the content and one for its empty
 * message, that the refresh keeps opposite. Culture-dependent labels are looked up in application
 * resources on every refresh, so a language change shows on the next event. The memory dump is
 * loaded only through GetEepromCmd.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Prism.Mvvm; //BindableBase
using Prism.Commands; //DelegateCommand
using Prism.Events;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using CurrentUnit; //ICurrentUnit SmokeAdaptor
using CurrentUser; //current user role etc
using RalviRen.Services.Communication;
using RalviRen.Services.Logger;
using RalviRen.Events;
using System.Collections.ObjectModel;

namespace UnitDisplay.ViewModels
{
    /// <summary>
    /// This CO unit ViewModel class
    /// </summary>
    public class COunitViewModel : BindableBase
    {
        #region  VARIABLES //Constructor... + internal variables ********************************

        //constructor
        public ICurrentUnit cunit;
        public IEventAggregator ea;
        public ICommsService comms;
        /// <summary>
        /// Its ShowTier2 and ShowTier3 values are copied into this view model on every refresh, so
        /// a role change shows only after the next event.
        /// </summary>
        public ICurrentUser cuser;
        public ILogger log;



        #endregion

        #region PROPERTIES *****************************************************

        #region  COMMANDS

        /// <summary>
        /// Created in the constructor; it loads the memory dump, and every refresh hides the dump
        /// again and brings back the button.
        /// </summary>
        public ICommand GetEepromCmd { get; set; }

        #endregion



        /// <summary>
        /// Provides data from CurrentUnit's Smoke Adaptor 
        /// Bindings from CO unit model:smokedata.property
        /// </summary>
        public SmokeAdaptor smokeData
        {
            // Read through cunit on every access, so bindings always see the adaptor the current
            // unit holds at that moment.
            get { return cunit.smokeAdaptor; }
        }

        #region EEPROM

        /// <summary>
        /// EepromVisible and EepromButtonVisible are kept opposite: the command shows the dump and
        /// hides the button, and each refresh does the reverse.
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
        /// Filled only by GetEepromCmd; a refresh hides it but does not clear it, so the previous
        /// dump stays until the command runs again.
        /// </summary>
        private List<EepromData> hexEEPROM;

        public List<EepromData> HexEEPROM
        {
            get { return hexEEPROM; }
            set { SetProperty(ref hexEEPROM, value); }
        }
        #endregion

        #region smoke image

        /// <summary>
        /// Set from the unit's cached picture, or looked up by part number when the unit has none.
        /// </summary>
        private BitmapImage image;

        public BitmapImage Image
        {
            get { return image; }
            set { SetProperty(ref image, value); }
        }

        #endregion

        /// <summary>
        /// Provides ICurrentUnit data
        /// </summary>
        public ICurrentUnit Cunit
        {
            get { return cunit; }
        }
        /// <summary>
        /// Provides CurrentUser data
        /// </summary>
        public ICurrentUser Cuser
        {
            get { return cuser; }
        }

        #region -- Visibility --
        /// <summary>
        /// Both tiers are copied from the current user on every refresh instead of being computed
        /// here.
        /// </summary>
        private Visibility showTier2;

        public Visibility ShowTier2
        {
            get { return showTier2; }
            set { SetProperty(ref showTier2, value); }
        }

        private Visibility showTier3;

        public Visibility ShowTier3
        {
            get { return showTier3; }
            set { SetProperty(ref showTier3, value); }
        }
        #endregion

        #region Historic Alarms


        public string UnitName
        {
            get
            {
                // Takes the text after the first '[' in the first comma-separated field, so
                // "X[AB,CD" gives "AB". A field without '[' throws IndexOutOfRangeException.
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

        /// <summary>
        /// property LatestAlarmList  bound to datagid itemsource
        /// </summary>
        public ObservableCollection<CurrentUnit.CurrentUnit.LatestAlarm> LatestAlarmList
        {
            get
            {
                // A new collection copied from LastestAlarms on every read, so each access costs a
                // copy and later changes to the source are not seen through an earlier copy.
                return new ObservableCollection<CurrentUnit.CurrentUnit.LatestAlarm>(Cunit.Co2Type2.LastestAlarms);
            }
        }



        //Battery voltage
        string _batteryVoltageText = "";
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
        //Peak CO

        string _peakCOLabel = "";

        public string PeakCOLabel
        {
            get
            {
                return _peakCOLabel;
            }
            set
            {
                SetProperty(ref _peakCOLabel, value);
            }
        }

        /// <summary>
        /// Created in the constructor; it only publishes UpdateReportEvent, and what happens next
        /// depends on that event's subscribers.
        /// </summary>
        public ICommand UpdateReports { get; set; }

        public string ActivationHeader
        {
            get { return activationHeader; }

            set { SetProperty(ref activationHeader, value); }
        }
        private string activationHeader = "";


        public string BatteryVoltage
        {
            get
            {
                // Inserts a decimal point after the first digit and drops the last character.
                // "365" gives "3" + "." + "6" + "V" = "3.6V", and "3650" gives "3.65V". Text
                // shorter than three characters gives "0" with no unit.
                string voltage = cunit.BatteryVoltage;

                if (voltage.Length >= 3)
                {
                    voltage = voltage.Substring(0, 1) + "." + voltage.Substring(1, voltage.Length - 2) + "V";
                }
                else
                {
                    voltage = "0";
                }

                return voltage;
            }
        }


        string _deviceName = "";
        public string DeviceName
        {
            get
            {
                return _deviceName;
            }
            set
            {
                // Raises a change even when the name is the same, unlike the SetProperty setters.
                _deviceName = value;
                RaisePropertyChanged("DeviceName");
            }
        }
        /// <summary>
        /// Test/Alarms property
        /// </summary>
        List<CurrentUnit.CurrentUnit.DisplayItem> _localAlarms;

        /// <summary>
        /// Assigned twice per refresh: first from the smoke adaptor's alarms, then replaced by
        /// SetAlarms, whose list is the one left shown.
        /// </summary>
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
        /// <summary>
        /// Test/Alarms property
        /// </summary>
        List<CurrentUnit.CurrentUnit.DisplayItem> _remoteAlarms;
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

        public Visibility FaultsAvail
        {
            get { return faultsAvail; }
            set { SetProperty(ref faultsAvail, value); }
        }

        public Visibility NoFaults
        {
            get { return noFaults; }
            set { SetProperty(ref noFaults, value); }
        }
        public Visibility CurrentFaultsAvail
        {
            get { return currentFaultsAvail; }
            set { SetProperty(ref currentFaultsAvail, value); }
        }

        public Visibility NoCurrentFaults
        {
            get { return noCurrentFaults; }
            set { SetProperty(ref noCurrentFaults, value); }
        }

        public Visibility AlarmsAvail
        {
            get { return alarmsAvail; }
            set { SetProperty(ref alarmsAvail, value); }
        }

        public Visibility NoAlarms
        {
            get { return noAlarms; }
            set { SetProperty(ref noAlarms, value); }
        }
        public Visibility LocalAlarmsAvail
        {
            get { return localAlarmsAvail; }
            set { SetProperty(ref localAlarmsAvail, value); }
        }

        public Visibility NoLocalAlarms
        {
            get { return noLocalAlarms; }
            set { SetProperty(ref noLocalAlarms, value); }
        }
        public Visibility RemoteAlarmsAvail
        {
            get { return remoteAlarmsAvail; }
            set { SetProperty(ref remoteAlarmsAvail, value); }
        }

        public Visibility NoRemoteAlarms
        {
            get { return noRemoteAlarms; }
            set { SetProperty(ref noRemoteAlarms, value); }
        }
        public Visibility SelfTestsAvail
        {
            get { return selfTestsAvail; }
            set { SetProperty(ref selfTestsAvail, value); }
        }

        public Visibility NoSelfTests
        {
            get { return noSelfTests; }
            set { SetProperty(ref noSelfTests, value); }
        }
        public Visibility ActivationsAvail
        {
            get { return activationsAvail; }
            set { SetProperty(ref activationsAvail, value); }
        }

        public Visibility NoActivations
        {
            get { return noActivations; }
            set { SetProperty(ref noActivations, value); }
        }

        /// <summary>
        /// Before the first refresh both members of most pairs are Visible. Only the current-fault
        /// content starts collapsed.
        /// </summary>
        Visibility faultsAvail = Visibility.Visible;
        Visibility noFaults = Visibility.Visible;
        Visibility currentFaultsAvail = Visibility.Collapsed;
        Visibility noCurrentFaults = Visibility.Visible;
        Visibility alarmsAvail = Visibility.Visible;
        Visibility noAlarms = Visibility.Visible;
        Visibility localAlarmsAvail = Visibility.Visible;
        Visibility noLocalAlarms = Visibility.Visible;
        Visibility remoteAlarmsAvail = Visibility.Visible;
        Visibility noRemoteAlarms = Visibility.Visible;
        Visibility selfTestsAvail = Visibility.Visible;
        Visibility noSelfTests = Visibility.Visible;
        Visibility activationsAvail = Visibility.Visible;
        Visibility noActivations = Visibility.Visible;

        /// <summary>
        /// Test/Alarms property
        /// </summary>
        List<CurrentUnit.CurrentUnit.DisplayItem> _selfTests;
        public List<CurrentUnit.CurrentUnit.DisplayItem> SelfTests
        {
            get
            {
                return _selfTests;
            }
            set
            {
                // Raises a change on every assignment, even when the same list is set again.
                _selfTests = value;
                RaisePropertyChanged("SelfTests");
            }
        }


        List<FaultEvent> _historicFaults;
        /// <summary>
        /// Property HistoricFaults  bound to datagid itemsource
        /// </summary>
        public List<FaultEvent> HistoricFaults
        {
            get
            {
                return _historicFaults;
            }
            set
            {
                SetProperty(ref _historicFaults, value);
            }
        }

        /// <summary>
        /// //CurrentFault
        /// </summary>
        FaultEvent _currentFault;
        /// <summary>
        /// Set to null at the start of SetFaults, and stays null when no fault event matches the
        /// unit's fault index.
        /// </summary>
        public FaultEvent CurrentFault
        {
            get { return _currentFault; }
            set { SetProperty(ref _currentFault, value); }
        }
        /// <summary>
        /// Test/Alarms property
        /// </summary>
        List<System.DateTime> _activations;
        public List<System.DateTime> Activations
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
        /// Property Faultlist  bound to datagid itemsource
        /// </summary>
        ObservableCollection<CurrentUnit.CurrentUnit.DisplayItem> faultlist = new ObservableCollection<CurrentUnit.CurrentUnit.DisplayItem>();
        public ObservableCollection<CurrentUnit.CurrentUnit.DisplayItem> Faultlist
        {
            get { return faultlist; }
            set { SetProperty(ref faultlist, value); }
        }



        /// <summary>
        /// Rebuilds LocalAlarms from the CO data's latest alarms, newest first, and sets the alarm
        /// visibility pairs to match.
        /// </summary>
        private void SetAlarms()
        {

            LocalAlarms = new List<CurrentUnit.CurrentUnit.DisplayItem>();

            // Each read of LatestAlarmList makes a new copy, so this count reflects the source at
            // this moment.
            if (LatestAlarmList.Count > 0)
            {
                foreach (var alarm in Cunit.Co2Type2.LastestAlarms)
                {
                    // Items are added after LocalAlarms was already assigned, and adding raises no
                    // notification. The reassignment below is what makes the view see them.
                    LocalAlarms.Add(new CurrentUnit.CurrentUnit.DisplayItem() { timestampdt = alarm.timestampdt, Name = alarm.AlarmValue });
                }

                // Sorted by timestamp descending, so the newest alarm comes first.
                LocalAlarms = LocalAlarms.OrderByDescending(x => x.timestampdt).ToList();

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

            // The overall alarm pair is collapsed only when the final list is empty. A non-empty
            // list leaves AlarmsAvail as set above or by the earlier refresh step.
            if (LocalAlarms.Count == 0)
            {
                AlarmsAvail = Visibility.Collapsed;
                NoAlarms = Visibility.Visible;
            }
        }

        /// <summary>
        /// Uses the text after the last '[' in the first comma-separated field as a resource key,
        /// so "X[AB,CD" looks up "AB". A missing key makes the indexer return null and ToString
        /// throw.
        /// </summary>
        private string GetDeviceName(ICurrentUnit cunit)
        {
            string unit;
            string[] words = cunit.CurrentUnitstr.Split(',');
            unit = words.First().Split('[').Last();
            return Application.Current.Resources[unit].ToString();
        }

        /// <summary>
        /// Splits the unit's fault events into the current one, chosen by position, and a historic
        /// list. It fills each error's text from its code, then sets both visibility pairs.
        /// </summary>
        private void SetFaults()
        {
            // Cleared first, so a fault index that matches no event leaves no current fault shown.
            CurrentFault = null;
            NoCurrentFaults = Visibility.Visible;
            CurrentFaultsAvail = Visibility.Collapsed;
            bool anyfaults = false;

            // HistoricFaults is only replaced inside this branch. With no events it keeps whatever
            // list the previous refresh left.
            if (Cunit.Faultevents.Count > 0)
            {
                HistoricFaults = new List<FaultEvent>();

                int fcount = 1;
                // update
                foreach (FaultEvent fe in Cunit.Faultevents)
                {
                    // faultIndex is treated as a 1-based position in Faultevents. With index "2"
                    // and three events, the second is current and the others are historic
                    // candidates. Text that isn't an integer throws FormatException.
                    if (Int32.Parse(Cunit.faultIndex) == fcount)
                    {
                        foreach (error fault in fe.errors)
                        {
                            // The part number (the text after the last '[' of the first field)
                            // selects the fault text table used for each code.
                            string unit = Cunit.CurrentUnitstr.Split(',').First().Split('[').Last();
                            fault.text = Cunit.GetFaultText(unit, fault.code);
                        }
                        // The matching event becomes current even when it has no errors. It then
                        // only switches the current-fault pair to its empty message.
                        CurrentFault = fe;

                        if (fe.errors.Count > 0)
                        {
                            NoCurrentFaults = Visibility.Collapsed;
                            CurrentFaultsAvail = Visibility.Visible;
                            anyfaults = true;
                        }
                        else
                        {

                            NoCurrentFaults = Visibility.Visible;
                            CurrentFaultsAvail = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        // Historic events without errors are left out, so they neither appear nor
                        // count toward anyfaults.
                        if (fe.errors.Count > 0)
                        {
                            foreach (error fault in fe.errors)
                            {
                                string unit = Cunit.CurrentUnitstr.Split(',').First().Split('[').Last();
                                fault.text = Cunit.GetFaultText(unit, fault.code);
                            }
                            HistoricFaults.Add(fe);
                            anyfaults = true;
                        }
                    }

                    fcount++;
                }
            }

            // anyfaults is true when the current event or any historic event has at least one
            // error.
            if (!anyfaults)
            {
                NoFaults = Visibility.Visible;
                FaultsAvail = Visibility.Collapsed;
            }
            else
            {
                NoFaults = Visibility.Collapsed;
                FaultsAvail = Visibility.Visible;
            }

            // Needed because HistoricFaults.Add and the text changes on errors raise no
            // notification of their own.
            RaisePropertyChanged("CurrentFault");
            RaisePropertyChanged("HistoricFaults");
        }

        #region device data
        public string FirmwareText
        {
            get
            {
                // Getter-only, so it updates only when FirmwareText is raised by name in
                // ForcePropertyUpdate.
                return string.Format("{0} : {1}", Application.Current.Resources["Firmware"].ToString(), StatusData.FirmwareVer);
            }
        }
        string _rawCOText;

        public string RawCOText
        {
            get { return _rawCOText; }
            set { SetProperty(ref _rawCOText, value); }
        }
        string _coCalibText;

        public string COCalibText
        {
            get { return _coCalibText; }
            set { SetProperty(ref _coCalibText, value); }
        }

        string _diodeCalibText;

        public string DiodeCalibText
        {
            get { return _diodeCalibText; }
            set { SetProperty(ref _diodeCalibText, value); }
        }
        string _currentCOText;

        public string CurrentCOText
        {
            get { return _currentCOText; }
            set { SetProperty(ref _currentCOText, value); }
        }
        public string TemperatureText
        {
            get
            {
                // Shows the CO data's temperature as it is, with a °C suffix and a localized
                // label.
                return string.Format("{0} : {1}°C", Application.Current.Resources["Temp"].ToString(), CunitCO2.Temperature);
            }
        }
        public string BatteryText
        {
            get
            {
                // Shows the raw BatteryVoltage text with "V" appended. Unlike BatteryVoltage, it
                // inserts no decimal point.
                return string.Format("{0} : {1}V", Application.Current.Resources["batt"].ToString(), Cunit.BatteryVoltage);
            }
        }
        public string ManufacturedDateText
        {
            get
            {
                return string.Format("{0} : {1}", Application.Current.Resources["ManufacturedData"].ToString(), Cunit.ProductionData);
            }
        }
        #endregion

        Visibility gen1ExtenedVisible = Visibility.Visible;

        public Visibility Gen1ExtenedVisible
        {
            get { return gen1ExtenedVisible; }
            set { SetProperty(ref gen1ExtenedVisible, value); }
        }



        #region view properties
        /// <summary>
        /// Provides CurrentUnit status data
        /// </summary>
        public CurrentUnit.CurrentUnit.StatusItem StatusData
        {
            get
            {
                return Cunit.StatusData;
            }
        }
        /// <summary>
        /// Provides ICO2type2 data
        /// </summary>
        public ICO2type2 CunitCO2
        {
            get { return Cunit.Co2Type2; }
        }

        #endregion

        #endregion

        #endregion

        #region CONSTRUCTOR **************************************************

        /// <summary>
        /// Only stores the services and wires commands and subscriptions. No refresh runs here, so
        /// the screen shows defaults until the first DataUpdateEvent or LanguageChangeEvent.
        /// </summary>
        public COunitViewModel(ICurrentUnit curef, IEventAggregator earef, ICommsService commsref, ICurrentUser cuserref, ILogger logref)
        {
            cunit = curef; //parent unit for data
            ea = earef;
            cuser = cuserref;
            comms = commsref;
            log = logref;

            UpdateReports = new DelegateCommand(() =>
            {
                // Publishes with no payload. This view model is not subscribed to this event.
                ea.GetEvent<UpdateReportEvent>().Publish();
            });

            // The same handler serves data and language changes, because a full refresh re-reads
            // every localized label.
            ea.GetEvent<DataUpdateEvent>().Subscribe(ForcePropertyUpdate);
            ea.GetEvent<LanguageChangeEvent>().Subscribe(ForcePropertyUpdate);
            GetEepromCmd = new DelegateCommand(() =>
            {
                // Passes false to the converter, then swaps the button for the dump.
                HexEEPROM = cunit.ConvertByteEepromToHexArray(false);
                EepromButtonVisible = Visibility.Collapsed;
                EepromVisible = Visibility.Visible;
            });
        }


        #endregion

        #region METHODS


        /// <summary>
        /// The one refresh path. Each step writes its bound properties from cunit, and the end
        /// raises change notifications for getter-only properties that SetProperty never covers.
        /// </summary>
        void ForcePropertyUpdate()
        {
            // Picks the activation header by unit type. A type other than "1", "2" or "3" keeps
            // the previous header.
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


            // update unit name
            DeviceName = GetDeviceName(cunit);

            //update test/alarms
            LocalAlarms = new List<CurrentUnit.CurrentUnit.DisplayItem>();
            if (smokeData.Alarms.Count > 0)
            {
                // Sorted newest first. SetAlarms replaces this list later in the same refresh.
                LocalAlarms = smokeData.Alarms.OrderByDescending(x => x.timestampdt).ToList();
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

            if (LocalAlarms.Count == 0)
            {
                AlarmsAvail = Visibility.Collapsed;
                NoAlarms = Visibility.Visible;
            }

            // activation
            Activations = new List<DateTime>();
            // The list is replaced, never changed in place, so the Activations setter raises a
            // change each time.
            if (Cunit.DataListLastActivation.Count > 0)
            {
                // Keeps only the timestamps, sorted newest first in the next step.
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

            // The extended section is shown only for this exact unit id and hidden for all others.
            if (Cunit.CurrentUnitMap.id_node.InnerText == "21041")
            {
                Gen1ExtenedVisible = Visibility.Visible;
            }
            else
            {
                Gen1ExtenedVisible = Visibility.Collapsed;
            }

            //faults
            SetFaults();

            //alarm log
            SetAlarms();

            // Sorts the list SetFaults built, newest first. The null check covers a unit that has
            // never had fault events.
            if (HistoricFaults != null)
            {
                HistoricFaults = HistoricFaults.OrderByDescending(x => x.timestamp).ToList();
            }

            // Cleared first so that setting the same image object again still raises a change,
            // since SetProperty skips equal values.
            Image = null;
            if (Cunit.Image != null)
            {
                Image = Cunit.Image;
            }
            else
            {
                string unitPartNumber = cunit.CurrentUnitstr.Split(',').First().Split('[').Last();
                Image = cunit.GetImage(unitPartNumber);
            }


            // Compares the text after the first '[' in the first field with "CO-9D" to choose that
            // model's peak label. It throws like UnitName when there is no '['.
            if (Cunit.CurrentUnitstr.Split(',')[0].Split('[')[1] == "CO-9D")
            {
                PeakCOLabel = Application.Current.Resources["PeakCO9D"].ToString();
            }
            else
            {
                PeakCOLabel = Application.Current.Resources["PeakCO"].ToString();
            }

            // Blanked before being set so that a refresh with the same text still raises a change,
            // for example when only the language resources changed.
            RawCOText = "";
            CurrentCOText = "";
            RawCOText = string.Format("{0} : {1}", Application.Current.Resources["Todaypeak"].ToString(), CunitCO2.RawCO);
            CurrentCOText = string.Format("{0} : {1}", Application.Current.Resources["BackupPeak"].ToString(), CunitCO2.CurrentCO);
            COCalibText = string.Format("{0} : {1}", Application.Current.Resources["COcalib"].ToString(), CunitCO2.COcalib);
            DiodeCalibText = string.Format("{0} : {1}", Application.Current.Resources["DiodeCalib"].ToString(), CunitCO2.DiodeCalib);


            //visibility
            ShowTier2 = cuser.ShowTier2;
            // Tier visibility comes straight from the user service, so a role change shows on the
            // next refresh.
            ShowTier3 = cuser.ShowTier3;

            // Every refresh hides the memory dump and brings back its button, so the dump must be
            // requested again after new data.
            EepromVisible = Visibility.Collapsed;
            EepromButtonVisible = Visibility.Visible;

            
            RaisePropertyChanged("ShowTier2");
            RaisePropertyChanged("ShowTier3");


            //refresh?
            RaisePropertyChanged("COCalibText");
            RaisePropertyChanged("DiodeCalibText");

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
            RaisePropertyChanged("NoSelfTests");
            RaisePropertyChanged("SelfTestsAvail");
            RaisePropertyChanged("NoActivations");
            RaisePropertyChanged("ActivationsAvail");
            // Getter-only properties such as BatteryVoltage, FirmwareText, TemperatureText and
            // StatusData have no setter to notify, so they are raised here by name. Properties set
            // through SetProperty have already notified.
            RaisePropertyChanged("BatteryVoltage");
            RaisePropertyChanged("Faultlist");
            RaisePropertyChanged("ActivationHeader");
            RaisePropertyChanged("DeviceName");
            RaisePropertyChanged("FirmwareText");
            RaisePropertyChanged("BatteryText");
            RaisePropertyChanged("RawCOText");
            RaisePropertyChanged("FirmwareText");
            RaisePropertyChanged("CurrentCOText");
            RaisePropertyChanged("TemperatureText");
            RaisePropertyChanged("ManufacturedDateText");

            RaisePropertyChanged("StatusData");
            RaisePropertyChanged("faultlist");
            RaisePropertyChanged("cunit");

            RaisePropertyChanged("CunitCO2");
            RaisePropertyChanged("cuser");

            RaisePropertyChanged("ShowTier2");
            RaisePropertyChanged("ShowTier3");
        }
        #endregion
    }
}

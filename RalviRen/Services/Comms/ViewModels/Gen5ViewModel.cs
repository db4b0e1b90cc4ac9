/*
 * Turns the shared Gen5 results object into display strings, newest-first lists and paired
 * Visibility flags for the diagnostics view. The constructor subscribes update to DataUpdateEvent.
 * Each time the event is published, update reloads the detector image and battery text. For units
 * whose comms node reads "5", it also pairs alarm and fault timestamps with their values, decodes
 * fault words through ConvertFault and rebuilds the flag text, writing these derived lists back
 * into the shared results object. Most getters read gen5results directly on every access, so
 * update raises their change notifications by name after the data changes. The EEPROM hex dump is
 * loaded only on command and is hidden again on every update.
 */
using CurrentUnit;
using CurrentUser;
using RalviRen.Events;
using RalviRen.Services.Comms.Classes;
using RalviRen.Services.Comms.Interfaces;
using RalviRen.Services.Logger;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RalviRen.Services.Comms.ViewModels
{
    public class Gen5ViewModel : BindableBase
     
    {
        /// <summary>
        /// These are injected through the constructor. gen5results is the shared results object,
        /// and update writes derived lists (Faultevents, HistoricFaults, FunctionFlagsText,
        /// CurrentFault) back into it, so other readers of that object see them too.
        /// </summary>
        ICurrentUser cuser;
        ICurrentUnit cunit;
        public IGen5Results gen5results;
        IEventAggregator ea;
        ILogger log;
        /// <summary>
        /// Assigned once in the constructor; it loads the EEPROM dump only when invoked.
        /// </summary>
        public ICommand GetEepromCmd { get; set; }
        public ICurrentUser Cuser
        {
            get { return cuser; }
        }

        #region Visibility Properties
        /// <summary>
        /// update always collapses the dump and shows the button, so a dump loaded for earlier data
        /// disappears as soon as new data arrives.
        /// </summary>
        Visibility eepromVisible;
        public Visibility EepromVisible
        {
            get { return eepromVisible; }
            set { SetProperty(ref eepromVisible, value); }
        }

        Visibility eepromButtonVisible;
        public Visibility EepromButtonVisible
        {
            get { return eepromButtonVisible; }
            set { SetProperty(ref eepromButtonVisible, value); }
        }
        
        /// <summary>
        /// Stays null until GetEepromCmd first runs, and keeps the last dump afterwards even while
        /// hidden.
        /// </summary>
        List<EepromData> hexEEPROM;
        public List<EepromData> HexEEPROM
        {
            get { return hexEEPROM; }
            set { SetProperty(ref hexEEPROM, value); }
        }

        /// <summary>
        /// Copied from the current user on every update.
        /// </summary>
        Visibility showTier2;
        public Visibility ShowTier2
        {
            get { return showTier2; }
            set { SetProperty(ref showTier2, value); }
        }

        Visibility showTier3;
        public Visibility ShowTier3
        {
            get { return showTier3; }
            set { SetProperty(ref showTier3, value); }
        }

        /// <summary>
        /// Each Avail/No pair is set to opposite values by the merge methods. A pair keeps its
        /// previous values whenever its merge method does not reach the assignment, as with alarms
        /// when either input list is empty.
        /// </summary>
        Visibility alarmsAvail=Visibility.Visible;
        public Visibility AlarmsAvail
        {
            get { return alarmsAvail; }
            set { SetProperty(ref alarmsAvail, value); }
        }

        Visibility noAlarms = Visibility.Visible;
        public Visibility NoAlarms
        {
            get { return noAlarms; }
            set { SetProperty(ref noAlarms, value); }
        }
        
        Visibility selfTestsAvail = Visibility.Visible;
        public Visibility SelfTestsAvail
        {
            get { return selfTestsAvail; }
            set { SetProperty(ref selfTestsAvail, value); }
        }

        Visibility noSelfTests = Visibility.Visible;
        public Visibility NoSelfTests
        {
            get { return noSelfTests; }
            set { SetProperty(ref noSelfTests, value); }
        }

        Visibility faultsAvail = Visibility.Visible;
        public Visibility FaultsAvail
        {
            get { return faultsAvail; }
            set { SetProperty(ref faultsAvail, value); }
        }

        Visibility noFlags = Visibility.Visible;
        public Visibility NoFlags
        {
            get { return noFlags; }
            set { SetProperty(ref noFlags, value); }
        }

        Visibility flagsAvail = Visibility.Visible;
        public Visibility FlagsAvail
        {
            get { return flagsAvail; }
            set { SetProperty(ref flagsAvail, value); }
        }

        Visibility noFaults = Visibility.Visible;
        public Visibility NoFaults
        {
            get { return noFaults; }
            set { SetProperty(ref noFaults, value); }
        }

        /// <summary>
        /// Unlike the other Avail flags, this one starts Collapsed, so no current-fault panel shows
        /// before the first fault merge.
        /// </summary>
        Visibility currentFaultsAvail = Visibility.Collapsed;
        public Visibility CurrentFaultsAvail
        {
            get { return currentFaultsAvail; }
            set { SetProperty(ref currentFaultsAvail, value); }
        }

        Visibility noCurrentFaults = Visibility.Visible;
        public Visibility NoCurrentFaults
        {
            get { return noCurrentFaults; }
            set { SetProperty(ref noCurrentFaults, value); }
        }

        #endregion

        /// <summary>
        /// Every read replaces selfTestTime with a newest-first copy. Bindings through Results
        /// therefore always see descending order, and the list reference changes on each access.
        /// </summary>
        public IGen5Results Results
        {
            get
            {
                if (gen5results.selfTestTime != null)
                gen5results.selfTestTime = gen5results.selfTestTime.OrderByDescending(x => x).ToList<DateTime>();
                return gen5results;
            }
        }

        public string ReflectTHreshPrim
        {
            get { return gen5results.calibPrimary.ReflectionTHreshold.ToString(); }
        }

        /// <summary>
        /// The label comes from application resources. A missing key returns null, and calling
        /// ToString on it throws.
        /// </summary>
        public string SerialNumberText { get { return $"{Application.Current.Resources["SerialNo"].ToString()} : {Results.DeviceID}"; } }
        public string ManufacturedDateText { get { return $"{Application.Current.Resources["ManufacturedData"].ToString()} : {DateManuf}"; } }
        /// <summary>
        /// Set by update only after FindMinBatteryLev has run; the setter raises its own change
        /// notification.
        /// </summary>
        public string _batteryVoltageText = "";
        public string BatteryVoltageText
        {
            get { return _batteryVoltageText; }
            set { _batteryVoltageText = value; RaisePropertyChanged("BatteryVoltageText"); }
        }

        /// <summary>
        /// Set from GetDeviceName at the end of each update.
        /// </summary>
        public string _deviceName = "";
        public string DeviceName
        {
            get { return _deviceName; }
            set { _deviceName = value; RaisePropertyChanged("DeviceName"); }
        }
        public string FirmwareText { get { return $"{Application.Current.Resources["Firmware"].ToString()} : {Results.Firmware}"; } }
        public string SANumText { get { return $"{Application.Current.Resources["SANum"].ToString()} : {Results.SANum}"; } }

        public string TempCalPrim
        {
            get { return gen5results.calibPrimary.TemperataureValue.ToString(); }
        }

        public string HumidCalPrim
        {
            get { return gen5results.calibPrimary.HumidityValue.ToString(); }
        }

        public string COCalValPrim
        {
            get { return gen5results.calibPrimary.COcalibrationValue.ToString(); }
        }

        public string COCFPrim
        {
            get { return gen5results.calibPrimary.COCF.ToString(); }
        }

        public string SmokeTHreshPrim
        {
            get { return gen5results.calibPrimary.SmokeTreshold.ToString(); }
        }

        public string COVarThreshPrim
        {
            get { return gen5results.calibPrimary.COVarienceThreshold.ToString(); }
        }


        public string LowBattThreshPrim
        {
            get { return gen5results.calibPrimary.LowBatteryThreshold.ToString(); }
        }

        public string FirstActivation
        {
            get { return gen5results.firstActivationTIime; }
        }

        public List<DateTime> LastActivation
        {
            get { return gen5results.lastActivations.OrderByDescending(x => x).ToList<DateTime>(); }
        }

        /// <summary>
        /// COVariance and AverageCO both append the ppm unit to the stored value.
        /// </summary>
        public string COVariance
        {
            get { return $"{gen5results.COVariance} ppm"; }
        }

        public string ReflectTHreshSec
        {
            get { return gen5results.calibSecondary.ReflectionTHreshold.ToString(); }
        }

        public string TempCalSec
        {
            get { return gen5results.calibSecondary.TemperataureValue.ToString(); }
        }

        public string HumidCalSec
        {
            get { return gen5results.calibSecondary.HumidityValue.ToString(); }
        }

        public string COCalValSec
        {
            get { return gen5results.calibSecondary.COcalibrationValue.ToString(); }
        }

        public string COCFSec
        {
            get { return gen5results.calibSecondary.COCF.ToString(); }
        }

        public string SmokeTHreshSec
        {
            get { return gen5results.calibSecondary.SmokeTreshold.ToString(); }
        }

        public string COVarThreshSec
        {
            get { return gen5results.calibSecondary.COVarienceThreshold.ToString(); }
        }


        public string LowBattThreshSec
        {
            get { return gen5results.calibSecondary.LowBatteryThreshold.ToString(); }
        }
        public string AverageCO
        {
            get { return $"{gen5results.averageCO} ppm";}
        }
        /// <summary>
        /// Returns whatever list MergeFaultCodeAndTime last assigned. That method replaces the list
        /// with a sorted copy rather than changing it in place.
        /// </summary>
        public List<FaultEvents> FaultEvents
        {
            get { return gen5results.Faultevents; }
        }
        public List<string> FunctionFlagsText
        {
            get {return gen5results.FunctionFlagsText; }
        }
        public List<FaultEvents> HistoricFaults
        {
            get { return gen5results.HistoricFaults; }
        }
        public FaultEvents CurrentFault
        {
            get { return gen5results.CurrentFault; }
        }
        /// <summary>
        /// Treats averageTemp as digits with two before the decimal point, so "2150" becomes "21.50
        /// °C". Strings shorter than four characters display as empty.
        /// </summary>
        public string AverageTemp
        {
            get {
                if (gen5results.averageTemp.Length < 4)
                    return "";
                return $"{gen5results.averageTemp.Insert(2, ".")} °C";
            }
        }

        public string AverageHumid
        {
            get { return $"{gen5results.averageHum}%";}
        }

        /// <summary>
        /// The manufacture timestamp doubles as the marker for empty alarm and fault slots: both
        /// merge methods skip entries equal to it.
        /// </summary>
        public string DateManuf
        {
            get { return gen5results.dateTimeManuf; }
        }

        public string AlarmEventCount
        {
            get { return gen5results.alarmEventCount; }
        }
        /// <summary>
        /// The getters dereference gen5results directly, so gen5resultsref must be non-null before
        /// any binding reads them.
        /// </summary>
        public Gen5ViewModel(IGen5Results gen5resultsref ,IEventAggregator earef, ICurrentUser curef, ICurrentUnit cunitref, ILogger logref)
        {
            log = logref;
            ea = earef;
            cuser = curef;
            cunit = cunitref;
                gen5results = gen5resultsref;
                // With Prism's default subscription options, update runs on the thread that
                // publishes the event.
                ea.GetEvent<DataUpdateEvent>().Subscribe(update);

            // Converts the EEPROM with the argument true, then swaps the button for the dump
            // table. update swaps both flags back.
            GetEepromCmd = new DelegateCommand(() =>
            {
                HexEEPROM = cunit.ConvertByteEepromToHexArray(true);
                EepromButtonVisible = Visibility.Collapsed;
                EepromVisible = Visibility.Visible;
            });
        }

        /// <summary>
        /// Rebuilds every derived value after new device data arrives. If any step throws, the
        /// remaining steps and notifications are skipped; the catch logs the exception and keeps it
        /// inside this method.
        /// </summary>
        void update()
        {
            try
            {
                // Uses the unit's own image when it has one. Otherwise it looks one up by the
                // model key: the text before the first comma and after the last '[' of
                // CurrentUnitstr, so "x[Abc,y" gives "Abc". The same key names the device and
                // selects fault texts.
                if (Cunit.Image != null)
                    Image = Cunit.Image;
                else
                    Image = cunit.GetImage(cunit.CurrentUnitstr.Split(new char[] { ',' }).First().Split(new char[] { '[' }).Last());

                ShowTier2 = cuser.ShowTier2;

                ShowTier3 = cuser.ShowTier3;

                RaisePropertyChanged("ShowTier2");
                RaisePropertyChanged("ShowTier3");
                RaisePropertyChanged("image");
                RaisePropertyChanged("ReflectTHreshPrim");
                RaisePropertyChanged("SmokeTHreshPrim");
                RaisePropertyChanged("TempCalPrim");
                RaisePropertyChanged("HumidCalPrim");
                RaisePropertyChanged("COVarThreshPrim");
                RaisePropertyChanged("COCalValPrim");
                RaisePropertyChanged("LowBattThreshPrim");

                RaisePropertyChanged("ReflectTHreshSec");
                RaisePropertyChanged("SmokeTHreshSec");
                RaisePropertyChanged("TempCalSec");
                RaisePropertyChanged("HumidCalSec");
                RaisePropertyChanged("COVarThreshSec");
                RaisePropertyChanged("COCalValSec");
                RaisePropertyChanged("LowBattThreshSec");

                RaisePropertyChanged("AverageCO");
                RaisePropertyChanged("AverageHumid");
                RaisePropertyChanged("AverageTemp");

                // Sets MinBatteryVoltage before its change is raised. FindLatestBatteryLev then
                // supplies the header text.
                FindMinBatteryLev();
                RaisePropertyChanged("MinBatteryVoltage");
                RaisePropertyChanged("ShowTier2");
                RaisePropertyChanged("ShowTier3");
                
                BatteryVoltageText = $"{Application.Current.Resources["batVolt"].ToString()} : {FindLatestBatteryLev()}";
                RaisePropertyChanged("BatteryVoltageText");
                RaisePropertyChanged("SerialNumberText");
                RaisePropertyChanged("ManufacturedDateText");
                RaisePropertyChanged("FirmwareText");
                RaisePropertyChanged("SANumText");

                // Alarm, fault and flag lists are rebuilt only when the unit map's comms node text
                // is "5"; otherwise they keep their earlier contents. Alarms must be merged before
                // faults, because MergeFaultCodeAndTime sorts Alarms.
                if (cunit.CurrentUnitMap.comms_node.InnerText == "5")
                {
                    MergeLatestAlarmsWithTime(gen5results.alarmTimes, gen5results.alarmValues);

                    MergeFaultCodeAndTime(gen5results.faultTImes, gen5results.faultWord);
                    // Assigning a new collection makes the setter raise the change.
                    functionFlags = new ObservableCollection<FunctionalityFlags>(gen5results.FunctionFlags ?? new List<FunctionalityFlags>());
                    if (gen5results.selfTestTime != null)
                        gen5results.selfTestTime = gen5results.selfTestTime.OrderByDescending(x => x).ToList<DateTime>();

                    if (gen5results.lastActivations != null)
                        gen5results.lastActivations = gen5results.lastActivations.OrderByDescending(x => x).ToList<DateTime>();

                    // Rebuilt from resource strings keyed by each flag's enum name. Every name
                    // must exist as a resource key, because a missing one returns null and
                    // ToString on it throws.
                    gen5results.FunctionFlagsText = new List<string>();
                    if (gen5results.FunctionFlags != null && gen5results.FunctionFlags.Count > 0)
                    {
                        foreach (FunctionalityFlags fnflag in gen5results.FunctionFlags)
                        {
                            gen5results.FunctionFlagsText.Add(Application.Current.Resources[fnflag.ToString()].ToString());
                        }
                        FlagsAvail = Visibility.Visible;
                        NoFlags = Visibility.Collapsed;
                    }
                    else
                    {
                        FlagsAvail = Visibility.Collapsed;
                        NoFlags = Visibility.Visible;
                    }
                }
                // Resetting the EEPROM flags here hides any dump loaded for the previous data.
                DeviceName = GetDeviceName(cunit);
                EepromVisible = Visibility.Collapsed;
                EepromButtonVisible = Visibility.Visible;
                // These names cover values read straight from gen5results, which have no setter to
                // raise a change on their own.
                RaisePropertyChanged("Alarms");
                RaisePropertyChanged("functionFlags");
                RaisePropertyChanged("CurrentFaultsAvail");
                RaisePropertyChanged("NoCurrentFaults");
                RaisePropertyChanged("FaultsAvail");
                RaisePropertyChanged("NoFaults");
                RaisePropertyChanged("FaultEvents");
                RaisePropertyChanged("HistoricFaults");
                RaisePropertyChanged("CurrentFault");
                RaisePropertyChanged("Results");
                RaisePropertyChanged("LastActivation");
                RaisePropertyChanged("FirstActivation");
                RaisePropertyChanged("COCFPrim");
                RaisePropertyChanged("COCFSec");
                RaisePropertyChanged("COVariance");
                RaisePropertyChanged("AlarmEventCount");

                RaisePropertyChanged("FunctionFlagsText");
                RaisePropertyChanged("NoFlags");
                RaisePropertyChanged("FlagsAvail");

                RaisePropertyChanged("DeviceName");
            }
            catch (Exception ex)
            {
                log.Error($"Unhandled exception : {ex.InnerException}, {ex.Message}, {ex.StackTrace}");
            }
        }


        /// <summary>
        /// Parses datestring in day/month/year 24-hour form with the invariant culture and adds
        /// period minutes. A base time of 10:00:00 with period "90" gives 11:30:00 on the same day.
        /// Both parses throw on malformed input.
        /// </summary>
        string currentdatetime(string datestring, string period)
        {
            return 
                DateTime.ParseExact(datestring, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture).AddMinutes(int.Parse(period)).ToString("dd/MM/yyyy HH:mm:ss");

        }

        /// <summary>
        /// Looks up the display name by the same model key used for the image. A key missing from
        /// resources makes ToString throw.
        /// </summary>
        string GetDeviceName(ICurrentUnit cunit)
        {
            var title = cunit.CurrentUnitstr.Split(new char[] { ',' }).First().Split(new char[] { '[' }).Last();
            return Application.Current.Resources[title].ToString();
        }

        /// <summary>
        /// batteryMeasIndex counts the stored readings, so the latest one sits at that count minus
        /// one. A count of 0 falls back to firstBattLevel. A point is inserted after the first
        /// digit, so "3012" becomes "3.012V", while a one-digit value such as "0" stays "0V".
        /// </summary>
        string FindLatestBatteryLev()
        {
            int latestIndex = int.Parse(Results.batteryMeasIndex) - 1;
            if (latestIndex == -1)
            {
                var BatLevel = Results.firstBattLevel;
                var voltages = BatLevel + "V";
                if (voltages.Length > 2)
                    return voltages.Insert(1, ".");
                else
                    return voltages;
            }
            else
            {
                var BatLevel = Results.batteryLevel[latestIndex];
                var voltages = BatLevel + "V";

                if (voltages.Length > 2)
                    return voltages.Insert(1, ".");
                else
                    return voltages;
            }
        }

        /// <summary>
        /// Takes the lowest positive reading and ignores zero and negative entries: "3012", "0",
        /// "2987" give 2987 and then "2.987V"; with no positive reading it is "0V". A non-numeric
        /// reading makes int.Parse throw out of this method into update's catch.
        /// </summary>
        void FindMinBatteryLev()
        {
            List<int > BatLevels= new List<int >();
            var batVoltag = "";
            var mVolts = 0;

            foreach (string x in Results.batteryLevel)
            {
                mVolts = int.Parse(x);
                if (mVolts > 0)
                {
                    BatLevels.Add(mVolts);
                }
            }
            if (BatLevels.Count == 0)
                mVolts = 0;
            else
                mVolts = BatLevels.Min();
            
                batVoltag = mVolts.ToString() + "V";

            MinBatteryVoltage = batVoltag.Length > 2 ? batVoltag.Insert(1, ".") : batVoltag;
            
        }

        /// <summary>
        /// Pairs each fault time with the fault word at the same position and turns the set bits
        /// into errors. The slot whose 1-based position equals faultIndex becomes CurrentFault.
        /// Other slots that have errors go to both Faultevents and HistoricFaults. The current
        /// fault appears in Faultevents only when it has errors, and never in HistoricFaults.
        /// </summary>
        void MergeFaultCodeAndTime(List<string> FaultTimes, List<byte[]> FaultWords)
        {
            
            var currentTime = currentdatetime(gen5results.dateTimeManuf, gen5results.currentTime);

            gen5results.Faultevents = new List<FaultEvents>();
            gen5results.HistoricFaults = new List<FaultEvents>();

            FaultEvents faultEv = new FaultEvents();
            faultEv.errors = new List<Classes.errors>();
            int i = 0;

            try
            {
                // Pads the caller's list in place (gen5results.faultTImes) with empty slots (the
                // manufacture time) until it holds at least faultIndex entries, so the slot
                // numbered faultIndex is visited by the loop.
                while(FaultTimes.Count < int.Parse(gen5results.faultIndex ))
                {
                    FaultTimes.Add(gen5results.dateTimeManuf);
                }

                if (FaultTimes.Count > 0)
                {
                    // j is the 1-based slot number compared with faultIndex. i indexes FaultWords
                    // and advances on every slot, skipped ones included, so i is always j - 1 and
                    // times stay paired with codes by position.
                    int j = 1;
                    foreach (string faultTime in FaultTimes)
                    {
                        faultEv = new FaultEvents();
                        faultEv.errors = new List<Classes.errors>();

                        // A slot whose time equals the manufacture timestamp, or that has no fault
                        // word, is treated as empty and produces no event.
                        if (faultTime != gen5results.dateTimeManuf && i < FaultWords.Count)
                        {

                            faultEv.time = DateTime.ParseExact(faultTime, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

                            // Only bits reported as set become errors, each with text looked up by
                            // model key and code.
                            ObservableCollection<CurrentUnit.CurrentUnit.FaultItem> Faults = ConvertFault(FaultWords[i]);

                            foreach (CurrentUnit.CurrentUnit.FaultItem fault in Faults)
                            {
                                if (fault.State)
                                {
                                    faultEv.errors.Add(new Classes.errors() {
                                                                             text = Cunit.GetFaultText(
                                                                                 Cunit.CurrentUnitstr.Split(new char[] { ',' }).First().Split(new char[] { '[' }).Last(), fault.code),
                                        code = fault.code });
                                }
                            }

                            // With faultIndex "3", the third slot becomes CurrentFault and drives
                            // the current-fault flags. CurrentFault is assigned even when that
                            // slot has no errors.
                            if (int.Parse(gen5results.faultIndex) == j)
                            {
                                faultEv.currentFault = true;
                                gen5results.CurrentFault = faultEv;
                                if (faultEv.errors.Count > 0)
                                {
                                    gen5results.Faultevents.Add(faultEv);
                                    NoCurrentFaults = Visibility.Collapsed;
                                    CurrentFaultsAvail = Visibility.Visible;
                                }
                                else
                                {
                                    NoCurrentFaults = Visibility.Visible;
                                    CurrentFaultsAvail = Visibility.Collapsed;
                                }
                            }
                            else
                            {
                                if (faultEv.errors.Count > 0) {
                                    gen5results.Faultevents.Add(faultEv);
                                    gen5results.HistoricFaults.Add(faultEv);
                                }
                            }

                           

                            i++;
                        }
                        else
                        {
                            i++;
                        }
                        j++;
                    }
                }
                else
                {
                    // Reached only when faultIndex is 0 or less, since the padding above otherwise
                    // guarantees entries. Faultevents then holds one entry timed DateTime.MinValue
                    // with no errors, so the count check below shows the faults panel.
                    gen5results.Faultevents.Clear();
                    gen5results.HistoricFaults.Clear();
                    gen5results.CurrentFault = null;
                    faultEv.time = DateTime.MinValue;
                    
                    faultEv.errors.Clear();
                    gen5results.Faultevents.Add(faultEv);
                }

                // Sorted newest first by time.
                if (gen5results.Faultevents != null)
                    gen5results.Faultevents = gen5results.Faultevents.OrderByDescending(x => x.time).ToList<FaultEvents>();
                
                if (gen5results.HistoricFaults != null)
                    gen5results.HistoricFaults = gen5results.HistoricFaults.OrderByDescending(x => x.time).ToList<FaultEvents>();

                // Assigning the sorted copy through the setter raises the Alarms change. This
                // relies on MergeLatestAlarmsWithTime having filled Alarms first.
                if (Alarms != null)
                    Alarms = Alarms.OrderByDescending(x => x.time).ToList<AlarmEvents>();
                
                if (gen5results.Faultevents.Count > 0)
                {
                    FaultsAvail = Visibility.Visible;
                    NoFaults = Visibility.Collapsed;
                }
                else
                {
                    FaultsAvail = Visibility.Collapsed;
                    NoFaults = Visibility.Visible;
                }

                // Self-test visibility is also decided here, and selfTestTime must be non-null at
                // this point.
                if (Results.selfTestTime.Count > 0)
                {
                    Results.selfTestTime = Results.selfTestTime.OrderByDescending(x => x).ToList<DateTime>();
                    SelfTestsAvail = Visibility.Visible;
                    NoSelfTests = Visibility.Collapsed;
                }
                else
                {
                    SelfTestsAvail = Visibility.Collapsed;
                    NoSelfTests = Visibility.Visible;
                }
                RaisePropertyChanged("CurrentFaultsAvail");
                RaisePropertyChanged("NoCurrentFaults");
                RaisePropertyChanged("FaultsAvail");
                RaisePropertyChanged("NoFaults");
                RaisePropertyChanged("FaultEvents");
                RaisePropertyChanged("HistoricFaults");
                RaisePropertyChanged("CurrentFault");
            }
            catch (Exception ex)
            {
                log.Error($"Unhandled exception : {ex.InnerException}, {ex.Message}, {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Refills Alarms from parallel lists, pairing entries by index up to the shorter list, so
        /// three times and two values give two events. Each value gets a " ppm" suffix, and each
        /// time is parsed as day/month/year 24-hour. When either list is empty, Alarms stays empty
        /// and the visibility flags keep their previous values.
        /// </summary>
        void MergeLatestAlarmsWithTime(List<string> AlarmTimes, List<string> AlarmValues)
        {
            try
            {
                // Clearing the same list instance does not go through the setter. update raises
                // "Alarms" itself, and the later sort assigns a new list.
                Alarms.Clear();

                if (AlarmTimes.Count > 0 && AlarmValues.Count > 0)
                {
                    for (int i = 0; i < Math.Min(AlarmValues.Count, AlarmTimes.Count); i++)
                    {
                        if(AlarmTimes[i]!=gen5results.dateTimeManuf)
                        Alarms.Add(new AlarmEvents { value = AlarmValues[i] + " ppm", time = DateTime.ParseExact(AlarmTimes[i], "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) });

                    }
                    if (Alarms.Count > 0)
                    {
                        AlarmsAvail = Visibility.Visible;
                        NoAlarms = Visibility.Collapsed;
                    }
                    else
                    {
                        AlarmsAvail = Visibility.Collapsed;
                        NoAlarms = Visibility.Visible;
                    }
                }
                RaisePropertyChanged("NoAlarms");
                RaisePropertyChanged("AlarmsAvail");
            }
            catch (Exception ex)
            {
                log.Error($"Unhandled exception : {ex.InnerException}, {ex.Message}, {ex.StackTrace}");
            }

        }

        /// <summary>
        /// Holds the lowest battery reading as written by FindMinBatteryLev.
        /// </summary>
        public string MinBatteryVoltage
        {
            get { return batteryVoltage; }
            set
            {
                SetProperty(ref batteryVoltage, value);
            }
        }

        string batteryVoltage = "";

        public List<AlarmEvents> Alarms
        {
            get { return alarms; }
            set
            {
                SetProperty(ref alarms, value);
            }
        }

        /// <summary>
        /// Starts as an empty list, so Clear in MergeLatestAlarmsWithTime has an instance to work
        /// on before any assignment.
        /// </summary>
        List<AlarmEvents> alarms = new List<AlarmEvents>();

        /// <summary>
        /// update replaces the whole collection, which is what makes this setter notify.
        /// </summary>
        public ObservableCollection<FunctionalityFlags> functionFlags
        {
            get { return _functionFlags; }
            set
            {
                SetProperty(ref _functionFlags, value);
            }
        }

        ObservableCollection<FunctionalityFlags> _functionFlags =
            new ObservableCollection<FunctionalityFlags>();


        /// <summary>
        /// converts a byte array into human readable list contining fault states and descriptions
        /// </summary>
        /// <param name="bytearray"></param>
        /// <returns></returns>

        public ObservableCollection<CurrentUnit.CurrentUnit.FaultItem> ConvertFault(byte[] bytearray)
        {
            // The bytes are reversed before the BitArray is built. BitArray's bit 0 is the lowest
            // bit of its first byte, so bit n here is bit n of the array read as a big-endian
            // number. For example, {0x00, 0x05} gives set bits 0 and 2.
            var faults = new ObservableCollection<CurrentUnit.CurrentUnit.FaultItem>();
            var faultMap = cunit.CurrentUnitMap.Faults;
            var reversed = bytearray.Reverse();
            var bits = new System.Collections.BitArray(reversed.ToArray());

            var faultString = "";
            int number = 0;

            try
            {
                foreach (bool value in bits)
                {
                    var faultItem = new CurrentUnit.CurrentUnit.FaultItem();

                    if (number < bits.Count)
                    {
                        // The fault map is keyed by the decimal bit number, and each name is
                        // padded to 40 characters for aligned display.
                        faultMap.TryGetValue(number.ToString(), out faultString);

                        faultItem.ErrorString = (faultString ?? "").PadRight(40);
                        
                            // Set bits become red items carrying a code. Clear bits become green
                            // items with State false and no code assigned.
                            if (value)
                            {
                                faultItem.State = true;
                                faultItem.code = number;
                                faultItem.stateColour = new SolidColorBrush(Colors.Red);

                                // Bit 12 is never reported as a set fault.
                                if (faultItem.code != 12)
                                {
                                    faults.Add(faultItem);
                                }
                            }
                            else
                            {
                                faultItem.State = false;
                                faultItem.stateColour = new SolidColorBrush(Colors.LimeGreen);
                                faults.Add(faultItem);
                            }
                }
                else
                {
                    faultItem.State = false;
                }
                number++;
                }
            }
            catch (Exception ex)
            {
                log.Error($"Unhandled exception : {ex.InnerException}, {ex.Message}, {ex.StackTrace}");
            }

            return faults;
        }
        /// <summary>
        /// Exposes the unit to bindings and to the fault-text lookups in MergeFaultCodeAndTime.
        /// </summary>
        public ICurrentUnit Cunit
        {
            get { return cunit; }
        }
        
        /// <summary>
        /// returns an image for the detector
        /// </summary>
        public BitmapImage Image
        {
            get { return image; }
            set
            {
                    SetProperty(ref image, value);
            }
        }
        /// <summary>
        /// Set by update; SetProperty raises the change only when a different image is assigned.
        /// </summary>
        BitmapImage image;

        }

    /// <summary>
    /// One alarm reading for display: the parsed timestamp and the value text, with " ppm" appended
    /// by MergeLatestAlarmsWithTime.
    /// </summary>
    public class AlarmEvents
    {
        public DateTime time { get; set; }
        public string value { get; set; }
    }
}

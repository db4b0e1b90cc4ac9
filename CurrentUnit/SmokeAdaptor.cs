/*
 * Implements the smoke adaptor contract as bindable state. Each string reading starts empty, the
 * four hour entries start as new DisplayItem objects, Alarms starts as an empty collection and
 * HoursFlags starts at 0. Every setter uses Prism's SetProperty, so PropertyChanged fires only
 * when a different value or instance is assigned.
 */
using static CurrentUnit.CurrentUnit;
using Prism.Mvvm;
using System.Collections.ObjectModel;	

namespace CurrentUnit
{
    public class SmokeAdaptor : BindableBase , ISmokeAdaptor
    {

        private string firmware = "";
        public string Firmware { get => firmware; set => SetProperty(ref firmware, value); }


        private string hoursSinceCalibration = "";
        public string HoursSinceCalibration { get => hoursSinceCalibration; set => SetProperty(ref hoursSinceCalibration, value); }



        private string temperature = "";
        public string Temperature { get => temperature; set => SetProperty(ref temperature, value); }


        private string smoke_threshold = "";
        public string Smoke_threshold { get => smoke_threshold; set => SetProperty(ref smoke_threshold, value); }



        private string ir_Current = "";
        public string IR_Current { get => ir_Current; set => SetProperty(ref ir_Current, value); }



        private string battery_Volts = "";
        public string Battery_Volts { get => battery_Volts; set => SetProperty(ref battery_Volts, value); }

        private string smoke_Level = "";
        public string Smoke_Level { get => smoke_Level; set => SetProperty(ref smoke_Level, value); }


        private string reflection_Threshold = "";
        public string Reflection_Threshold { get => reflection_Threshold; set => SetProperty(ref reflection_Threshold, value); }


        /// <summary>
        /// Created up front so bindings to the entry's members find an object before the first
        /// assignment. Changing members of the existing DisplayItem raises no PropertyChanged from
        /// this class; only assigning another instance does.
        /// </summary>
        private DisplayItem lowBatteryHours = new DisplayItem();
        public DisplayItem LowBatteryHours { get => lowBatteryHours; set => SetProperty(ref lowBatteryHours, value); }

        private DisplayItem _degradedChamberHours = new DisplayItem();
        public DisplayItem degradedChamberhours { get => _degradedChamberHours; set => SetProperty(ref _degradedChamberHours, value); }

        private DisplayItem calibrationrepairHours = new DisplayItem();
        public DisplayItem CalibrationRepairHours { get => calibrationrepairHours; set => SetProperty(ref calibrationrepairHours, value); }

        private DisplayItem lostCalibrationHours = new DisplayItem();
        public DisplayItem LostCalibrationHours { get => lostCalibrationHours; set => SetProperty(ref lostCalibrationHours, value); }



        /// <summary>
        /// Adding or removing items notifies through the collection's own CollectionChanged, while
        /// assigning a new collection raises PropertyChanged for Alarms.
        /// </summary>
        private ObservableCollection<DisplayItem> alarms = new ObservableCollection<DisplayItem>();
        public ObservableCollection<DisplayItem> Alarms { get => alarms; set => SetProperty(ref alarms, value); }

        /// <summary>
        /// Plain integer that is set as a whole; nothing here reads or tests its individual bits.
        /// </summary>
        private int hoursFlags = 0;
        public int HoursFlags { get => hoursFlags; set => SetProperty(ref hoursFlags, value); }

    }


}

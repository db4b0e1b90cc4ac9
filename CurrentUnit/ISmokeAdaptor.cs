/*
 * Contract for a smoke adaptor's state, which SmokeAdaptor implements with change notification. It
 * has read-write string readings such as firmware, temperature, thresholds, IR current, battery
 * volts and smoke level. It also has four DisplayItem hour entries, an Alarms collection and an
 * integer HoursFlags.
 */
using static CurrentUnit.CurrentUnit;
using System.Collections.ObjectModel;

namespace CurrentUnit
{
  public  interface ISmokeAdaptor
    {
        string Firmware { get; set; }
        string HoursSinceCalibration { get; set; }
        string Temperature { get; set; }
        string Smoke_threshold { get; set; }
        string IR_Current { get; set; }
        string Battery_Volts { get; set; }
        string Smoke_Level { get; set; }
        string Reflection_Threshold { get; set; }
        DisplayItem LowBatteryHours { get; set; }
        DisplayItem degradedChamberhours { get; set; }
        DisplayItem CalibrationRepairHours { get; set; }
        DisplayItem LostCalibrationHours { get; set; }
        ObservableCollection<DisplayItem> Alarms { get; set; }
        int HoursFlags { get; set; }
    }
}

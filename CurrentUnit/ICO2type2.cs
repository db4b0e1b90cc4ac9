/*
 * Declares readings kept as strings: temperature, battery, CO values, calibration and peak
 * figures. It also declares bindable collections of historical readings, latest alarms and stored
 * faults, all both readable and settable.
 */
using static CurrentUnit.CurrentUnit;
using System.Collections.ObjectModel;

namespace CurrentUnit
{
   public interface ICO2type2
    {

        string Temperature { get; set; }       
        string Battery { get; set; }       
        string RawCO { get; set; }        
        string CurrentCO { get; set; }        
        string COcalib { get; set; }        
        string DiodeCalib { get; set; }        
        string TodaysPeak { get; set; }        
        string BackupPeak { get; set; }
        ObservableCollection<DisplayItem> HistoricalReadings { get; set; }
        ObservableCollection<LatestAlarm> LastestAlarms { get; set; }
        ObservableCollection<DisplayItem> StoredFaults { get; set; }
    }
}

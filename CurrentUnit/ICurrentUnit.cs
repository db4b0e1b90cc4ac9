/*
 * Declares the shared state of the unit being examined: the library model picked for it and its
 * text form, EEPROM contents as raw bytes and as converted rows, identity and production fields,
 * hour counts, and many bindable lists of faults, alarms, activations and readings, plus a few
 * conversion and lookup methods. App registers one implementation as a singleton, so every view
 * model given this interface reads and writes the same object. The home screen sets CurrentUnitMap
 * and CurrentUnitstr when a model is selected.
 */
using static CurrentUnit.CurrentUnit;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalviRen.Services.Unit;
using System.Collections.ObjectModel;
namespace CurrentUnit
{
    public interface ICurrentUnit
    {
     
        bool done  { get; set; }
        BitmapImage Image { get; set; }
        List <DisplayItem> FaultEvents { get; set; }
        ObservableCollection<DisplayItem> SelfTestEvents { get; set; }
        

        short DiodeVoltage { get; set; }
        byte[] RawEEPROM { get; set; }
        List<EepromData> HexEEPROM { get; set; }
        ObservableCollection<DisplayItem> RemoteActivations { get; set; }
        int HoursSinceProduction { get; set; }
        /// <summary>
        /// Must be set before connecting or opening the unit screen, because the shell reads its
        /// comms_node directly in both places.
        /// </summary>
        Unit CurrentUnitMap { get; set; }
        ObservableCollection<FaultItem> CurrentErrorlist { get; set; }
        String CurrentUnitstr { get; set; }
        SolidColorBrush CurrentStatusFlag  { get; set; }      
        ObservableCollection<DisplayItem> DataListLastActivation  { get; set; }
        ObservableCollection<FaultItem> DataListHistoricalFaults  { get; set; }                            
        ObservableCollection<DisplayItem> DataList  { get; set; }
        ObservableCollection<DisplayItem> OpData  {get; set; }
        ObservableCollection<FaultItem> CurrentFaultList  { get; set; }
        ObservableCollection<FaultItem> CurrentFaultListFail  { get; set; }
        ObservableCollection<FaultItem> CurrentFaultListPass  { get; set; }
        StatusItem StatusData { get; set; }        
        byte[] ModelHex  { get; set; }       
        int NumSelftests  { get; set; }       
        string ManufacturedData  { get; set; }        
        string ProductionData  { get; set; }        
        string BatteryVoltage  { get; set; }        
        int HoursOperating  { get; set; }
        int FirstActiveHours { get; set; }
        /// <summary>
        /// The shell writes a scanned barcode here: its key-name buffer, once it has 16 or more
        /// characters, with every "D" removed.
        /// </summary>
        string BatchNo  { get; set; }        
        string RefNo  { get; set; }                    
        Dictionary<int, string> HistoricReadings  { get; set; }
        short CalVolatge  { get; set; }        
        string FirstActiveDate  { get; set; }
        string Comments  { get; set; }
        string GetHoursSinceCalibrationConversion(string hoursVal, string DeviceName);
        ICO2type2 Co2Type2  { get; set; }
        SmokeAdaptor smokeAdaptor  { get; set; }
        string RMID  { get; set; }
        string SystemID  { get; set; }      
        string contID  { get; set; }      
        List<string> faultTImes  { get; set; }      
        List<FaultEvent> Faultevents  { get; set; }      
        string faultIndex  { get; set; }      
        List<byte[]> faultWord  { get; set; }
        List<EepromData> ConvertByteEepromToHexArray(bool? gen5);
        string GetFaultText(string unitType, int faultCode);
        BitmapImage GetImage(string unitType);
        ObservableCollection<string> RemoteAlarmIDs { get; set; }       
        ObservableCollection<int> AlarmTypes { get; set; }      
        ObservableCollection<DisplayItem> LocalAlarms { get; set; }      
        ObservableCollection<DisplayItem> RemoteAlarms { get; set; }        
    }

}

/*
 * Holds everything read from one connected unit as bindable properties, so a WPF view can show it,
 * and adds helpers that turn the raw data into display form. Each property goes through Prism's
 * SetProperty, which raises PropertyChanged only when the new value differs from the stored one.
 * ConvertByteEepromToHexArray needs RawEEPROM, CurrentUnitMap and CurrentUnitstr set first. It
 * splits the bytes into hex cells, then lays the memory map's colours and names over them from a
 * per-model start offset. GetFaultText looks up fault descriptions in the application resources,
 * and GetImage loads a product picture from the library folder given by the injected
 * configuration.
 */
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using RalviRen.Configuration.Models;
using RalviRen.Services.Logger;
using RalviRen.Services.Unit;

namespace CurrentUnit
{
    /// <summary>
    /// One instance represents the unit now loaded; the nested item classes below are the row types
    /// its collections hold.
    /// </summary>
    public class CurrentUnit : BindableBase, ICurrentUnit
    {
        /// <summary>
        /// The unit's memory as read, one element per byte; ConvertByteEepromToHexArray reads it
        /// without checking for null.
        /// </summary>
        private byte[] rawEEPROM;
        /// <summary>
        /// Formatted view of rawEEPROM, rebuilt on every call to ConvertByteEepromToHexArray.
        /// </summary>
        private List<EepromData> hexEEPROM;
        private IConfigDatabaseRepo config;
        private ISupportedUnits supportedUnits;
        /// <summary>
        /// Used only in the catch of ConvertByteEepromToHexArray, so it must be set before that
        /// method can fail.
        /// </summary>
        public ILogger Log;

        // Initialise data containers
        private ObservableCollection<DisplayItem> opData = new ObservableCollection<DisplayItem>();
        private ObservableCollection<FaultItem> currentFaultList = new ObservableCollection<FaultItem>();
        private ObservableCollection<FaultItem> currentFaultListFail = new ObservableCollection<FaultItem>();
        private ObservableCollection<FaultItem> currentFaultListPass = new ObservableCollection<FaultItem>();
        /// <summary>
        /// Starts as a CO2Unit instance, so the property is not null before anything assigns it.
        /// </summary>
        private ICO2type2 co2Type2 = new CO2Unit();
        private SmokeAdaptor _smokeAdaptor = new SmokeAdaptor();
        private string rmID = "";
        private string systemID = "";
        private string _contID = "";
        public List<string> faultTImes { get; set; }
        private List<FaultEvent> faultevent = new List<FaultEvent>();           // list of fault events on unit     
        public string faultIndex { get; set; }
        private List<byte[]> _faultWord = new List<byte[]>();
        /// <summary>
        /// Two bytes long at start; the setter accepts an array of any length.
        /// </summary>
        private byte[] modelHex = new byte[2];
        private int hoursOperating = 0;
        private int firstActiveHours = 0;
        private List<string> eepromHeaderColumns;
        private List<string> eepromRowLabels;
        /// <summary>
        /// Starts red until something assigns another brush.
        /// </summary>
        private SolidColorBrush currentStatusFlag = new SolidColorBrush(Colors.Red);
        private string batteryVoltage = "0";
        private ObservableCollection<FaultItem> currentErrorlist = new ObservableCollection<FaultItem>();
        private ObservableCollection<DisplayItem> remoteActicvations = new ObservableCollection<DisplayItem>();
        private short diodeVoltage = 0;
        private List<DisplayItem> faultEvents = new List<DisplayItem>();
        private ObservableCollection<DisplayItem> selfTestevents = new ObservableCollection<DisplayItem>();
        private BitmapImage image = new BitmapImage();
        private bool _done = false;
        /// <summary>
        /// An empty map until assigned; its MemoryMap entries decide which EEPROM cells get a
        /// colour and a name.
        /// </summary>
        private RalviRen.Services.Unit.Unit currentUnitMap = new RalviRen.Services.Unit.Unit();
        private ObservableCollection<DisplayItem> localAlarms = new ObservableCollection<DisplayItem>();
        private ObservableCollection<DisplayItem> remoteAlarms = new ObservableCollection<DisplayItem>();
        private ObservableCollection<string> remoteAlarmIDs = new ObservableCollection<string>();
        private ObservableCollection<int> alarmTypes = new ObservableCollection<int>();
        private ObservableCollection<DisplayItem> dataListLastActivation = new ObservableCollection<DisplayItem>();
        private int hoursSinceProducrtion = 0;
        private ObservableCollection<FaultItem> dataListHistoricalFaults = new ObservableCollection<FaultItem>();
        /// <summary>
        /// Keyed by an integer, with the reading held as text.
        /// </summary>
        private Dictionary<int, string> historicReadings = new Dictionary<int, string>();
        private short calVolateg = 0;
        private string firstActiveDate = "";

        /// <summary>
        /// Bound to a list of display rows. Because the backing field is an ObservableCollection,
        /// adding or removing rows notifies the view without going through this setter.
        /// </summary>
        public ObservableCollection<DisplayItem> DataList
        {
            get { return dataList; }
            set { SetProperty(ref dataList, value); }
        }

        private ObservableCollection<DisplayItem> dataList = new ObservableCollection<DisplayItem>();

        public StatusItem StatusData
        {
            get { return statusData; }
            set { SetProperty(ref statusData, value); }
        }

        private StatusItem statusData = new StatusItem();

        public int NumSelftests
        {
            get { return numSelftests; }
            set { SetProperty(ref numSelftests, value); }
        }

        private int numSelftests = 0;

        public ObservableCollection<DisplayItem> OpData
        {
            get { return opData; }
            set { SetProperty(ref opData, value); }
        }

        public ObservableCollection<FaultItem> CurrentFaultList
        {
            get { return currentFaultList; }
            set { SetProperty(ref currentFaultList, value); }
        }

        public ObservableCollection<FaultItem> CurrentFaultListFail
        {
            get { return currentFaultListFail; }
            set { SetProperty(ref currentFaultListFail, value); }
        }

        public ObservableCollection<FaultItem> CurrentFaultListPass
        {
            get { return currentFaultListPass; }
            set { SetProperty(ref currentFaultListPass, value); }
        }

        public ICO2type2 Co2Type2
        {
            get { return co2Type2; }
            set { SetProperty(ref co2Type2, value); }
        }

        public SmokeAdaptor smokeAdaptor
        {
            get { return _smokeAdaptor; }
            set { SetProperty(ref _smokeAdaptor, value); }
        }

        public byte[] RawEEPROM
        {
            get { return rawEEPROM; }
            set { SetProperty(ref rawEEPROM, value); }
        }

        public List<EepromData> HexEEPROM
        {
            get { return hexEEPROM; }
            set { SetProperty(ref hexEEPROM, value); }
        }

        public string RMID
        {
            get { return rmID; }
            set { SetProperty(ref rmID, value); }
        }
        public string SystemID
        {
            get { return systemID; }
            set { SetProperty(ref systemID, value); }
        }

        public string contID
        {
            get { return _contID; }
            set { SetProperty(ref _contID, value); }
        }

        /// <summary>
        /// A plain List, so adding events to it raises no change notice; only assigning a different
        /// list does.
        /// </summary>
        public List<FaultEvent> Faultevents
        {
            get { return faultevent; }
            set { SetProperty(ref faultevent, value); }
        }

        public List<byte[]> faultWord
        {
            get { return _faultWord; }
            set { SetProperty(ref _faultWord, value); }
        }

        public byte[] ModelHex
        {
            get { return modelHex; }
            set { SetProperty(ref modelHex, value); }
        }
        public int HoursOperating
        {
            get { return hoursOperating; }
            set { SetProperty(ref hoursOperating, value); }
        }
        public int FirstActiveHours
        {
            get { return firstActiveHours; }
            set { SetProperty(ref firstActiveHours, value); }
        }
        /// <summary>
        /// The getter builds a new list of sixteen column labels, 00 to 0F, on each read, one per
        /// byte of a sixteen-byte EEPROM row.
        /// </summary>
        public List<string> EepromHeaderColumns
        {
            get
            {
                return new List<string>() { "00", "01", "02", "03", "04", "05", "06", "07", "08", "09", "0A", "0B", "0C", "0D", "0E", "0F" };
            }
            set { SetProperty(ref eepromHeaderColumns, value); }
        }

        /// <summary>
        /// Filled by ConvertByteEepromToHexArray: a blank first label for the header corner, then
        /// one label per row of sixteen bytes.
        /// </summary>
        public List<string> EepromRowLabels
        {
            get { return eepromRowLabels; }
            set { SetProperty(ref eepromRowLabels, value); }
        }

        public SolidColorBrush CurrentStatusFlag
        {
            get { return currentStatusFlag; }
            set { SetProperty(ref currentStatusFlag, value); }
        }
        public string BatteryVoltage
        {
            get { return batteryVoltage; }
            set { SetProperty(ref batteryVoltage, value); }
        }

        /// <summary>
        /// Get / Set Current errors
        /// </summary>
        public ObservableCollection<FaultItem> CurrentErrorlist
        {
            get { return currentErrorlist; }
            set { SetProperty(ref currentErrorlist, value); }
        }
        /// <summary>
        /// Current battery diode voltage 
        /// </summary>
        public short DiodeVoltage
        {
            get { return diodeVoltage; }
            set { SetProperty(ref diodeVoltage, value); }
        }
        /// <summary>
        /// Remote activation events from the unit
        /// </summary>
        public ObservableCollection<DisplayItem> RemoteActivations
        {
            get { return remoteActicvations; }
            set { SetProperty(ref remoteActicvations, value); }
        }

        /// <summary>
        /// A plain List like Faultevents: changes to its contents notify nothing.
        /// </summary>
        public List<DisplayItem> FaultEvents
        {
            get { return faultEvents; }
            set { SetProperty(ref faultEvents, value); }
        }

        public System.Collections.ObjectModel.ObservableCollection<DisplayItem> SelfTestEvents
        {
            get { return selfTestevents; }
            set { SetProperty(ref selfTestevents, value); }
        }
        public bool done
        {
            get { return _done; }
            set { SetProperty(ref _done, value); }
        }

        public BitmapImage Image
        {
            get { return image; }
            set { SetProperty(ref image, value); }
        }

        public RalviRen.Services.Unit.Unit CurrentUnitMap
        {
            get { return currentUnitMap; }
            set { SetProperty(ref currentUnitMap, value); }
        }

        public ObservableCollection<DisplayItem> LocalAlarms
        {
            get { return localAlarms; }
            set { SetProperty(ref localAlarms, value); }
        }

        public ObservableCollection<DisplayItem> RemoteAlarms
        {
            get { return remoteAlarms; }
            set { SetProperty(ref remoteAlarms, value); }
        }

        public ObservableCollection<string> RemoteAlarmIDs
        {
            get { return remoteAlarmIDs; }
            set { SetProperty(ref remoteAlarmIDs, value); }
        }

        public ObservableCollection<int> AlarmTypes
        {
            get { return alarmTypes; }
            set { SetProperty(ref alarmTypes, value); }
        }

        public ObservableCollection<DisplayItem> DataListLastActivation
        {
            get { return dataListLastActivation; }
            set { SetProperty(ref dataListLastActivation, value); }
        }
        /// <summary>
        /// Hours since production of the unit
        /// </summary>
        public int HoursSinceProduction
        {
            get { return hoursSinceProducrtion; }
            set { SetProperty(ref hoursSinceProducrtion, value); }
        }

        public ObservableCollection<FaultItem> DataListHistoricalFaults
        {
            get { return dataListHistoricalFaults; }
            set { SetProperty(ref dataListHistoricalFaults, value); }
        }

        public Dictionary<int, string> HistoricReadings
        {
            get { return historicReadings; }
            set { SetProperty(ref historicReadings, value); }
        }

        public short CalVolatge
        {
            get { return calVolateg; }
            set { SetProperty(ref calVolateg, value); }
        }

        public string FirstActiveDate
        {
            get { return firstActiveDate; }
            set { SetProperty(ref firstActiveDate, value); }
        }
        #region Constructor 
        /// <summary>
        /// Stores the injected services. GetImage reads config and supportedUnits, and the EEPROM
        /// conversion logs through Log.
        /// </summary>
        public CurrentUnit(IConfigDatabaseRepo configreporef, ISupportedUnits unitsref, ILogger logref)
        {
            config = configreporef;
            supportedUnits = unitsref;
            Log = logref;
        }
        #endregion

        #region DeviceData get set 
        

        /// <summary>
        /// For ST-625 and ST-623E the text comes back as given. For other devices the number is
        /// reduced to its low sixteen bits by keeping the last four hex digits. For example, 70000
        /// is 11170 in hex, which becomes 1170, which is 4464.
        /// </summary>
        public string GetHoursSinceCalibrationConversion(String hoursVal, String DeviceName)
        {
            if (DeviceName == "ST-625" || DeviceName == "ST-623E" )
            {
                return hoursVal;
            } else
            {
                try
                {
                    // Input that is not a whole number, or is too large for an int, throws here
                    // and the catch returns an empty string.
                    int hoursVAlue = Convert.ToInt32(hoursVal);
                   // Uppercase hex with no padding, so small values such as 255 give FF and pass
                   // through unchanged.
                   string hex =  hoursVAlue.ToString("X");

                    // A negative input formats as eight hex digits, so -1 becomes FFFF and returns
                    // 65535.
                    string substring = hex.Length > 4 ? hex.Substring(hex.Length - 4) : hex;

                    return Int32.Parse(substring, System.Globalization.NumberStyles.HexNumber).ToString();
                }catch
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Maps a unit type to the prefix of a resource key and appends the fault code. Several
        /// types share one table, such as co9x or EepromCommon1. An unlisted type returns an empty
        /// string, and nothing here catches an exception from the resource lookup.
        /// </summary>
        public string GetFaultText(String unitType, int faultCode)
        {
            switch (unitType)
            {
                case "P0230":
                    return Application.Current.Resources[$"p0230-fault-{faultCode}"].ToString();
                case "P0233":
                    return Application.Current.Resources[$"p0233-fault-{faultCode}"].ToString();
                case "P0234":
                    return Application.Current.Resources[$"p0234-fault-{faultCode}"].ToString();
                case "P0235":
                    return Application.Current.Resources[$"p0235-fault-{faultCode}"].ToString();
                case "CO-9B":
                    return Application.Current.Resources[$"co9x-fault-{faultCode}"].ToString();
                case "CO-9D":
                    return Application.Current.Resources[$"co9x-fault-{faultCode}"].ToString();
                case "CO-9X":
                    return Application.Current.Resources[$"co9x-fault-{faultCode}"].ToString();
                case "SM-SN-1":
                    // SM-SN-1, SM-F-1-EU and ST-632 all read from the EepromCommon1 table.
                    return Application.Current.Resources[$"EepromCommon1-fault-{faultCode}"].ToString();
                case "HM-SN-1":
                    return Application.Current.Resources[$"hmsn1-fault-{faultCode}"].ToString();
                case "SM-F-1-EU":
                    return Application.Current.Resources[$"EepromCommon1-fault-{faultCode}"].ToString();
                case "HM-F-1-EU":
                    return Application.Current.Resources[$"hmf1eu-fault-{faultCode}"].ToString();
                case "NM-CO-10X":
                    return Application.Current.Resources[$"nmco10x-fault-{faultCode}"].ToString();
                case "WETA":
                    return Application.Current.Resources[$"weta-fault-{faultCode}"].ToString();
                case "CO-9X-10":
                    return Application.Current.Resources[$"co9x-fault-{faultCode}"].ToString();
                case "ST-632":
                    return Application.Current.Resources[$"EepromCommon1-fault-{faultCode}"].ToString();
                case "ST-630":
                    return Application.Current.Resources[$"st630-fault-{faultCode}"].ToString();
                case "ST-230":
                    return Application.Current.Resources[$"st230-fault-{faultCode}"].ToString();
                case "HT-230":
                    return Application.Current.Resources[$"ht230-fault-{faultCode}"].ToString();
                case "HT-630":
                    return Application.Current.Resources[$"ht630-fault-{faultCode}"].ToString();
                case "COB-SN":
                    return Application.Current.Resources[$"cobsn-fault-{faultCode}"].ToString();
                case "nCO-9B":
                    return Application.Current.Resources[$"co9x-fault-{faultCode}"].ToString();
                case "nCO-9X":
                    return Application.Current.Resources[$"co9x-fault-{faultCode}"].ToString();
                // Types not named above have no fault text.
                default:
                    return "";
            }
        }

        #endregion

        /// <summary>
        /// Converts the raw EEPROM bytes into hex cells labelled with the memory map colours and names.
        /// </summary>
        public List<EepromData> ConvertByteEepromToHexArray(bool? gen5)
        {
            // Any exception below, such as a null RawEEPROM, a null CurrentUnitstr or a null
            // memory map, is logged and the method returns null.
            try
            {
                // Assigning through the property replaces the list and notifies bindings before
                // the cells are filled.
                HexEEPROM = new List<EepromData>();
                // BitConverter writes each byte as two uppercase hex digits joined by dashes, so
                // splitting on the dash gives one string per byte. For 0x1A, 0x2B it gives 1A-2B,
                // which becomes 1A and 2B.
                string hexString = BitConverter.ToString(RawEEPROM);
                string[] hexValues = hexString.Split('-');

                foreach (string hexValue in hexValues)
                {
                    EepromData cell = new EepromData();
                    cell.HexValue = hexValue;
                    HexEEPROM.Add(cell);
                }

                // Only true selects the large layout; false and null both take the 256-byte
                // layout.
                if (gen5 == true)
                {
                    HexEEPROM = HexEEPROM.ToList();
                    // 256 rows of sixteen bytes, labelled 00 to FF0, cover 4096 cells. The blank
                    // first entry lines up with the column header row.
                    EepromRowLabels = new List<string>() { "  ",
                        "00", "10", "20", "30", "40", "50", "60", "70", "80", "90", "A0", "B0", "C0", "D0", "E0", "F0",
                        "100", "110", "120", "130", "140", "150", "160", "170", "180", "190", "1A0", "1B0", "1C0", "1D0", "1E0", "1F0",
                        "200", "210", "220", "230", "240", "250", "260", "270", "280", "290", "2A0", "2B0", "2C0", "2D0", "2E0", "2F0",
                        "300", "310", "320", "330", "340", "350", "360", "370", "380", "390", "3A0", "3B0", "3C0", "3D0", "3E0", "3F0",
                        "400", "410", "420", "430", "440", "450", "460", "470", "480", "490", "4A0", "4B0", "4C0", "4D0", "4E0", "4F0",
                        "500", "510", "520", "530", "540", "550", "560", "570", "580", "590", "5A0", "5B0", "5C0", "5D0", "5E0", "5F0",
                        "600", "610", "620", "630", "640", "650", "660", "670", "680", "690", "6A0", "6B0", "6C0", "6D0", "6E0", "6F0",
                        "700", "710", "720", "730", "740", "750", "760", "770", "780", "790", "7A0", "7B0", "7C0", "7D0", "7E0", "7F0",
                        "800", "810", "820", "830", "840", "850", "860", "870", "880", "890", "8A0", "8B0", "8C0", "8D0", "8E0", "8F0",
                        "900", "910", "920", "930", "940", "950", "960", "970", "980", "990", "9A0", "9B0", "9C0", "9D0", "9E0", "9F0",
                        "A00", "A10", "A20", "A30", "A40", "A50", "A60", "A70", "A80", "A90", "AA0", "AB0", "AC0", "AD0", "AE0", "AF0",
                        "B00", "B10", "B20", "B30", "B40", "B50", "B60", "B70", "B80", "B90", "BA0", "BB0", "BC0", "BD0", "BE0", "BF0",
                        "C00", "C10", "C20", "C30", "C40", "C50", "C60", "C70", "C80", "C90", "CA0", "CB0", "CC0", "CD0", "CE0", "CF0",
                        "D00", "D10", "D20", "D30", "D40", "D50", "D60", "D70", "D80", "D90", "DA0", "DB0", "DC0", "DD0", "DE0", "DF0",
                        "E00", "E10", "E20", "E30", "E40", "E50", "E60", "E70", "E80", "E90", "EA0", "EB0", "EC0", "ED0", "EE0", "EF0",
                        "F00", "F10", "F20", "F30", "F40", "F50", "F60", "F70", "F80", "F90", "FA0", "FB0", "FC0", "FD0", "FE0", "FF0" };
                }
                else
                {
                    // Keeps at most the first 256 bytes, sixteen rows labelled 00 to F0. A shorter
                    // dump keeps all of its bytes.
                    HexEEPROM = HexEEPROM.Take(256).ToList();
                    EepromRowLabels = new List<string>() { "  ", "00", "10", "20", "30", "40", "50", "60", "70", "80", "90", "A0", "B0", "C0", "D0", "E0", "F0" };
                }

                // Expands the map into one colour per byte, in map order, so each entry's colour
                // fills Size consecutive cells.
                List<string> colours = new List<string>();
                foreach (RalviRen.Services.Unit.Unit.memoryMap entry in CurrentUnitMap.MemoryMap)
                {
                    for (int i = 0; i < entry.Size; i++)
                    {
                        colours.Add(entry.colour);
                    }
                }

                // Takes the text before the first comma, then the part after its last '['. For
                // example, abc[CO-9D,123] gives CO-9D, which has offset 1. Text with no '[' is
                // used whole, and an empty string falls to offset 0.
                int offset = GetEEPROMOffsetForModel(CurrentUnitstr.Split(',').First().Split('[').Last());

                // The map starts at the model's offset. With offset 4, the first map byte colours
                // cell 4, and cells 0 to 3 keep no colour.
                int colourIndex = offset;
                foreach (string colour in colours)
                {
                    // Map bytes that fall past the end of the dump, such as those beyond a
                    // 256-cell limit, are dropped rather than indexed.
                    if (colourIndex < HexEEPROM.Count())
                    {
                        HexEEPROM[colourIndex].Colour = colour;
                    }
                    colourIndex++;
                }

                // Same expansion and offset as the colours, so each cell's name and colour come
                // from the same map entry.
                List<string> names = new List<string>();
                foreach (RalviRen.Services.Unit.Unit.memoryMap entry in CurrentUnitMap.MemoryMap)
                {
                    for (int i = 0; i < entry.Size; i++)
                    {
                        names.Add(entry.Name);
                    }
                }

                int nameIndex = offset;
                foreach (string name in names)
                {
                    if (nameIndex < HexEEPROM.Count())
                    {
                        HexEEPROM[nameIndex].Name = name;
                    }
                    nameIndex++;
                }

                return HexEEPROM;
            }
            catch (Exception ex)
            {
                // HexEEPROM may already hold part of the new cells when this runs; the caller only
                // sees null.
                Log.Error($"Unhandled exception : {ex.InnerException}, {ex.Message}, {ex.StackTrace}");
                return null;
            }
        }

        /// <summary>
        /// The number of leading EEPROM bytes to skip before the memory map begins. Listed models
        /// use 0, 1, 2 or 4, and any other model gets 0.
        /// </summary>
        private int GetEEPROMOffsetForModel(string model)
        {
            switch (model)
            {
                case "ST-620":
                    return 4;
                case "ST-750":
                    return 4;
                case "ST-622":
                    return 4;
                case "ST-625":
                    return 4;
                case "COB-SN":
                    return 0;
                case "nCO-9B":
                    return 2;
                case "nCO-9X":
                    return 2;
                case "CO-9B":
                    return 0;
                case "CO-9D":
                    return 1;
                case "CO-9X":
                    return 0;
                case "ST-623E":
                    return 4;
                case "CO-9X-10":
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns a bitmap of the product picture, or an empty BitmapImage when no file is found
        /// or loading fails.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage GetImage(string unitType)
        {
            // The folder is the current directory followed by a backslash, the configured library
            // path and Images.
            string filepath = $"\\{config.LibraryPath}" + "Images\\";
            // The file name used when the unit's own image entry is empty.
            string fileName = "CO-9D Product Front 400x400px";
            Uri uriSource;
            BitmapImage bitmap = new BitmapImage();
            RalviRen.Services.Unit.Unit currentUnit = new RalviRen.Services.Unit.Unit();
            // If the type is not in the dictionary, currentUnit is left at its default. The next
            // access to it then throws inside the try, and an empty bitmap is returned.
            supportedUnits.SupportedUnit.TryGetValue(unitType, out currentUnit);
            try
            {
                List<XmlAttribute> imagepath = supportedUnits.SupportedUnit.Where(a => a.Value.name_node.InnerText.Contains(unitType)).Select(b => b.Value.image_node).ToList();
                // A unit whose image text is empty keeps the fallback file name.
                if (currentUnit.image_node.InnerText.Length > 0)
                {
                    fileName = currentUnit.image_node.InnerText;
                }

                string path = Directory.GetCurrentDirectory() + filepath;

                // Always looks for a .png file; the name from the unit entry does not include the
                // extension.
                string img = path + fileName + ".png";
                if (File.Exists(img))
                {
                    uriSource = new Uri(img);
                    bitmap = new BitmapImage(uriSource);
                }
                else
                {
                    // A missing file gives an empty bitmap instead of an exception.
                    bitmap = new BitmapImage();
                }


                return bitmap;

            }
            catch
            {
                // Returns whatever bitmap had been built when the failure happened, which is the
                // empty one made at the start unless loading had already replaced it.
                return bitmap;
            }
        }

        /// <summary>
        /// Class used to send text and timestamp to and from converter.
        /// </summary>
        public class DisplayItem
        {
            public string Name { get; set; }
            public string contents { get; set; }
            public DateTime timestampdt { get; set; }
            public string units { get; set; }
        }

        /// <summary>
        /// Class used to send text and timestamp to and from converter.
        /// </summary>
        public class FaultItem
        {
            public string ErrorString { get; set; }
            public int code { get; set; }
            public DateTime timestamp { get; set; }
            public string timestampstr { get; set; }
            public bool State { get; set; }
            public SolidColorBrush stateColour { get; set; }
        }


        /// <summary>
        /// Holds the latest alarm from remote alarms list
        /// </summary>
        public class LatestAlarm : ILatestAlarm
        {
            public string AlarmValue { get; set; }
            public DateTime timestampdt { get; set; }
            public string Alarmdate { get; set; }
        }

        /// <summary>
        /// Class to hold status items
        /// </summary>
        public class StatusItem : BindableBase
        {

            public string AlarmID
            {
                get { return alarmID; }
                set { SetProperty(ref alarmID, value); }
            }

            public string Model
            {
                get { return model; }
                set { SetProperty(ref model, value); }
            }

            public string Priority
            {
                get { return priority; }
                set { SetProperty(ref priority, value); }
            }

            public string FirmwareVer
            {
                get { return firmwareVER; }
                set { SetProperty(ref firmwareVER, value); }
            }
            public string Calibrated
            {
                get { return calibrated; }
                set { SetProperty(ref calibrated, value); }
            }
            private string alarmID = "";
            private string model = "";
            private string priority = "";
            private string firmwareVER = "";
            /// <summary>
            /// Reads No until a value is assigned; the other status fields start empty.
            /// </summary>
            private string calibrated = "No";
        }

        public string ManufacturedData
        {
            get { return manufacturedData; }
            set { SetProperty(ref manufacturedData, value); }
        }

        public string ProductionData
        {
            get { return productionData; }
            set { SetProperty(ref productionData, value); }
        }

        /// <summary>
        /// The first comma-separated part of this text, after its last '[', selects the EEPROM
        /// offset in ConvertByteEepromToHexArray.
        /// </summary>
        public string CurrentUnitstr
        {
            get { return currentUnitstr; }
            set { SetProperty(ref currentUnitstr, value); }
        }

        public string BatchNo
        {
            get { return batchNo; }
            set { SetProperty(ref batchNo, value); }
        }

        public string Comments
        {
            get { return comments; }
            set { SetProperty(ref comments, value); }
        }

        public string RefNo
        {
            get { return refNo; }
            set { SetProperty(ref refNo, value); }
        }

        private string manufacturedData = "";
        private string productionData = "";
        /// <summary>
        /// Empty by default, which gives a model of empty text and so an offset of 0.
        /// </summary>
        private string currentUnitstr = "";
        private string batchNo = "";
        private string comments = "";
        private string refNo = "";

    }
}

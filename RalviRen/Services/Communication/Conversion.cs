/*
 * Decodes a unit's EEPROM image through the model's memory map (the XML that xmlParser reads).
 * The value and record rules are static and take plain bytes, so every model and the Gen5 reader
 * share them: a map entry is read at its MemoryAddress by its Type (ascii, uint, hex, date), and a
 * record slot holds 4 bytes of minutes (big-endian) followed by its value; zero minutes is an
 * empty slot.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using CurrentUnit;
using RalviRen.Services.Logger;
using static CurrentUnit.CurrentUnit;

namespace RalviRen.Services.Communication
{
    using Unit = RalviRen.Services.Unit.Unit;

    public class Conversion
    {
        public const string DateFormat = "dd/MM/yyyy HH:mm:ss";

        private readonly ICurrentUnit cu;
        private readonly ILogger log;

        public Conversion(ICurrentUnit curef, ILogger logref)
        {
            cu = curef;
            log = logref;
        }

        /// <summary>
        /// Decodes cu.RawEEPROM through cu.CurrentUnitMap into the fields the unit screens read.
        /// </summary>
        public void ConvertEEPROM()
        {
            byte[] image = cu.RawEEPROM;
            Unit map = cu.CurrentUnitMap;
            DateTime dateRef = ParseDate(map.Dateref.Value);
            DateTime production = Production(image, map);
            foreach (Unit.memoryMap entry in map.MemoryMap)
            {
                string value = ReadValue(image, Address(entry.MemoryAddress), entry.Size, entry.TypeInfo, dateRef);
                switch (entry.Name)
                {
                    case "SerialNo":
                        cu.StatusData.AlarmID = value;
                        break;
                    case "Model":
                        cu.StatusData.Model = value;
                        break;
                    case "Firmware":
                        cu.StatusData.FirmwareVer = value;
                        cu.smokeAdaptor.Firmware = value;
                        break;
                    case "Calibrated":
                        cu.StatusData.Calibrated = value == "0" ? "No" : "Yes";
                        break;
                    case "ProductionDate":
                        cu.ProductionData = value;
                        break;
                    case "Battery":
                        cu.BatteryVoltage = value;
                        cu.Co2Type2.Battery = value;
                        cu.smokeAdaptor.Battery_Volts = value;
                        break;
                    case "FaultIndex":
                        cu.faultIndex = value;
                        break;
                    case "Temperature":
                        cu.Co2Type2.Temperature = value;
                        cu.smokeAdaptor.Temperature = value;
                        break;
                    case "RawCO":
                        cu.Co2Type2.RawCO = value;
                        break;
                    case "CurrentCO":
                        cu.Co2Type2.CurrentCO = value;
                        break;
                    case "COcalib":
                        cu.Co2Type2.COcalib = value;
                        break;
                    case "DiodeCalib":
                        cu.Co2Type2.DiodeCalib = value;
                        break;
                    case "TodaysPeak":
                        cu.Co2Type2.TodaysPeak = value;
                        break;
                    case "BackupPeak":
                        cu.Co2Type2.BackupPeak = value;
                        break;
                    case "HoursSinceCalibration":
                        cu.smokeAdaptor.HoursSinceCalibration = value;
                        break;
                    case "SmokeThreshold":
                        cu.smokeAdaptor.Smoke_threshold = value;
                        break;
                    case "IRCurrent":
                        cu.smokeAdaptor.IR_Current = value;
                        break;
                    case "SmokeLevel":
                        cu.smokeAdaptor.Smoke_Level = value;
                        break;
                    case "ReflectionThreshold":
                        cu.smokeAdaptor.Reflection_Threshold = value;
                        break;
                    // The hour slots name the fault bits 0 to 3 of the model; 0 hours is no fault.
                    case "LowBatteryHours":
                        cu.smokeAdaptor.LowBatteryHours = HourSlot(value, "0", production);
                        break;
                    case "DegradedChamberHours":
                        cu.smokeAdaptor.degradedChamberhours = HourSlot(value, "1", production);
                        break;
                    case "CalibrationRepairHours":
                        cu.smokeAdaptor.CalibrationRepairHours = HourSlot(value, "2", production);
                        break;
                    case "LostCalibrationHours":
                        cu.smokeAdaptor.LostCalibrationHours = HourSlot(value, "3", production);
                        break;
                }
            }

            cu.LocalAlarms.Clear();
            cu.smokeAdaptor.Alarms.Clear();
            cu.Co2Type2.LastestAlarms.Clear();
            foreach (var slot in ReadStore(image, map.AlarmsGroup, production))
            {
                DisplayItem alarm = Item(slot.name, slot.time);
                alarm.units = slot.value.Length > 0 ? BigEndian(slot.value, 0, slot.value.Length) + " ppm" : "";
                cu.LocalAlarms.Add(alarm);
                cu.smokeAdaptor.Alarms.Add(alarm);
                cu.Co2Type2.LastestAlarms.Add(new LatestAlarm { AlarmValue = alarm.units, Alarmdate = alarm.contents, timestampdt = slot.time });
            }

            cu.DataListLastActivation.Clear();
            cu.RemoteActivations.Clear();
            foreach (var slot in ReadStore(image, map.ActivationGroup, production))
            {
                cu.DataListLastActivation.Add(Item(slot.name, slot.time));
                cu.RemoteActivations.Add(Item(slot.name, slot.time));
            }

            cu.SelfTestEvents.Clear();
            foreach (var slot in ReadStore(image, map.selfTestGroup, production))
            {
                cu.SelfTestEvents.Add(Item(slot.name, slot.time));
            }
            cu.NumSelftests = cu.SelfTestEvents.Count;

            // The event at faultIndex (1-based) is the current fault; the others are history.
            cu.Faultevents = FaultEvents(image, map, production);
            if (cu.Faultevents[0].time == "No Faults") cu.faultIndex = "0";
            cu.CurrentErrorlist.Clear();
            cu.DataListHistoricalFaults.Clear();
            cu.Co2Type2.StoredFaults.Clear();
            int position = 1;
            foreach (FaultEvent fe in cu.Faultevents)
            {
                bool current = int.Parse(cu.faultIndex) == position++;
                foreach (error er in fe.errors)
                {
                    var item = new FaultItem { ErrorString = er.text, code = er.code, timestamp = fe.timestamp, timestampstr = fe.time, State = true, stateColour = new SolidColorBrush(Colors.Red) };
                    if (current)
                    {
                        cu.CurrentErrorlist.Add(item);
                    }
                    else
                    {
                        cu.DataListHistoricalFaults.Add(item);
                        cu.Co2Type2.StoredFaults.Add(Item(er.text, fe.timestamp));
                    }
                }
            }

            // Every fault bit of the model, set (red) or not (green) in the current fault.
            cu.CurrentFaultList.Clear();
            cu.CurrentFaultListFail.Clear();
            cu.CurrentFaultListPass.Clear();
            foreach (KeyValuePair<string, string> fault in map.Faults)
            {
                bool set = cu.CurrentErrorlist.Any(e => e.code.ToString() == fault.Key);
                var item = new FaultItem { ErrorString = fault.Value, code = int.Parse(fault.Key), State = set, stateColour = new SolidColorBrush(set ? Colors.Red : Colors.LimeGreen) };
                cu.CurrentFaultList.Add(item);
                if (set) cu.CurrentFaultListFail.Add(item); else cu.CurrentFaultListPass.Add(item);
            }
            log.Information("EEPROM of " + map.reference_node.Value + " decoded, serial " + cu.StatusData.AlarmID);
        }

        private static DisplayItem Item(string name, DateTime time)
        {
            return new DisplayItem { Name = name, contents = time.ToString(DateFormat, CultureInfo.InvariantCulture), timestampdt = time, units = "" };
        }

        private DisplayItem HourSlot(string hours, string code, DateTime production)
        {
            DisplayItem slot = Item(hours == "0" ? "No Fault" : cu.CurrentUnitMap.Faults[code], production.AddHours(double.Parse(hours, CultureInfo.InvariantCulture)));
            slot.units = hours + " h";
            return slot;
        }

        #region value and record rules

        /// <summary>
        /// "0x40" or "40" (hex) to 64.
        /// </summary>
        public static int Address(string memoryAddress)
        {
            return Convert.ToInt32(memoryAddress.Trim(), 16);
        }

        /// <summary>
        /// The size bytes at address as one big-endian unsigned number.
        /// </summary>
        public static ulong BigEndian(byte[] image, int address, int size)
        {
            ulong value = 0;
            for (int i = 0; i < size; i++)
            {
                value = (value << 8) | image[address + i];
            }
            return value;
        }

        /// <summary>
        /// A map entry as text: ascii (trailing 00/FF dropped), uint (decimal), hex (hex digits) or
        /// date (big-endian minutes since dateRef, as dd/MM/yyyy HH:mm:ss).
        /// </summary>
        public static string ReadValue(byte[] image, int address, int size, string type, DateTime dateRef)
        {
            var bytes = image.Skip(address).Take(size).ToArray();
            switch (type.ToLowerInvariant())
            {
                case "ascii":
                    int length = bytes.Length;
                    while (length > 0 && (bytes[length - 1] == 0x00 || bytes[length - 1] == 0xFF)) length--;
                    return System.Text.Encoding.ASCII.GetString(bytes, 0, length);
                case "uint":
                    return BigEndian(image, address, size).ToString(CultureInfo.InvariantCulture);
                case "hex":
                    return BitConverter.ToString(bytes).Replace("-", "");
                case "date":
                    return dateRef.AddMinutes(BigEndian(image, address, size)).ToString(DateFormat, CultureInfo.InvariantCulture);
                default:
                    throw new ArgumentException("Unknown memory map type " + type);
            }
        }

        /// <summary>
        /// A record slot of size bytes at address: returns its minutes and puts the bytes after them
        /// into value. Zero minutes is an empty slot.
        /// </summary>
        public static uint ReadSlot(byte[] image, int address, int size, out byte[] value)
        {
            value = image.Skip(address + 4).Take(size - 4).ToArray();
            return (uint)BigEndian(image, address, 4);
        }

        /// <summary>
        /// The numbers of the set bits of a fault word read as a big-endian number, lowest first:
        /// {0x00, 0x05} gives 0 and 2.
        /// </summary>
        public static List<int> FaultCodes(byte[] word)
        {
            var codes = new List<int>();
            for (int bit = 0; bit < word.Length * 8; bit++)
            {
                if ((word[word.Length - 1 - bit / 8] & (1 << (bit % 8))) != 0) codes.Add(bit);
            }
            return codes;
        }

        /// <summary>
        /// A model's DateRef attribute (dd/MM/yyyy HH:mm:ss).
        /// </summary>
        public static DateTime ParseDate(string text)
        {
            return DateTime.ParseExact(text, DateFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The mock image of a model, MockData\<Reference>.txt in the library folder: the bytes as
        /// hex pairs separated by '-', as BitConverter writes them.
        /// </summary>
        public static byte[] ReadMockImage(string libraryPath, string reference)
        {
            string text = System.IO.File.ReadAllText(System.IO.Path.Combine(libraryPath, "MockData", reference + ".txt"));
            return text.Trim().Split('-').Select(pair => Convert.ToByte(pair, 16)).ToArray();
        }

        /// <summary>
        /// The production time: DateRef plus the minutes of the map's ProductionDate entry. Record
        /// slots count their minutes from it.
        /// </summary>
        public static DateTime Production(byte[] image, Unit map)
        {
            Unit.memoryMap entry = map.MemoryMap.First(m => m.Name == "ProductionDate");
            return ParseDate(map.Dateref.Value).AddMinutes(BigEndian(image, Address(entry.MemoryAddress), entry.Size));
        }

        /// <summary>
        /// The non-empty slots of a store in slot order: their name, time (production plus minutes)
        /// and value bytes.
        /// </summary>
        public static List<(string name, DateTime time, byte[] value)> ReadStore(byte[] image, List<Unit.eepromInfo> store, DateTime production)
        {
            var slots = new List<(string name, DateTime time, byte[] value)>();
            foreach (Unit.eepromInfo slot in store)
            {
                uint minutes = ReadSlot(image, Address(slot.MemoryAddress), slot.SizeInfo, out byte[] value);
                if (minutes != 0) slots.Add((slot.Name, production.AddMinutes(minutes), value));
            }
            return slots;
        }

        /// <summary>
        /// The fault store as fault events in slot order, each error a set bit of the fault word
        /// named by the model's faults; with no fault recorded, one event whose time is "No Faults".
        /// </summary>
        public static List<FaultEvent> FaultEvents(byte[] image, Unit map, DateTime production)
        {
            var events = new List<FaultEvent>();
            foreach (var slot in ReadStore(image, map.FaultGroup, production))
            {
                events.Add(new FaultEvent
                {
                    name = slot.name,
                    time = slot.time.ToString(DateFormat, CultureInfo.InvariantCulture),
                    timestamp = slot.time,
                    errors = FaultCodes(slot.value).Select(code => new error { code = code, text = map.Faults[code.ToString()] }).ToList(),
                });
            }
            if (events.Count == 0) events.Add(new FaultEvent { time = "No Faults", errors = new List<error>() });
            return events;
        }

        #endregion
    }
}

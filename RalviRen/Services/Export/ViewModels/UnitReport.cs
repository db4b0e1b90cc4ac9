/*
 * The report of the current unit: model, serial, firmware, battery, production date, batch
 * number, alarms (newest first) and faults, read from the current unit, or from the Gen5 results
 * for comms "5". Rows gives it as labelled text rows for the writers; Folder and FileName give
 * where an export goes by default: the tier's report folder (the rule of the unit screen's
 * open-folder command) and model_serial_time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CurrentUnit;
using RalviRen.Services.Communication;
using RalviRen.Services.Comms.Interfaces;

namespace RalviRen.Services.Export.ViewModels
{
    public class UnitReport
    {
        public string Model { get; set; } = "";
        public string Serial { get; set; } = "";
        public string Firmware { get; set; } = "";
        public string Battery { get; set; } = "";
        public string ProductionDate { get; set; } = "";
        public string BatchNo { get; set; } = "";
        public List<AlarmEvents> Alarms { get; set; } = new List<AlarmEvents>();
        /// <summary>
        /// Time text and fault text.
        /// </summary>
        public List<KeyValuePair<string, string>> Faults { get; set; } = new List<KeyValuePair<string, string>>();

        public static string Label(string key)
        {
            return System.Windows.Application.Current.Resources[key].ToString();
        }

        private static string Time(DateTime time)
        {
            return time.ToString(Conversion.DateFormat, CultureInfo.InvariantCulture);
        }

        public static UnitReport From(ICurrentUnit cu, IGen5Results gen5results)
        {
            var report = new UnitReport { Model = cu.CurrentUnitstr.Split(',').First().Split('[').Last(), BatchNo = cu.BatchNo };
            if (cu.CurrentUnitMap.comms_node?.InnerText == "5")
            {
                report.Serial = gen5results.DeviceID;
                report.Firmware = gen5results.Firmware;
                report.ProductionDate = gen5results.dateTimeManuf;
                // The latest battery reading, as the Gen5 screen shows it: "3012" -> "3.012V".
                int latest = int.Parse(gen5results.batteryMeasIndex) - 1;
                report.Battery = (latest == -1 ? gen5results.firstBattLevel : gen5results.batteryLevel[latest]) + "V";
                if (report.Battery.Length > 2) report.Battery = report.Battery.Insert(1, ".");
                // An alarm slot timed at manufacture is empty.
                for (int i = 0; i < Math.Min(gen5results.alarmTimes.Count, gen5results.alarmValues.Count); i++)
                {
                    if (gen5results.alarmTimes[i] != gen5results.dateTimeManuf)
                        report.Alarms.Add(new AlarmEvents { time = Conversion.ParseDate(gen5results.alarmTimes[i]), value = gen5results.alarmValues[i] + " ppm" });
                }
                foreach (var fe in gen5results.Faultevents)
                {
                    report.Faults.AddRange(fe.errors.Select(e => new KeyValuePair<string, string>(Time(fe.time), e.text)));
                }
            }
            else
            {
                report.Serial = cu.StatusData.AlarmID;
                report.Firmware = cu.StatusData.FirmwareVer;
                report.ProductionDate = cu.ProductionData;
                report.Battery = cu.BatteryVoltage + "V";
                // Empty slots (0 ppm or no time) are left out, as on the unit screen.
                report.Alarms.AddRange(cu.LocalAlarms.Where(x => x.units != "0 ppm" && x.timestampdt != DateTime.MinValue)
                    .Select(x => new AlarmEvents { time = x.timestampdt, value = (x.Name + " " + x.units).Trim() }));
                foreach (FaultEvent fe in cu.Faultevents)
                {
                    // Models that GetFaultText has no case for (ST-625) keep the fault name from the XML.
                    report.Faults.AddRange(fe.errors.Select(e =>
                    {
                        string text = cu.GetFaultText(report.Model, e.code);
                        return new KeyValuePair<string, string>(fe.time, text == "" ? e.text : text);
                    }));
                }
                // The smoke adaptor's hour slots (comms "4") are faults when named other than "No Fault".
                var hours = new[] { cu.smokeAdaptor.LowBatteryHours, cu.smokeAdaptor.degradedChamberhours, cu.smokeAdaptor.CalibrationRepairHours, cu.smokeAdaptor.LostCalibrationHours };
                var keys = new[] { "Lowbatthrs", "degradedchamberhrs", "CalibrationrepairHours", "LostCalHours" };
                for (int i = 0; i < hours.Length; i++)
                {
                    if (!string.IsNullOrEmpty(hours[i].Name) && hours[i].Name != "No Fault")
                        report.Faults.Add(new KeyValuePair<string, string>(Time(hours[i].timestampdt), Label(keys[i])));
                }
            }
            report.Alarms = report.Alarms.OrderByDescending(a => a.time).ToList();
            return report;
        }

        public List<string[]> Rows(Func<string, string> label)
        {
            var rows = new List<string[]>
            {
                new[] { label("Model"), Model },
                new[] { label("SerialNo"), Serial },
                new[] { label("Firmware"), Firmware },
                new[] { label("batVolt"), Battery },
                new[] { label("ManufacturedData"), ProductionDate },
                new[] { label("BatchNo"), BatchNo },
                new[] { label("Alarms") }
            };
            rows.AddRange(Alarms.Select(a => new[] { Time(a.time), a.value }));
            rows.Add(new[] { label("Faults") });
            rows.AddRange(Faults.Select(f => new[] { f.Key, f.Value }));
            return rows;
        }

        /// <summary>
        /// No separator is added: ReportPath ends with one. Tier "1" and "2" have their folders,
        /// any other tier exports into ReportPath itself.
        /// </summary>
        public static string Folder(string reportPath, string tier)
        {
            return reportPath + (tier == "1" ? "Bulk Process (Level 1)" : tier == "2" ? "Diagnostic Files (Level 2)" : "");
        }

        public string FileName(DateTime time)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2:yyyyMMdd_HHmmss}", Model, Serial, time);
        }

        /// <summary>
        /// Writes the rows once for each type that types ("CSV|PDF|Docx") lists, creating the folder
        /// when it is missing, and returns the files written.
        /// </summary>
        public static List<string> Write(string folder, string name, string types, List<string[]> rows)
        {
            Directory.CreateDirectory(folder);
            var files = new List<string>();
            foreach (string type in types.Split('|'))
            {
                string file = Path.Combine(folder, name + "." + type.ToLowerInvariant());
                switch (type)
                {
                    case "CSV": ReportWriters.Csv(file, rows); break;
                    case "PDF": ReportWriters.Pdf(file, rows); break;
                    case "Docx": ReportWriters.Docx(file, rows); break;
                    default: continue;
                }
                files.Add(file);
            }
            return files;
        }

        /// <summary>
        /// Writes this report and returns the export-complete text naming the files.
        /// </summary>
        public string Save(string folder, string name, string types)
        {
            List<string> files = Write(folder, name, types, Rows(Label));
            return Label("ExportComplete") + Environment.NewLine + string.Join(Environment.NewLine, files);
        }
    }
}

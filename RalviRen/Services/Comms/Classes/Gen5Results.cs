/*
 * Holds the decoded results of a Gen5 read as one shared object: Gen5Comms passes its injected
 * instance to Gen5Protocol.Decode after each read, so anything holding the same IGen5Results sees
 * the latest decode. Every property is a plain settable value with an initializer except
 * CurrentFault, so lists can be enumerated and texts read before any read has happened.
 */
using RalviRen.Services.Comms.Interfaces;
using System;
using System.Collections.Generic;

namespace RalviRen.Services.Comms.Classes
{
    /// <summary>
    /// The shared results of the last Gen5 read; every list and text starts empty.
    /// </summary>
    public class Gen5Results : IGen5Results
    {
        public CalibrationData calibPrimary { get; set; } = new CalibrationData();
        public CalibrationData calibSecondary { get; set; } = new CalibrationData();

        public string SANum { get; set; } = "";
        public string Firmware { get; set; } = "";
        public string DeviceID { get; set; } = "";
        public string deviceType { get; set; } = "";
        public string dateTimeManuf { get; set; } = "";
        public string selfTestIndex { get; set; } = "";
        public string localAlarmINdex { get; set; } = "";
        public string functionalityFlag { get; set; } = "";
        public string currentTime { get; set; } = "";
        public string averageCO { get; set; } = "";
        public string averageTemp { get; set; } = "";
        public string averageHum { get; set; } = "";
        public string COVariance { get; set; } = "";
        public string batteryMeasIndex { get; set; } = "";
        public string firstBattLevel { get; set; } = "";
        public string firstBattImp { get; set; } = "";
        public List<string> batteryLevel { get; set; } = new List<string>();
        public List<string> batteryImp { get; set; } = new List<string>();
        public string selfTestCount { get; set; } = "";
        public string alarmEventCount { get; set; } = "";
        public List<string> alarmTimes { get; set; } = new List<string>();
        public List<string> alarmValues { get; set; } = new List<string>();
        public List<bool> thermoptekBIts { get; set; } = new List<bool>();
        public string activationCount { get; set; } = "";
        public string firstActivationTIime { get; set; } = "";
        public List<DateTime> lastActivations { get; set; } = new List<DateTime>();
        public List<string> faultTImes { get; set; } = new List<string>();
        public List<DateTime> selfTestTime { get; set; } = new List<DateTime>();
        /// <summary>
        /// Starts at "0" where the other texts start empty, so int.Parse on it succeeds even before
        /// a read; int.Parse of an empty string would throw a FormatException.
        /// </summary>
        public string faultIndex { get; set; } = "0";
        public List<byte[]> faultWord { get; set; } = new List<byte[]>();

        public List<FunctionalityFlags> FunctionFlags { get; set; } = new List<FunctionalityFlags>();
        public List<FaultEvents> Faultevents { get; set; } = new List<FaultEvents>();
        public List<FaultEvents> HistoricFaults { get; set; } = new List<FaultEvents>();
        /// <summary>
        /// The only property without an initializer: it is null until assigned, so readers must
        /// check it before use.
        /// </summary>
        public FaultEvents CurrentFault { get; set; }
        public List<string> FunctionFlagsText { get; set; } = new List<string>();
    }
}

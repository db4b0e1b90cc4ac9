/*
 * Declares a contract of readable and writable properties for a set of results, mostly held as
 * strings, with lists for repeated entries and typed lists for flags, fault events and times. It
 * defines no behaviour, so every value is whatever an implementer assigns.
 */
using RalviRen.Services.Comms.Classes;
using System;
using System.Collections.Generic;

namespace RalviRen.Services.Comms.Interfaces
{
    public interface IGen5Results
    {
        /// <summary>
        /// Two separate CalibrationData slots, each set independently.
        /// </summary>
        CalibrationData calibPrimary { get; set; }
        CalibrationData calibSecondary { get; set; }

        string SANum { get; set; }
        string Firmware { get; set; }
        string DeviceID { get; set; }
        string deviceType { get; set; }
        string dateTimeManuf { get; set; }
        string selfTestIndex { get; set; }
        string localAlarmINdex { get; set; }
        string functionalityFlag { get; set; }
        string currentTime { get; set; }
        string averageCO { get; set; }
        string averageTemp { get; set; }
        string averageHum { get; set; }
        string COVariance { get; set; }
        string batteryMeasIndex { get; set; }
        string firstBattLevel { get; set; }
        string firstBattImp { get; set; }
        /// <summary>
        /// Two string lists with no declared link between their lengths.
        /// </summary>
        List<string> batteryLevel { get; set; }
        List<string> batteryImp { get; set; }
        string selfTestCount { get; set; }
        string alarmEventCount { get; set; }
        List<string> alarmTimes { get; set; }
        List<string> alarmValues { get; set; }
        List<bool> thermoptekBIts { get; set; }
        string activationCount { get; set; }
        string firstActivationTIime { get; set; }
        /// <summary>
        /// These times are typed as DateTime, unlike the string-typed times elsewhere.
        /// </summary>
        List<DateTime> lastActivations { get; set; }
        List<string> faultTImes { get; set; }
        List<DateTime>selfTestTime { get; set; }
        string faultIndex { get; set; }
        /// <summary>
        /// Each entry is a raw byte array whose length the interface does not fix.
        /// </summary>
        List<byte[]> faultWord { get; set; }

        List<FunctionalityFlags> FunctionFlags { get; set; }
        List<FaultEvents>Faultevents { get; set; }
        /// <summary>
        /// FaultEvents appears as two lists and one single value, and the interface does not say
        /// how they relate.
        /// </summary>
        List<FaultEvents> HistoricFaults { get; set; }
        FaultEvents CurrentFault { get; set; }
        /// <summary>
        /// A string list kept apart from FunctionFlags; nothing here makes the two match.
        /// </summary>
        List<string> FunctionFlagsText { get; set; }
    }
}

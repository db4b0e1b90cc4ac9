namespace RalviRen.Services.Comms.Classes
{
    /// <summary>
    /// The functions a Gen5 unit reports in its functionality flag word, one member per bit (the
    /// member's value is its bit number, lowest bit first).
    /// </summary>
    public enum FunctionalityFlags
    {
        FnSmokeSensor = 0,
        FnHeatSensor = 1,
        FnCOSensor = 2,
        FnHumiditySensor = 3,
        FnRadioInterconnect = 4,
        FnWiredInterconnect = 5,
        FnAlarmHush = 6,
        FnAutoSelfTest = 7,
    }
}

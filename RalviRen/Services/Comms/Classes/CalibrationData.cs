/*
 * Holds eight unsigned 16-bit calibration values as settable properties; each starts at zero, so a
 * new instance reads as all zero until every value is assigned.
 */
namespace RalviRen.Services.Comms.Classes
{

    public class CalibrationData
    {
        public ushort ReflectionTHreshold { get; set; } = 0;
        public ushort SmokeTreshold { get; set; } = 0;
        public ushort COCF { get; set; } = 0;
        public ushort COcalibrationValue { get; set; } = 0;
        public ushort TemperataureValue { get; set; } = 0;
        public ushort HumidityValue { get; set; } = 0;
        public ushort LowBatteryThreshold { get; set; } = 0;
        public ushort COVarienceThreshold { get; set; } = 0;

    }
}

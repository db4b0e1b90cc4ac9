/*
 * Names each device command twice: as an enum ordinal and as the byte code sent, with EEprom
 * reading sent as a multi-byte frame.
 */
namespace RalviRen.Services.Communication
{
    public class Commands
    {
        /// <summary>
        /// Members run 0 to 12 and are not the wire values; Status is 0 here but 0x41 as a
        /// constant.
        /// </summary>
        public enum Cmds
        {
            Status = 0,
            GetOpData = 1,
            GetEEpromData = 2,
            StartLive = 3,
            StopLive = 4,
            ResetOpHours = 5,
            ResetActivations = 6,
            ClearAlarms = 7,
            ClearFaults = 8,
            ResetCalibration = 9,
            CleanCalibration = 10,
            AerosolCalibration = 11,
            FinishCalibration = 12,
        }
        // Defining the components of a command
        public const byte Status = 0x41;
        public const byte GetOpData = 0x81;
        /// <summary>
        /// This command is a nine-byte array rather than a single byte, so callers send the whole
        /// sequence.
        /// </summary>
        public static readonly byte[] GetEEprom = new byte[]
                  {
                    0xC5,
                    0x00, // Start Device
                    0x00, // Start Device
                    0x00, // Start Device Address
                    0x11, // Command
                    0x03, // Command
                    0x00, // Argument Bytes Count *
                    0x07, // Argument Bytes Count
                    1,
                  };

        /// <summary>
        /// Const values are compiled into calling assemblies, so changing one needs those callers
        /// rebuilt.
        /// </summary>
        public const byte Startlive = 0x83;
        public const byte Stoplive = 0x84;
        public const byte ResetOpHours = 0x85;
        public const byte ResetActivations =  0x86;
        public const byte ClearAlarms = 0x87;
        public const byte ClearFaults = 0x88;
        /// <summary>
        /// Byte codes don't follow enum order: ResetCalibration is 0x82, while the other
        /// calibration steps use 0x65 to 0x67.
        /// </summary>
        public const byte ResetCalibration = 0x82;
        public const byte CleanCalibration = 0x67;
        public const byte AerosolCalibration = 0x65;

        public const byte FinishCalibration = 0x66;
    }
}

using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Windows;

namespace RalviRen.Services.Communication
{
    public interface ICommsService
    {
        /// <summary>
        /// The model names the home screen offers.
        /// </summary>
        ObservableCollection<string> AvailableUnits { get; set; }
        /// <summary>
        /// Set by the start's /mock argument: units are read from Library\MockData instead of a port.
        /// </summary>
        bool useMockData { get; set; }
        bool OkToProceed { get; set; }
        /// <summary>
        /// While true, the port check of PortScanEvent runs; it is lowered while a command or live
        /// data runs.
        /// </summary>
        bool CmdInProgress { get; set; }
        bool DeviceReadComplete { get; set; }
        Visibility ShowTimeout { get; set; }
        SerialPort SelectedPort { get; set; }

        void ScanForDevices(string userInitiated);
        bool Connect(bool tempMode);
        void Disconnect();
        void SendCommand(byte[] command);
    }
}

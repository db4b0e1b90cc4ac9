using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Windows;

namespace RalviRen.Services.Communication
{
    public class CommsService : ICommsService
    {
        public ObservableCollection<string> AvailableUnits { get; set; } = new ObservableCollection<string>();
        public bool useMockData { get; set; }
        public bool OkToProceed { get; set; }
        public bool CmdInProgress { get; set; } = true;
        public bool DeviceReadComplete { get; set; }
        public Visibility ShowTimeout { get; set; } = Visibility.Hidden;
        public SerialPort SelectedPort { get; set; } = new SerialPort();

        public void ScanForDevices(string userInitiated)
        {
            throw new NotImplementedException();
        }

        public bool Connect(bool tempMode)
        {
            throw new NotImplementedException();
        }

        public void Disconnect()
        {
            throw new NotImplementedException();
        }

        public void SendCommand(byte[] command)
        {
            throw new NotImplementedException();
        }
    }
}

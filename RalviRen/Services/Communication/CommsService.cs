/*
 * Owns the serial port shared with Gen5Comms and reads the EEPROM of units whose comms node is not
 * "5". ScanForDevices picks the port name, Connect opens it at the model's baud, and GetData
 * starts ReadUnit on a worker task. ReadUnit takes the image from the mock file or ReadEEPROM and
 * posts it to the dispatcher, where ReadComplete decodes it through Conversion into the current
 * unit. A failure on either thread closes the read popups and shows a message, with a timeout
 * getting its own box.
 */
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using CurrentUnit;
using Prism.Events;
using RalviRen.Configuration.Models;
using RalviRen.Events;
using RalviRen.Services.Logger;

namespace RalviRen.Services.Communication
{
    /// <summary>
    /// The serial line to a unit of comms types 1 to 4: port choice, connection, commands, and the
    /// read of the unit's EEPROM on GetDataEvent (Gen5Comms reads comms type 5).
    /// </summary>
    public class CommsService : ICommsService
    {
        public ObservableCollection<string> AvailableUnits { get; set; } = new ObservableCollection<string>();
        public bool useMockData { get; set; }
        public bool OkToProceed { get; set; }
        /// <summary>
        /// Starts true and is not changed here, so PortScan's check is active from the start.
        /// </summary>
        public bool CmdInProgress { get; set; } = true;
        public bool DeviceReadComplete { get; set; }
        public Visibility ShowTimeout { get; set; } = Visibility.Hidden;
        /// <summary>
        /// A Read or ReadByte that gets no byte for 10 s throws TimeoutException, which both this
        /// service and Gen5Comms turn into the read-timeout message.
        /// </summary>
        public SerialPort SelectedPort { get; set; } = new SerialPort() { ReadTimeout = 10000 };

        private readonly IEventAggregator ea;
        private readonly ILogger log;
        private readonly IConfigDatabaseRepo config;
        private readonly ICurrentUnit cu;
        /// <summary>
        /// Set by Connect(tempMode): the port is closed again once the read has finished.
        /// </summary>
        private bool closeAfterRead;

        public CommsService(IEventAggregator earef, ILogger logref, IConfigDatabaseRepo configref, ICurrentUnit curef)
        {
            ea = earef;
            log = logref;
            config = configref;
            cu = curef;
            ea.GetEvent<GetDataEvent>().Subscribe(GetData);
            ea.GetEvent<PortScanEvent>().Subscribe(PortScan);
        }

        /// <summary>
        /// Chooses the configured ComPort when present, else the first port found.
        /// </summary>
        public void ScanForDevices(string userInitiated)
        {
            string[] ports = SerialPort.GetPortNames();
            if (ports.Length > 0 && !SelectedPort.IsOpen)
            {
                // PortName is changed only while the port is closed, since SerialPort rejects a
                // new name on an open port. With ports COM3 and COM5, a configured COM5 is kept; a
                // configured COM7 falls back to COM3.
                SelectedPort.PortName = ports.Contains(config.ComPort) ? config.ComPort : ports[0];
            }
            OkToProceed = ports.Length > 0 || useMockData;
            log.Information($"Port scan (user initiated: {userInitiated == "true"}): {string.Join(", ", ports)}; selected {SelectedPort.PortName}");
        }

        public bool Connect(bool tempMode)
        {
            // Mock reads need no port, so nothing is opened and false is returned.
            if (useMockData) return false;
            try
            {
                // Recorded before the open attempt, so it stays set even if opening fails; a port
                // already open keeps its current baud.
                closeAfterRead = tempMode;
                if (!SelectedPort.IsOpen)
                {
                    SelectedPort.BaudRate = Convert.ToInt32(cu.CurrentUnitMap.Baud.Value);
                    SelectedPort.Open();
                }
                return true;
            }
            catch (Exception ex)
            {
                log.Error("CommsService Connect: unable to open " + SelectedPort.PortName + ", " + ex.Message);
                return false;
            }
        }

        public void Disconnect()
        {
            try
            {
                if (SelectedPort.IsOpen) SelectedPort.Close();
            }
            catch (Exception ex)
            {
                log.Error("CommsService Disconnect: " + ex.Message);
            }
        }

        public void SendCommand(byte[] command)
        {
            try
            {
                SelectedPort.Write(command, 0, command.Length);
            }
            catch (Exception ex)
            {
                // Errors are logged with the command bytes in BitConverter form, such as 01-0A,
                // and not rethrown, so callers get no signal of a failed write.
                log.Error("CommsService SendCommand " + BitConverter.ToString(command) + ": " + ex.Message);
            }
        }

        /// <summary>
        /// The timer's port check; an open port that vanished means the cable was unplugged.
        /// </summary>
        private void PortScan(string ignore)
        {
            // Only an open port whose name no longer appears among the system's ports counts as
            // unplugged; a closed port is never reported.
            if (CmdInProgress && SelectedPort.IsOpen && !SerialPort.GetPortNames().Contains(SelectedPort.PortName))
            {
                log.Error("CommsService: port " + SelectedPort.PortName + " is gone");
                Disconnect();
                ea.GetEvent<showCableUnpluggedEvent>().Publish();
            }
        }

        private void GetData()
        {
            if (cu.CurrentUnitMap.comms_node.InnerText == "5") return;
            DeviceReadComplete = false;
            ea.GetEvent<showwaitingevent>().Publish(Application.Current.Resources["ReadingUnit"].ToString());
            // Not awaited: ReadUnit catches its own failures and reports them through the
            // dispatcher.
            Task.Run(() => ReadUnit());
        }

        /// <summary>
        /// Runs off the UI thread; the result goes back to it.
        /// </summary>
        private void ReadUnit()
        {
            try
            {
                byte[] image = useMockData
                    ? Conversion.ReadMockImage(config.LibraryPath, cu.CurrentUnitMap.reference_node.Value)
                    : ReadEEPROM();
                Application.Current.Dispatcher.BeginInvoke(new Action(() => ReadComplete(image)));
            }
            catch (TimeoutException ex)
            {
                log.Error("CommsService read: the unit did not answer, " + ex.Message);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ShowTimeout = Visibility.Visible;
                    CloseReadPopups();
                    ea.GetEvent<MessageBoxOpenEvent>().Publish(Application.Current.Resources["ReadTimeout"].ToString() + "|Red");
                }));
            }
            catch (Exception ex)
            {
                ReadFailed(ex);
            }
        }

        private byte[] ReadEEPROM()
        {
            try
            {
                // Stale bytes left in the input buffer would otherwise be taken as the start of
                // the image.
                SelectedPort.DiscardInBuffer();
                SelectedPort.Write(Commands.GetEEprom, 0, Commands.GetEEprom.Length);
                byte[] image = new byte[256];
                // Read may return fewer bytes than asked, so the loop reads into the remaining
                // space: 100 bytes and then 156 fill the 256. A unit that stops sending ends the
                // loop with a TimeoutException after ReadTimeout.
                for (int read = 0; read < image.Length;)
                {
                    read += SelectedPort.Read(image, read, image.Length - read);
                }
                return image;
            }
            finally
            {
                // Runs on success and failure alike, so a port opened by Connect(true) is closed
                // after one read.
                if (closeAfterRead) Disconnect();
            }
        }

        private void ReadComplete(byte[] image)
        {
            try
            {
                // Conversion reads the image from cu.RawEEPROM, so it must be stored first; if
                // decoding throws, the new image stays stored while DeviceReadComplete stays
                // false.
                cu.RawEEPROM = image;
                new Conversion(cu, log).ConvertEEPROM();
                DeviceReadComplete = true;
                CloseReadPopups();
                ea.GetEvent<TestCompleteEvent>().Publish();
            }
            catch (Exception ex)
            {
                ReadFailed(ex);
            }
        }

        private void ReadFailed(Exception ex)
        {
            // Posts its UI work itself, so it works when called from the worker thread or from
            // ReadComplete on the dispatcher.
            log.Error("CommsService read failed: " + ex.Message + " " + ex.StackTrace);
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CloseReadPopups();
                ea.GetEvent<showGenericErrorEvent>().Publish(ex.Message);
            }));
        }

        private void CloseReadPopups()
        {
            ea.GetEvent<closewaitingevent>().Publish();
            ea.GetEvent<closePressTestButtonEvent>().Publish();
        }
    }
}

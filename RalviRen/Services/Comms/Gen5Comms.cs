/*
 * Reads a Gen5 unit when GetDataEvent fires and the current unit map's comms node is "5", leaving
 * the other types to CommsService, which returns on "5". GetData runs the read on a worker task,
 * from the mock file when the comms service's useMockData is set, else through ReadUnit over the
 * shared SelectedPort. The continuation then moves to the dispatcher to decode into the injected
 * results, store the raw image and publish the completion events. A failure of either the read or
 * the decode ends in Failed on the UI thread.
 */
using Prism.Events;
using RalviRen.Configuration.Models;
using RalviRen.Events;
using RalviRen.Services.Communication;
using RalviRen.Services.Comms.Classes;
using RalviRen.Services.Comms.Interfaces;
using RalviRen.Services.Logger;
using CurrentUnit;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace RalviRen.Services.Comms
{
    /// <summary>
    /// Reads Gen5 units (comms type 5) on GetDataEvent.
    /// </summary>
    public class Gen5Comms : IComms
    {
        private readonly IEventAggregator ea;
        private readonly ICommsService comms;
        private readonly ICurrentUnit cu;
        private readonly IGen5Results gen5results;
        private readonly ILogger log;
        private readonly IConfigDatabaseRepo config;

        public Gen5Comms(IEventAggregator earef, ICommsService commsref, ICurrentUnit curef, IGen5Results gen5resultsref, ILogger logref, IConfigDatabaseRepo configref)
        {
            ea = earef;
            comms = commsref;
            cu = curef;
            gen5results = gen5resultsref;
            log = logref;
            config = configref;
            // Prism's default Subscribe keeps only a weak reference, so this object must stay
            // referenced elsewhere for reads of type 5 to keep happening.
            ea.GetEvent<GetDataEvent>().Subscribe(GetData);
        }

        /// <summary>
        /// Reads the image off the UI thread (the mock file in mock mode), then decodes it into the
        /// shared results on the UI thread and publishes TestCompleteEvent.
        /// </summary>
        private void GetData()
        {
            var map = cu.CurrentUnitMap;
            if (map.comms_node.InnerText != "5") return;
            ea.GetEvent<showwaitingevent>().Publish(Application.Current.Resources["ReadingUnit"].ToString());
            // The continuation runs whether the task faulted or not; GetResult below rethrows the
            // task's own exception rather than an AggregateException, so a port timeout still
            // reaches Failed as a TimeoutException.
            Task.Run(() => comms.useMockData ? Conversion.ReadMockImage(config.LibraryPath, map.reference_node.Value) : ReadUnit(map)).ContinueWith(read =>
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        byte[] image = read.GetAwaiter().GetResult();
                        Gen5Protocol.Decode(image, map, gen5results);
                        // Set only after Decode returns, so a failed decode leaves the previous
                        // image in place.
                        cu.RawEEPROM = image;
                        ea.GetEvent<closewaitingevent>().Publish();
                        ea.GetEvent<TestCompleteEvent>().Publish();
                    }
                    catch (Exception ex)
                    {
                        Failed(ex);
                    }
                })));
        }

        /// <summary>
        /// [ENTERBIST] -> ACK, [REQUESTEEPROM] -> the image frame, [EXITBIST] -> ACK, at the model's Baud.
        /// </summary>
        private byte[] ReadUnit(RalviRen.Services.Unit.Unit map)
        {
            var c = new Gen5Commands();
            var port = comms.SelectedPort;
            // The baud comes from the model map; setting it also takes effect on a port that is
            // already open.
            port.BaudRate = int.Parse(map.Baud.Value);
            if (!port.IsOpen) port.Open();
            try
            {
                Action<byte[]> write = b => port.Write(b, 0, b.Length);
                // Each step must succeed before the next: a throwing Send skips the rest, the
                // finally closes the port and the exception travels back through the task. With
                // the 10000 ms ReadTimeout that CommsService gives the port, a silent unit
                // surfaces as a TimeoutException.
                Gen5Protocol.Send(new commandInfo { command = c.ENTERBIST }, write, port.ReadByte);
                byte[] image = Gen5Protocol.Send(new commandInfo { command = c.REQUESTEEPROM, response = true }, write, port.ReadByte);
                Gen5Protocol.Send(new commandInfo { command = c.EXITBIST }, write, port.ReadByte);
                return image;
            }
            finally
            {
                // Closes the port even when it was open on entry, so a connection opened through
                // CommsService.Connect does not outlast a Gen5 read.
                port.Close();
            }
        }

        /// <summary>
        /// A timeout shows the read-timeout message box; any other failure (NAK included) the generic error.
        /// </summary>
        private void Failed(Exception ex)
        {
            log.Error($"Gen5 read failed : {ex.Message}, {ex.StackTrace}");
            ea.GetEvent<closewaitingevent>().Publish();
            // Only a TimeoutException takes this branch; it also sets the comms service's
            // ShowTimeout and shows the read-timeout text instead of the exception message.
            if (ex is TimeoutException)
            {
                comms.ShowTimeout = Visibility.Visible;
                ea.GetEvent<MessageBoxOpenEvent>().Publish(Application.Current.Resources["ReadTimeout"].ToString() + "|Red");
            }
            else
            {
                ea.GetEvent<showGenericErrorEvent>().Publish(ex.Message);
            }
        }
    }
}

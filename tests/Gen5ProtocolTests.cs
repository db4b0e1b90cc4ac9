/*
 * Tests the Gen5 serial protocol. Frame wraps and escapes a payload. Send writes a command and
 * reads either an acknowledgement or a framed reply through the two delegates it is given. Decode
 * fills Gen5Results from an EEPROM image, using the P0230 model loaded by xmlParser.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalviRen.Configuration.Models;
using RalviRen.Services.Comms.Classes;
using RalviRen.Services.Unit;
using RalviRen.Services.xmlParser;
using Xunit;

namespace DiagnosticSoftware.Tests
{
    public class Gen5ProtocolTests
    {
        /// <summary>
        /// The Library folder is expected next to the test binaries.
        /// </summary>
        private static readonly string Library = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Library");

        [Fact]
        public void APayloadHoldingStxEtxAndEscIsEscapedAndComesBackWhole()
        {
            var payload = new byte[] { 0x41, 0x02, 0x03, 0x1B, 0x00 };
            var frame = Gen5Protocol.Frame(payload);
            // Frame is STX, the payload, ETX. Each 0x02, 0x03 or 0x1B inside the payload becomes
            // 0x1B followed by the byte plus 0x20: 02 becomes 1B 22, 03 becomes 1B 23, 1B becomes
            // 1B 3B.
            Assert.Equal(new byte[] { 0x02, 0x41, 0x1B, 0x22, 0x1B, 0x23, 0x1B, 0x3B, 0x00, 0x03 }, frame);

            // The reply is the escaped frame fed back one byte at a time, so Send must strip the
            // framing and undo the escapes to return the original payload.
            var answer = new Queue<byte>(frame);
            var written = new List<byte>();
            var image = Gen5Protocol.Send(new commandInfo { command = 4, response = true }, written.AddRange, () => answer.Dequeue());

            Assert.Equal(payload, image);
            // Command 4 is not a special byte, so it goes out as STX 04 ETX.
            Assert.Equal(new byte[] { 0x02, 0x04, 0x03 }, written);
        }

        [Fact]
        public void ACommandNeedsAnAckAndANakIsAnError()
        {
            var written = new List<byte>();
            Gen5Protocol.Send(new commandInfo { command = 3 }, written.AddRange, () => 0x06);
            // Command 3 equals ETX and is escaped to 1B 23; the single reply byte 0x06 is accepted
            // as the acknowledgement.
            Assert.Equal(new byte[] { 0x02, 0x1B, 0x23, 0x03 }, written);

            // A 0x15 reply throws InvalidDataException whether the command expects only an
            // acknowledgement or a framed response.
            Assert.Throws<InvalidDataException>(() => Gen5Protocol.Send(new commandInfo { command = 3 }, b => { }, () => 0x15));
            Assert.Throws<InvalidDataException>(() => Gen5Protocol.Send(new commandInfo { command = 4, response = true }, b => { }, () => 0x15));

            // A commandInfo enumerates as its command byte alone.
            Assert.Equal(new object[] { (byte)3 }, new commandInfo { command = 3 }.Cast<object>());
        }

        [Fact]
        public void TheP0230MockImageDecodesIntoGen5Results()
        {
            // Only P0230.xml is copied into a fresh folder, so the parser loads that one model.
            var folder = Path.Combine(Path.GetTempPath(), "p0230-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.Copy(Path.Combine(Library, "P0230.xml"), Path.Combine(folder, "P0230.xml"));
            var units = new SupportedUnits();
            new xmlParser(new ConfigDatabaseRepo(), new TestLog(), null, units) { Path = folder }.LoadSupportedUnits();
            var image = RalviRen.Services.Communication.Conversion.ReadMockImage(Library, "P0230");
            var results = new Gen5Results();

            Gen5Protocol.Decode(image, units.SupportedUnit["P0230"], results);

            Assert.Equal("2211004521", results.DeviceID);
            Assert.Equal("15/03/2022 08:30:00", results.dateTimeManuf);
            // Alarm times count from the manufacture date; the first is two weeks after it.
            Assert.Equal("29/03/2022 08:30:00", results.alarmTimes[0]);
            Assert.Equal("85", results.alarmValues[0]);
            Assert.Equal(results.dateTimeManuf, results.alarmTimes[3]);
            Assert.Equal(8, results.faultTImes.Count);
            // faultWord keeps each fault slot's word as raw bytes.
            Assert.Equal(new byte[] { 0x00, 0x11 }, results.faultWord[2]);
            Assert.Equal("3", results.faultIndex);
            // Only the flags set in the image are listed, in this order.
            Assert.Equal(new[] { "FnSmokeSensor", "FnHeatSensor", "FnCOSensor", "FnHumiditySensor", "FnRadioInterconnect", "FnAlarmHush" },
                         results.FunctionFlags.Select(f => f.ToString()));
            Assert.Equal(1250, results.calibPrimary.SmokeTreshold);
            Assert.Equal(405, results.calibSecondary.ReflectionTHreshold);
            Assert.Equal("3012", results.batteryLevel[4]);
            Assert.Equal("2150", results.averageTemp);
            Assert.Equal(4, results.selfTestTime.Count);
            // Activation times are the manufacture date plus the minutes stored in each slot.
            Assert.Equal(new DateTime(2022, 3, 15, 8, 30, 0).AddMinutes(300000), results.lastActivations[1]);
        }
    }
}

/*
 * Tests the byte-level decoding in Conversion against small hand-built images. ReadValue reads one
 * map entry by type, ReadSlot splits a record slot into minutes and a trailing value, and
 * FaultCodes turns a fault word into bit numbers. Production, ReadStore and FaultEvents then use
 * the Unit built by Model to turn stores into dated events. Times are counted in minutes from the
 * production date.
 */
using System;
using System.Linq;
using System.Xml;
using RalviRen.Services.Communication;
using RalviRen.Services.Unit;
using Xunit;

namespace DiagnosticSoftware.Tests
{
    public class ConversionTests
    {
        private static readonly DateTime DateRef = new DateTime(2000, 1, 1);

        /// <summary>
        /// Production at 1440 minutes (02/01/2000); two fault slots of 4 minutes + a 2-byte word
        /// and one alarm slot of minutes only.
        /// </summary>
        private static Unit Model()
        {
            // Unit.Dateref holds an XmlAttribute, so one is created from a throwaway document just
            // to carry the reference date.
            var dateRef = new XmlDocument().CreateAttribute("DateRef");
            dateRef.Value = "01/01/2000 00:00:00";
            var unit = new Unit { Dateref = dateRef };
            // Fault names are keyed by bit number as a string, so bit 9 of a fault word looks up
            // "9".
            unit.Faults.Add("0", "Low Battery");
            unit.Faults.Add("9", "End Of Life");
            // Layout of the 20-byte image: a 4-byte production date at 0, 6-byte fault slots at 4
            // and 10 (0x0A), and a 4-byte alarm slot at 16 (0x10).
            unit.MemoryMap.Add(new Unit.memoryMap { Name = "ProductionDate", MemoryAddress = "0x00", Size = 4, TypeInfo = "date" });
            unit.FaultGroup.Add(new Unit.eepromInfo { Name = "Fault 1", MemoryAddress = "0x04", SizeInfo = 6 });
            unit.FaultGroup.Add(new Unit.eepromInfo { Name = "Fault 2", MemoryAddress = "0x0A", SizeInfo = 6 });
            unit.AlarmsGroup.Add(new Unit.eepromInfo { Name = "Alarm 1", MemoryAddress = "0x10", SizeInfo = 4 });
            return unit;
        }

        [Fact]
        public void ReadValueReadsEachMapTypeFromTheImage()
        {
            byte[] image = { 0x41, 0x42, 0x00, 0xFF, 0x01, 0x02, 0x00, 0x00, 0x05, 0xA0 };

            // Four bytes are read as ascii, yet only "AB" comes back; the 0x00 and 0xFF bytes add
            // nothing to the text.
            Assert.Equal("AB", Conversion.ReadValue(image, 0, 4, "ascii", DateRef));
            // Bytes 01 02 are read big-endian: 0x0102 = 258.
            Assert.Equal("258", Conversion.ReadValue(image, 4, 2, "uint", DateRef));
            Assert.Equal("0102", Conversion.ReadValue(image, 4, 2, "HEX", DateRef));
            // Bytes 00 00 05 A0 are 1440 minutes, one day after DateRef, shown day first.
            Assert.Equal("02/01/2000 00:00:00", Conversion.ReadValue(image, 6, 4, "date", DateRef));
            Assert.Throws<ArgumentException>(() => Conversion.ReadValue(image, 0, 1, "float", DateRef));
        }

        [Fact]
        public void ARecordSlotGivesItsMinutesAndValueAndZeroMinutesIsAnEmptySlot()
        {
            byte[] image = { 0x00, 0x01, 0x00, 0x02, 0x00, 0x96, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

            // The first 4 bytes (00 01 00 02) are the minutes, 0x00010002 = 65538, and the
            // remaining 2 bytes of the 6-byte slot come back as the value.
            Assert.Equal(65538u, Conversion.ReadSlot(image, 0, 6, out byte[] ppm));
            Assert.Equal(new byte[] { 0x00, 0x96 }, ppm);
            // An all-zero slot gives 0 minutes, the mark of an empty slot.
            Assert.Equal(0u, Conversion.ReadSlot(image, 6, 6, out _));
        }

        [Fact]
        public void AFaultWordGivesTheNumbersOfItsSetBits()
        {
            // The two bytes form the word 0x8005, whose set bits are 0, 2 and 15, listed from
            // lowest to highest.
            Assert.Equal(new[] { 0, 2, 15 }, Conversion.FaultCodes(new byte[] { 0x80, 0x05 }));
            Assert.Empty(Conversion.FaultCodes(new byte[] { 0x00, 0x00 }));
        }

        [Fact]
        public void StoresSkipEmptySlotsAndCountTheirMinutesFromProduction()
        {
            byte[] image = new byte[20];
            image[3] = 0xA0; image[2] = 0x05;             // production: 1440 minutes after DateRef
            // Fault 1 holds 60 minutes in bytes 4 to 7 and the word 0x0201 in bytes 8 and 9; fault
            // 2 stays all zero and so counts as empty.
            image[7] = 60; image[8] = 0x02; image[9] = 0x01; // fault 1: one hour later, bits 0 and 9
            image[19] = 30;                                 // alarm 1: half an hour later
            var unit = Model();

            DateTime production = Conversion.Production(image, unit);
            var alarms = Conversion.ReadStore(image, unit.AlarmsGroup, production);
            var faults = Conversion.FaultEvents(image, unit, production);

            Assert.Equal(new DateTime(2000, 1, 2), production);
            Assert.Equal(("Alarm 1", new DateTime(2000, 1, 2, 0, 30, 0)), (alarms.Single().name, alarms.Single().time));
            var fault = Assert.Single(faults);
            Assert.Equal("02/01/2000 01:00:00", fault.time);
            // Bits 0 and 9 take their names from unit.Faults; the fault time is returned as a
            // day-first string, not as a DateTime.
            Assert.Equal(new[] { "Low Battery", "End Of Life" }, fault.errors.Select(e => e.text));
            Assert.Equal(new[] { 0, 9 }, fault.errors.Select(e => e.code));
        }

        [Fact]
        public void AnImageWithoutFaultRecordsGivesTheNoFaultsEntry()
        {
            // With every slot empty, FaultEvents returns one placeholder entry rather than an
            // empty list.
            var fault = Assert.Single(Conversion.FaultEvents(new byte[20], Model(), DateRef));

            Assert.Equal("No Faults", fault.time);
            Assert.Empty(fault.errors);
        }
    }
}

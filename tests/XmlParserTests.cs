/*
 * Tests xmlParser.LoadSupportedUnits on libraries written to temp folders. Each XML file becomes a
 * Unit keyed by its Reference, with fault names, map entries and four slot groups. A malformed
 * file is logged and skipped, and a model without Battery, DateRef or Comms is left out without an
 * error.
 */
using System;
using System.IO;
using System.Linq;
using RalviRen.Configuration.Models;
using RalviRen.Services.Unit;
using RalviRen.Services.xmlParser;
using Xunit;

namespace DiagnosticSoftware.Tests
{
    public class XmlParserTests
    {
        /// <summary>
        /// Builds one model: two named fault bits, alarm, fault, activation and self-test stores
        /// whose slots each hold one val, and two map entries. Name and Reference share the given
        /// reference.
        /// </summary>
        private static string Model(string reference, string comms) =>
            $@"<uut SA=""100"" Name=""{reference}"" Reference=""{reference}"" Image=""img"" Type=""Smoke"" Baud=""9600"" Enabled=""true"" Battery=""Lithium"" DateRef=""01/01/2020 00:00:00"" Comms=""{comms}"">
  <fault><val ID=""0"" Name=""Low Battery"" /><val ID=""1"" Name=""Sensor Fault"" /></fault>
  <eeprom>
    <alarmstore><slot><val Name=""Alarm1"" MemoryAddress=""0x40"" Type=""record"" Size=""6"" /></slot><slot><val Name=""Alarm2"" MemoryAddress=""0x46"" Type=""record"" Size=""6"" /></slot></alarmstore>
    <faultstore><slot><val Name=""Fault1"" MemoryAddress=""0x50"" Type=""record"" Size=""6"" /></slot></faultstore>
    <actstore><slot><val Name=""Act1"" MemoryAddress=""0x60"" Type=""record"" Size=""4"" /></slot></actstore>
    <selfteststore><slot><val Name=""Test1"" MemoryAddress=""0x70"" Type=""record"" Size=""4"" /></slot></selfteststore>
    <entry Name=""SerialNo"" MemoryAddress=""0x00"" Size=""8"" Type=""ascii"" Colour=""Yellow"" />
    <entry Name=""Firmware"" MemoryAddress=""0x08"" Size=""2"" Type=""hex"" />
  </eeprom>
</uut>";

        /// <summary>
        /// Writes each (name, text) pair into a new temp folder and returns that folder for the
        /// parser's Path.
        /// </summary>
        private static string LibraryWith(params (string name, string text)[] files)
        {
            var folder = Path.Combine(Path.GetTempPath(), "lib-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (var (name, text) in files) File.WriteAllText(Path.Combine(folder, name), text);
            return folder;
        }

        [Fact]
        public void LoadsEveryModelOfTheLibraryWithItsFaultsMapAndDistinctGroupEntries()
        {
            var units = new SupportedUnits();
            var parser = new xmlParser(new ConfigDatabaseRepo(), new TestLog(), null, units)
            {
                Path = LibraryWith(("a.xml", Model("ST-632", "1")), ("b.xml", Model("CO-9D", "2")))
            };

            parser.LoadSupportedUnits();

            // Keys are sorted so the test does not depend on the order in which files are read.
            Assert.Equal(new[] { "CO-9D", "ST-632" }, units.SupportedUnit.Keys.OrderBy(k => k));
            var co = units.SupportedUnit["CO-9D"];
            Assert.Equal("2", co.comms_node.InnerText);
            Assert.Equal("Sensor Fault", co.Faults["1"]);
            // Only entry elements make up MemoryMap, in document order; store slots go to their
            // own groups.
            Assert.Equal(new[] { "SerialNo", "Firmware" }, co.MemoryMap.Select(m => m.Name));
            Assert.Equal(8, co.MemoryMap[0].Size);
            Assert.Equal("Yellow", co.MemoryMap[0].colour);
            Assert.Equal(new[] { "Alarm1", "Alarm2" }, co.AlarmsGroup.Select(g => g.Name));
            // Slot addresses are kept as the hex strings written in the XML.
            Assert.Equal(new[] { "0x40", "0x46" }, co.AlarmsGroup.Select(g => g.MemoryAddress));
            Assert.Equal("Fault1", co.FaultGroup.Single().Name);
            Assert.Equal("Act1", co.ActivationGroup.Single().Name);
            // SizeInfo comes from the Size attribute of the slot's val.
            Assert.Equal(4, co.selfTestGroup.Single().SizeInfo);
        }

        [Fact]
        public void AMalformedFileIsLoggedNotThrownAndTheOtherFilesStillLoad()
        {
            var log = new TestLog();
            var units = new SupportedUnits();
            var parser = new xmlParser(new ConfigDatabaseRepo(), log, null, units)
            {
                Path = LibraryWith(("bad.xml", "<uut SA=\"1\""), ("worse.xml", "not xml"), ("good.xml", Model("ST-632", "1")))
            };

            parser.LoadSupportedUnits();

            // Each of the two malformed files logs one error naming LoadSupportedUnits, and
            // loading goes on to the next file.
            Assert.Equal(2, log.Errors.Count(e => e.Contains("LoadSupportedUnits")));
            Assert.Equal("ST-632", units.SupportedUnit.Keys.Single());
        }

        [Fact]
        public void AModelLackingBatteryDateRefOrCommsIsNotRegistered()
        {
            var log = new TestLog();
            var units = new SupportedUnits();
            // Each broken model has one attribute cut out by string replacement; removing
            // Comms="1" works only because that model was built with comms "1".
            var parser = new xmlParser(new ConfigDatabaseRepo(), log, null, units)
            {
                Path = LibraryWith(
                    ("nobattery.xml", Model("NO-BATT", "1").Replace(@" Battery=""Lithium""", "")),
                    ("nodateref.xml", Model("NO-DATE", "1").Replace(@" DateRef=""01/01/2020 00:00:00""", "")),
                    ("nocomms.xml", Model("NO-COMMS", "1").Replace(@" Comms=""1""", "")),
                    ("good.xml", Model("CO-9D", "2")))
            };

            parser.LoadSupportedUnits();

            // A model missing one of these attributes is dropped silently: nothing is logged,
            // unlike a malformed file.
            Assert.Empty(log.Errors);
            Assert.Equal("CO-9D", units.SupportedUnit.Keys.Single());
        }
    }
}

/*
 * Loads the shipped model library and checks its XML and mock EEPROM images against each other.
 * Models are loaded by xmlParser into SupportedUnits. Each mock image is then decoded with
 * Conversion to show that every store has both filled and empty slots, and that the fault index
 * points at a slot holding errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalviRen.Configuration.Models;
using RalviRen.Services.Communication;
using RalviRen.Services.Unit;
using RalviRen.Services.xmlParser;
using Xunit;

namespace DiagnosticSoftware.Tests
{
    public class LibraryTests
    {
        private static readonly string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Library");

        /// <summary>
        /// Returns the loaded models keyed by reference.
        /// </summary>
        private static Dictionary<string, Unit> Load()
        {
            var units = new SupportedUnits();
            new xmlParser(new ConfigDatabaseRepo(), new TestLog(), null, units) { Path = Folder }.LoadSupportedUnits();
            return units.SupportedUnit;
        }

        [Fact]
        public void TheShippedModelsLoadWithNamedFaultBitsGroupsAndMapsLaidOutFromTheirOffset()
        {
            var units = Load();

            // Each tuple is the reference, comms type, address of the first map entry and number
            // of named fault bits; ST-625 starts at 4 and names only 8 bits.
            foreach (var (reference, comms, offset, bits) in new[] { ("ST-632", "1", 0, 16), ("CO-9D", "2", 1, 16), ("SM-SN-1", "3", 0, 16), ("ST-625", "4", 4, 8) })
            {
                var unit = units[reference];
                Assert.Equal(comms, unit.comms_node.Value);
                // Fault keys must run "0" up to bits-1 with no gaps, in that order.
                Assert.Equal(Enumerable.Range(0, bits).Select(b => b.ToString()), unit.Faults.Keys);
                Assert.All(new[] { unit.AlarmsGroup, unit.FaultGroup, unit.ActivationGroup, unit.selfTestGroup }, Assert.NotEmpty);
                // The hex dump colours the map entry after entry from the model's EEPROM offset.
                int address = offset;
                // Entries must be contiguous: ST-625's first entry sits at 4, and each later one
                // starts where the previous entry's Size ends.
                foreach (var entry in unit.MemoryMap)
                {
                    Assert.Equal(address, Conversion.Address(entry.MemoryAddress));
                    address += entry.Size;
                }
            }
            Assert.Equal("21041", units["CO-9D"].id_node.Value);
            Assert.NotEmpty(units["SM-SN-1"].Opdata);
            Assert.NotEmpty(units["SM-SN-1"].LiveData);
        }

        [Fact]
        public void EachMockImageHoldsRecordsAnEmptySlotPerStoreAndACurrentFaultBesideOlderOnes()
        {
            // Models whose comms type is "5" are left out of this check.
            foreach (var unit in Load().Values.Where(u => u.comms_node.Value != "5"))
            {
                byte[] image = Conversion.ReadMockImage(Folder, unit.reference_node.Value);
                DateTime production = Conversion.Production(image, unit);
                var index = unit.MemoryMap.Single(m => m.Name == "FaultIndex");
                // FaultIndex is 1-based: a value of 3 selects faults[2].
                int current = int.Parse(Conversion.ReadValue(image, Conversion.Address(index.MemoryAddress), index.Size, "uint", production));
                var faults = Conversion.FaultEvents(image, unit, production);

                Assert.Equal(256, image.Length);
                foreach (var store in new[] { unit.AlarmsGroup, unit.FaultGroup, unit.ActivationGroup, unit.selfTestGroup })
                {
                    // ReadStore skips empty slots, so a count between 2 and the slot count minus
                    // one means at least two records and at least one empty slot.
                    Assert.InRange(Conversion.ReadStore(image, store, production).Count, 2, store.Count - 1);
                }
                Assert.NotEmpty(faults[current - 1].errors);
                // At least one slot other than the current one also carries errors.
                Assert.Contains(faults.Where((f, i) => i != current - 1), f => f.errors.Count > 0);
            }
        }
    }
}

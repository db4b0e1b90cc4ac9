/*
 * Contract for one unit's description: fault text by key, operating and live data entries, EEPROM
 * entry groups for alarms, faults, activation and self-test, a memory map, and a set of XML
 * attributes. All members are read-write properties, so implementers and callers can replace whole
 * collections, not only their contents.
 */
using System.Collections.Generic;
using System.Xml;

namespace RalviRen.Services.Unit
{
    public interface IUnit
    {
        Dictionary<string, string> Faults { get; set; }

        List<Unit.unitinfo> Opdata { get; set; }

        List<Unit.unitinfo> LiveData { get; set; }

        List<Unit.eepromInfo> AlarmsGroup { get; set; }

        List<Unit.eepromInfo> FaultGroup { get; set; }

        List<Unit.eepromInfo> ActivationGroup { get; set; }

        List<Unit.eepromInfo> selfTestGroup { get; set; }

        /// <summary>
        /// Memory map info for this device
        /// </summary>
        List<Unit.memoryMap> MemoryMap { get; set; }

        /// <summary>
        /// Settings are exposed as XmlAttribute objects rather than strings, so callers read each
        /// Value themselves.
        /// </summary>
        XmlAttribute Battery { get; set; }

        XmlAttribute id_node { get; set; }

        XmlAttribute name_node { get; set; }

        XmlAttribute reference_node { get; set; }

        XmlAttribute image_node { get; set; }

        XmlAttribute type_node { get; set; }

        XmlAttribute enabled_node { get; set; }

        XmlAttribute comms_node { get; set; }

        XmlAttribute Baud { get; set; }

        XmlAttribute Dateref { get; set; }
    }
}

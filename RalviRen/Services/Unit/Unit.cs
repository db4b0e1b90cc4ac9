/*
 * Describes one unit. Three nested record types describe data points, EEPROM entries and
 * memory-map regions, and the unit holds lists of them plus a fault dictionary and XML attributes.
 * The constructor creates every collection empty, so a new unit's collections can be filled
 * without null checks. It leaves all XmlAttribute properties null until a caller assigns them.
 */
using System.Collections.Generic;
using System.Xml;

namespace RalviRen.Services.Unit
{
    public class Unit : IUnit
    {
        /// <summary>
        /// Entry for operating or live data. String fields default to empty rather than null, and
        /// numeric fields default to zero.
        /// </summary>
        public class unitinfo
        {
            public string MemoryAddress { get; set; } = "";
            public string Name { get; set; } = "";
            public string Typedata { get; set; } = "";
            public int comms { get; set; } = 0;
            public int size { get; set; } = 0;
        }

        /// <summary>
        /// EEPROM entry shared by the alarm, fault, activation and self-test groups. Its address is
        /// kept as a string, not a number.
        /// </summary>
        public class eepromInfo
        {
            public string Name { get; set; } = "";
            public string MemoryAddress { get; set; } = "";
            public string TypeInfo { get; set; } = "";
            public int SizeInfo { get; set; } = 0;
        }

        /// <summary>
        /// Memory-map region. Its address defaults to the text "0x00" while other strings default
        /// to empty, so an unset region still reads as starting at hex zero.
        /// </summary>
        public class memoryMap
        {
            public string MemoryAddress { get; set; } = "0x00";
            public string Name { get; set; } = "";
            public string TypeInfo { get; set; } = "";
            public int Size { get; set; } = 0;
            public string colour { get; set; } = "";
        }

        public Dictionary<string, string> Faults { get; set; }

        public List<unitinfo> Opdata { get; set; }

        public List<unitinfo> LiveData { get; set; }

        public List<eepromInfo> AlarmsGroup { get; set; }

        public List<eepromInfo> FaultGroup { get; set; }

        public List<eepromInfo> ActivationGroup { get; set; }

        public List<eepromInfo> selfTestGroup { get; set; }
        /// <summary>
        /// Memory map info for this device
        /// </summary>
        public List<memoryMap> MemoryMap { get; set; }

        public XmlAttribute id_node { get; set; }

        public XmlAttribute Battery { get; set; }

        public XmlAttribute name_node { get; set; }

        public XmlAttribute reference_node { get; set; }

        public XmlAttribute image_node { get; set; }

        public XmlAttribute type_node { get; set; }

        public XmlAttribute Baud { get; set; }

        public XmlAttribute Dateref { get; set; }

        public XmlAttribute enabled_node { get; set; }

        public XmlAttribute comms_node { get; set; }

        public Unit()
        {
            this.Faults = new Dictionary<string, string>();
            this.Opdata = new List<unitinfo>();
            this.LiveData = new List<unitinfo>();
            this.AlarmsGroup = new List<eepromInfo>();
            this.FaultGroup = new List<eepromInfo>();
            this.selfTestGroup = new List<eepromInfo>();
            this.ActivationGroup = new List<eepromInfo>();
            this.MemoryMap = new List<memoryMap>();
        }
    }
}

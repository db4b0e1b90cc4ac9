/*
 * Default implementation holding units by string key. The constructor creates an empty dictionary,
 * but ProductName starts null.
 */
using System.Collections.Generic;

namespace RalviRen.Services.Unit
{
    public class SupportedUnits : ISupportedUnits
    {
        public Dictionary<string, Unit> SupportedUnit { get; set; }

        public string ProductName { get; set; }

        public SupportedUnits()
        {
            this.SupportedUnit = new Dictionary<string, Unit>();
        }
    }
}

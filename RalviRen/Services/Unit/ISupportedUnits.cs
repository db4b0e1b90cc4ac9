/*
 * Contract pairing a product name with string-keyed units.
 */
using System.Collections.Generic;

namespace RalviRen.Services.Unit
{
    public interface ISupportedUnits
    {
        Dictionary<string, Unit> SupportedUnit { get; set; }

        string ProductName { get; set; }
    }
}

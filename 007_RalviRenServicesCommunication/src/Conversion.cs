using CurrentUnit;
using RalviRen.Services.Logger;

namespace RalviRen.Services.Communication
{
    /// <summary>
    /// Decodes a unit's EEPROM image through the model's memory map into the current unit.
    /// </summary>
    public class Conversion
    {
        private readonly ICurrentUnit cu;
        private readonly ILogger log;

        public Conversion(ICurrentUnit curef, ILogger logref)
        {
            cu = curef;
            log = logref;
        }
    }
}

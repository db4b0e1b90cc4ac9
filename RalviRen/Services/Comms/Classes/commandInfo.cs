/*
 * Describes a command byte and two flags; enumerating an instance yields only the command byte,
 * once.
 */
using System.Collections;

namespace RalviRen.Services.Comms.Classes
{
    public class commandInfo : IEnumerable
    {
        public byte command { get; set; }
        public bool escapted { get; set; }
        public bool response { get; set; }
        public IEnumerator GetEnumerator()
        {
            yield return command;
        }
    }
}

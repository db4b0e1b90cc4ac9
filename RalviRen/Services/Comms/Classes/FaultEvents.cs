using System;
using System.Collections.Generic;

namespace RalviRen.Services.Comms.Classes
{
    /// <summary>
    /// One fault slot of a Gen5 unit: its time and the errors its fault word holds.
    /// </summary>
    public class FaultEvents
    {
        public DateTime time { get; set; }
        public List<errors> errors { get; set; }
        public bool currentFault { get; set; }
    }

    public class errors
    {
        public string text { get; set; }
        public int code { get; set; }
    }
}

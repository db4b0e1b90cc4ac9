/*
 * Plain data holders with no change notification: a fault event with a time, count, timestamp,
 * name and list of errors, each error pairing text with an integer code.
 */
using RalviRen.Services.Unit;
using System;
using System.Collections.Generic;


namespace CurrentUnit
{
    public class FaultEvent
    {
        public string time{ get; set; }
        public string EventCount { get; set; }
        public List<error> errors{ get; set; }
        public DateTime timestamp { get; set; }
        public string name { get; set; }

    }

    public class error
    {
        public string text { get; set; }
        public int code { get; set; }
    }
}

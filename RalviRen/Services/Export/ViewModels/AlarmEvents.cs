/*
 * Holds one alarm event as a timestamp paired with a string value.
 */
using System;

namespace RalviRen.Services.Export.ViewModels
{
    public class AlarmEvents
    {
        public DateTime time { get; set; }
        public string value { get; set; }

    }
}

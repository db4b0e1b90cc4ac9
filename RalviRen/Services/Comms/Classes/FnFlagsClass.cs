/*
 * Pairs a name and an enabled flag with a WPF brush; each instance gets its own gray brush.
 */
using System.Windows.Media;

namespace RalviRen.Services.Comms.Classes
{
    public class FnFlagsClass
    {
        public string Name { get; set; } = "";

        public bool Enabled { get; set; }
        public SolidColorBrush state { get; set; } = new SolidColorBrush(Colors.Gray);
    }
}

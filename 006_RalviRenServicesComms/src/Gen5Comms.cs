using Prism.Events;
using RalviRen.Services.Comms.Interfaces;

namespace RalviRen.Services.Comms
{
    /// <summary>
    /// Reads Gen5 units (comms type 5) on GetDataEvent.
    /// </summary>
    public class Gen5Comms : IComms
    {
        private readonly IEventAggregator ea;

        public Gen5Comms(IEventAggregator earef)
        {
            ea = earef;
        }
    }
}

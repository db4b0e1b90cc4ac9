/*
 * Prism event without payload; subscribers receive only the fact it fired.
 */
using Prism.Events;

namespace RalviRen.Services.Comms.Events
{
    public class UpdateEvent : PubSubEvent
    {
    }
}

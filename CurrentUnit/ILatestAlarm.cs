/*
 * Contract for an alarm entry, exposing its value and date as read-write strings.
 */
namespace CurrentUnit
{
   public interface ILatestAlarm
    {
        string AlarmValue { get; set; }
        string Alarmdate { get; set; }
    }
}

/*
 * Status codes 1 to 4, kept as instance fields that callers can overwrite.
 */
namespace RalviRen.Services.Comms.Classes
{
    public class DataFlags
    {
        public int WAITING = 1;
        public int Valid = 2;
        public int Invalid = 3;
        public int DATAERROR = 4;
    }
}

/*
 * Byte values kept as mutable fields: the ASCII control codes ACK, NAK, STX, ETX and ESC, an
 * escape offset, and three command codes.
 */
namespace RalviRen.Services.Comms.Classes
{
    public class Gen5Commands
    {
        public byte ACK = 0x06;
        public byte NAK = 0x15;
        public byte STX = 0x02;
        public byte ETX = 0x03;
        public byte ESC = 0x1B;
        public byte ESC_OFFSET = 0x20;
        public byte EXITBIST = 2;
        public byte ENTERBIST = 3;
        public byte REQUESTEEPROM = 4;

    }
}

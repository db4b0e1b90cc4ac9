/*
 * Decodes a unit's EEPROM image through the model's memory map (the XML that xmlParser reads).
 * The value and record rules are static and take plain bytes, so every model and the Gen5 reader
 * share them: a map entry is read at its MemoryAddress by its Type (ascii, uint, hex, date), and a
 * record slot holds 4 bytes of minutes (big-endian) followed by its value; zero minutes is an
 * empty slot.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CurrentUnit;
using RalviRen.Services.Logger;

namespace RalviRen.Services.Communication
{
    public class Conversion
    {
        public const string DateFormat = "dd/MM/yyyy HH:mm:ss";

        private readonly ICurrentUnit cu;
        private readonly ILogger log;

        public Conversion(ICurrentUnit curef, ILogger logref)
        {
            cu = curef;
            log = logref;
        }

        #region value and record rules

        /// <summary>
        /// "0x40" or "40" (hex) to 64.
        /// </summary>
        public static int Address(string memoryAddress)
        {
            return Convert.ToInt32(memoryAddress.Trim(), 16);
        }

        /// <summary>
        /// The size bytes at address as one big-endian unsigned number.
        /// </summary>
        public static ulong BigEndian(byte[] image, int address, int size)
        {
            ulong value = 0;
            for (int i = 0; i < size; i++)
            {
                value = (value << 8) | image[address + i];
            }
            return value;
        }

        /// <summary>
        /// A map entry as text: ascii (trailing 00/FF dropped), uint (decimal), hex (hex digits) or
        /// date (big-endian minutes since dateRef, as dd/MM/yyyy HH:mm:ss).
        /// </summary>
        public static string ReadValue(byte[] image, int address, int size, string type, DateTime dateRef)
        {
            var bytes = image.Skip(address).Take(size).ToArray();
            switch (type.ToLowerInvariant())
            {
                case "ascii":
                    int length = bytes.Length;
                    while (length > 0 && (bytes[length - 1] == 0x00 || bytes[length - 1] == 0xFF)) length--;
                    return System.Text.Encoding.ASCII.GetString(bytes, 0, length);
                case "uint":
                    return BigEndian(image, address, size).ToString(CultureInfo.InvariantCulture);
                case "hex":
                    return BitConverter.ToString(bytes).Replace("-", "");
                case "date":
                    return dateRef.AddMinutes(BigEndian(image, address, size)).ToString(DateFormat, CultureInfo.InvariantCulture);
                default:
                    throw new ArgumentException("Unknown memory map type " + type);
            }
        }

        /// <summary>
        /// A record slot of size bytes at address: returns its minutes and puts the bytes after them
        /// into value. Zero minutes is an empty slot.
        /// </summary>
        public static uint ReadSlot(byte[] image, int address, int size, out byte[] value)
        {
            value = image.Skip(address + 4).Take(size - 4).ToArray();
            return (uint)BigEndian(image, address, 4);
        }

        /// <summary>
        /// The numbers of the set bits of a fault word read as a big-endian number, lowest first:
        /// {0x00, 0x05} gives 0 and 2.
        /// </summary>
        public static List<int> FaultCodes(byte[] word)
        {
            var codes = new List<int>();
            for (int bit = 0; bit < word.Length * 8; bit++)
            {
                if ((word[word.Length - 1 - bit / 8] & (1 << (bit % 8))) != 0) codes.Add(bit);
            }
            return codes;
        }

        /// <summary>
        /// A model's DateRef attribute (dd/MM/yyyy HH:mm:ss).
        /// </summary>
        public static DateTime ParseDate(string text)
        {
            return DateTime.ParseExact(text, DateFormat, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}

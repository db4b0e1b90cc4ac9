/*
 * The Gen5 rules that take no WPF type: framing a command (STX, payload, ETX, where a payload byte
 * equal to STX, ETX or ESC goes as ESC followed by the byte plus ESC_OFFSET), reading the unit's
 * answer (ACK, NAK or a frame), and decoding the EEPROM image through the model's memory map into
 * the shared results with Conversion's value and record rules. Record times are text
 * "dd/MM/yyyy HH:mm:ss" = dateTimeManuf + the slot's minutes, so an empty slot reads as
 * dateTimeManuf.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using RalviRen.Services.Communication;
using RalviRen.Services.Comms.Interfaces;

namespace RalviRen.Services.Comms.Classes
{
    using Unit = RalviRen.Services.Unit.Unit;

    public static class Gen5Protocol
    {
        public static byte[] Frame(byte[] payload)
        {
            var c = new Gen5Commands();
            var frame = new List<byte> { c.STX };
            foreach (byte b in payload)
            {
                if (b == c.STX || b == c.ETX || b == c.ESC)
                {
                    frame.Add(c.ESC);
                    frame.Add((byte)(b + c.ESC_OFFSET));
                }
                else
                {
                    frame.Add(b);
                }
            }
            frame.Add(c.ETX);
            return frame.ToArray();
        }

        /// <summary>
        /// Sends the command framed and reads the answer a byte at a time (readByte throws
        /// TimeoutException when the unit stays silent): ACK when no response is expected, else a
        /// frame whose unescaped payload is returned. NAK (Invalid) or any other answer
        /// (DATAERROR) throws.
        /// </summary>
        public static byte[] Send(commandInfo cmd, Action<byte[]> write, Func<int> readByte)
        {
            var c = new Gen5Commands();
            var flags = new DataFlags();
            var payload = new List<byte>();
            int state = flags.WAITING;
            write(Frame(new[] { cmd.command }));
            int first = readByte();
            if (first == c.NAK) state = flags.Invalid;
            else if (!cmd.response) state = first == c.ACK ? flags.Valid : flags.DATAERROR;
            else if (first != c.STX) state = flags.DATAERROR;
            while (state == flags.WAITING)
            {
                int b = readByte();
                if (b == c.ETX) state = flags.Valid;
                else payload.Add(b == c.ESC ? (byte)(readByte() - c.ESC_OFFSET) : (byte)b);
            }
            if (state != flags.Valid)
                throw new InvalidDataException($"The unit did not accept command {cmd.command}: answer {(state == flags.Invalid ? "NAK" : "0x" + first.ToString("X2"))}");
            return payload.ToArray();
        }

        /// <summary>
        /// Fills the shared results from the image: the scalar fields by map entry Name, then the
        /// alarm, fault, activation and self-test slots. Lists are replaced, never added to.
        /// </summary>
        public static void Decode(byte[] image, Unit map, IGen5Results r)
        {
            var dateRef = Conversion.ParseDate(map.Dateref.Value);
            r.batteryLevel = new List<string>();
            r.batteryImp = new List<string>();
            r.thermoptekBIts = new List<bool>();
            r.FunctionFlags = new List<FunctionalityFlags>();
            foreach (Unit.memoryMap entry in map.MemoryMap)
            {
                int address = Conversion.Address(entry.MemoryAddress);
                string value = Conversion.ReadValue(image, address, entry.Size, entry.TypeInfo, dateRef);
                var bits = Conversion.FaultCodes(image.Skip(address).Take(entry.Size).ToArray());
                switch (entry.Name)
                {
                    case "SANum": r.SANum = value; break;
                    case "DeviceID": r.DeviceID = value; break;
                    case "Firmware": r.Firmware = value; break;
                    case "deviceType": r.deviceType = value; break;
                    case "dateTimeManuf": r.dateTimeManuf = value; break;
                    case "currentTime": r.currentTime = value; break;
                    case "selfTestIndex": r.selfTestIndex = value; break;
                    case "localAlarmINdex": r.localAlarmINdex = value; break;
                    case "faultIndex": r.faultIndex = value; break;
                    case "batteryMeasIndex": r.batteryMeasIndex = value; break;
                    case "averageCO": r.averageCO = value; break;
                    case "averageTemp": r.averageTemp = value; break;
                    case "averageHum": r.averageHum = value; break;
                    case "COVariance": r.COVariance = value; break;
                    case "firstBattLevel": r.firstBattLevel = value; break;
                    case "firstBattImp": r.firstBattImp = value; break;
                    case "selfTestCount": r.selfTestCount = value; break;
                    case "alarmEventCount": r.alarmEventCount = value; break;
                    case "activationCount": r.activationCount = value; break;
                    case "firstActivationTIime": r.firstActivationTIime = value; break;
                    case "functionalityFlag":
                        r.functionalityFlag = value;
                        r.FunctionFlags = bits.Select(bit => (FunctionalityFlags)bit).ToList();
                        break;
                    case "thermoptekBIts": r.thermoptekBIts = Enumerable.Range(0, entry.Size * 8).Select(bits.Contains).ToList(); break;
                    case "calibPrimary": r.calibPrimary = Calibration(image, address); break;
                    case "calibSecondary": r.calibSecondary = Calibration(image, address); break;
                    case "batteryLevel": r.batteryLevel = Words(image, address, entry.Size); break;
                    case "batteryImp": r.batteryImp = Words(image, address, entry.Size); break;
                }
            }

            var manuf = Conversion.ParseDate(r.dateTimeManuf);
            r.alarmTimes = new List<string>();
            r.alarmValues = new List<string>();
            foreach (Unit.eepromInfo slot in map.AlarmsGroup)
            {
                uint minutes = Conversion.ReadSlot(image, Conversion.Address(slot.MemoryAddress), slot.SizeInfo, out byte[] ppm);
                r.alarmTimes.Add(manuf.AddMinutes(minutes).ToString(Conversion.DateFormat, CultureInfo.InvariantCulture));
                r.alarmValues.Add(Conversion.BigEndian(ppm, 0, ppm.Length).ToString(CultureInfo.InvariantCulture));
            }
            r.faultTImes = new List<string>();
            r.faultWord = new List<byte[]>();
            foreach (Unit.eepromInfo slot in map.FaultGroup)
            {
                uint minutes = Conversion.ReadSlot(image, Conversion.Address(slot.MemoryAddress), slot.SizeInfo, out byte[] word);
                r.faultTImes.Add(manuf.AddMinutes(minutes).ToString(Conversion.DateFormat, CultureInfo.InvariantCulture));
                r.faultWord.Add(word);
            }
            r.lastActivations = Times(image, map.ActivationGroup, manuf);
            r.selfTestTime = Times(image, map.selfTestGroup, manuf);
        }

        /// <summary>
        /// The times of the slots in use (an empty slot is left out).
        /// </summary>
        static List<DateTime> Times(byte[] image, List<Unit.eepromInfo> slots, DateTime manuf)
        {
            return Conversion.ReadStore(image, slots, manuf).Select(slot => slot.time).ToList();
        }

        /// <summary>
        /// Big-endian 16-bit readings as decimal text.
        /// </summary>
        static List<string> Words(byte[] image, int address, int size)
        {
            return Enumerable.Range(0, size / 2).Select(i => Conversion.BigEndian(image, address + 2 * i, 2).ToString(CultureInfo.InvariantCulture)).ToList();
        }

        /// <summary>
        /// A calibration block: eight big-endian 16-bit values in the order CalibrationData declares them.
        /// </summary>
        static CalibrationData Calibration(byte[] image, int address)
        {
            Func<int, ushort> word = i => (ushort)Conversion.BigEndian(image, address + 2 * i, 2);
            return new CalibrationData
            {
                ReflectionTHreshold = word(0),
                SmokeTreshold = word(1),
                COCF = word(2),
                COcalibrationValue = word(3),
                TemperataureValue = word(4),
                HumidityValue = word(5),
                LowBatteryThreshold = word(6),
                COVarienceThreshold = word(7),
            };
        }
    }
}

// Missing vendor code (Aldario.Com.DIN66019II), written for part 086: the telegrams of the protocol.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Aldario.Com.DIN66019II
{
    /// <summary>
    /// The telegrams of the DIN 66019 II protocol as this driver writes and reads them: ASCII text
    /// with the control characters of DIN 66019 and a block check character (BCC: the XOR of the
    /// characters after STX up to and including ETX). Numbers are upper-case hexadecimal digits; a
    /// value is 8 digits (32 bits, two's complement).
    /// <para>Read request: EOT, node address (2 digits), service field, parameter address (4 digits), ENQ.</para>
    /// <para>Write request: EOT, node address (2 digits), STX, service field, parameter address (4 digits), value (8 digits) or text, ETX, BCC.</para>
    /// <para>Answers: ACK (written); NAK and the device's error code (2 digits); or STX, the service letter, the values (8 digits each) or the text, ETX, BCC (read).</para>
    /// <para>Service fields: P parameter; S and the set (2 digits) parameter of a set; I and 1 (set pointer) or 0 (set 0) parameter of the selectable set;
    /// C and the subindex (2 digits) CANopen object; D process data; K and the mode (2 digits) configurable parameter object (the index as the address);
    /// T and the set (2 digits) text value.</para>
    /// </summary>
    internal static class Telegram
    {
        public const byte STX = 0x02;
        public const byte ETX = 0x03;
        public const byte EOT = 0x04;
        public const byte ENQ = 0x05;
        public const byte ACK = 0x06;
        public const byte NAK = 0x15;

        public static string Hex(int value, int digits)
        {
            return (value & (digits >= 8 ? -1 : (1 << (4 * digits)) - 1)).ToString("X" + digits, CultureInfo.InvariantCulture);
        }

        public static byte[] ReadRequest(int nodeAddress, string serviceField, int address)
        {
            var frame = new List<byte> { EOT };
            frame.AddRange(Encoding.ASCII.GetBytes(Hex(nodeAddress, 2) + serviceField + Hex(address, 4)));
            frame.Add(ENQ);
            return frame.ToArray();
        }

        public static byte[] WriteRequest(int nodeAddress, string serviceField, int address, string data)
        {
            var frame = new List<byte> { EOT };
            frame.AddRange(Encoding.ASCII.GetBytes(Hex(nodeAddress, 2)));
            frame.AddRange(Block(serviceField + Hex(address, 4) + data));
            return frame.ToArray();
        }

        /// <summary>STX, the text, ETX and the BCC.</summary>
        public static byte[] Block(string text)
        {
            var block = new List<byte> { STX };
            block.AddRange(Encoding.ASCII.GetBytes(text));
            block.Add(ETX);
            block.Add(Bcc(block, 1, block.Count - 1));
            return block.ToArray();
        }

        static byte Bcc(IList<byte> bytes, int start, int count)
        {
            byte bcc = 0;
            for (int i = start; i < start + count; i++)
                bcc ^= bytes[i];
            return bcc;
        }

        /// <summary>True when the bytes hold a whole answer (the serial port gives them piecewise).</summary>
        public static bool IsComplete(IList<byte> bytes)
        {
            if (bytes.Count == 0)
                return false;
            switch (bytes[0])
            {
                case ACK:
                    return true;
                case NAK:
                    return bytes.Count >= 3;
                case STX:
                    int etx = bytes.IndexOf(ETX);
                    return etx > 0 && bytes.Count > etx + 1;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Reads an answer: the result (0, the device's error code, or -105 for an answer that is not
        /// one), the text and the values of a read (a text service answers its text, the others values).
        /// </summary>
        public static int ParseAnswer(byte[] answer, bool textService, out string text, out int[] data)
        {
            text = string.Empty;
            data = new int[0];
            if (answer == null || answer.Length == 0)
                return Services.RESULT_INVALID_ANSWER;
            if (answer[0] == ACK && answer.Length == 1)
                return 0;
            if (answer[0] == NAK && answer.Length == 3)
            {
                int code;
                return int.TryParse(Encoding.ASCII.GetString(answer, 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code) && code != 0
                    ? code : Services.RESULT_INVALID_ANSWER;
            }
            if (answer[0] != STX || answer.Length < 4 || answer[answer.Length - 2] != ETX || Bcc(answer, 1, answer.Length - 2) != answer[answer.Length - 1])
                return Services.RESULT_INVALID_ANSWER;
            string payload = Encoding.ASCII.GetString(answer, 2, answer.Length - 4);
            if (textService)
            {
                text = payload;
                return 0;
            }
            if (payload.Length == 0 || payload.Length % 8 != 0)
                return Services.RESULT_INVALID_ANSWER;
            var values = new int[payload.Length / 8];
            for (int i = 0; i < values.Length; i++)
            {
                uint value;
                if (!uint.TryParse(payload.Substring(8 * i, 8), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                    return Services.RESULT_INVALID_ANSWER;
                values[i] = unchecked((int)value);
            }
            data = values;
            return 0;
        }
    }
}

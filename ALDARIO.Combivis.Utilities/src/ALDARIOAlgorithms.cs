// Missing vendor code (ALDARIO.Combivis.Utilities), written for parts 086, 105, 107, 110 and 157: small text, number and control helpers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>Small text, number and control helpers of the ALDARIO plug-ins.</summary>
    public static class ALDARIOAlgorithms
    {
        /// <summary>The text with the current time in front, e.g. "14:03:59: Update finished".</summary>
        public static string ExpandStringByHeadingNowTimeStamp(string text)
        {
            return DateTime.Now.ToString("HH:mm:ss") + ": " + text;
        }

        /// <summary>
        /// True for hex text as the ALDARIO plug-ins write it: hex digits followed by "h" (e.g.
        /// "1Ah") or led by "0x" (e.g. "0x1A").
        /// </summary>
        public static bool IsHexString(string text)
        {
            return hexDigits(text) != null;
        }

        /// <summary>
        /// Reads hex text (see IsHexString) or a decimal integer. Values above int.MaxValue (up to
        /// FFFFFFFFh or 4294967295) come back as the int with the same 32 bits.
        /// </summary>
        public static int AldarioHexOrIntStringToInt(this string text)
        {
            string digits = hexDigits(text);
            if (digits != null)
                return unchecked((int)uint.Parse(digits, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture));
            long value = long.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
            if (value < int.MinValue || value > uint.MaxValue)
                throw new OverflowException(string.Format("'{0}' does not fit into 32 bits.", text));
            return unchecked((int)value);
        }

        /// <summary>
        /// Reads dotted byte text, most significant byte first, e.g. "10.0.0.1" with 4 bytes gives
        /// 0x0A000001. Empty parts are skipped, so ".12" reads as one byte.
        /// </summary>
        public static int ParseDottedDecimalValue(string text, int byteCount)
        {
            string[] parts = text.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != byteCount)
                throw new FormatException(string.Format("'{0}' must have {1} dot-separated bytes.", text, byteCount));
            uint value = 0;
            foreach (string part in parts)
                value = (value << 8) | byte.Parse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
            return unchecked((int)value);
        }

        /// <summary>The four bytes in reverse order, e.g. 0x0A000001 gives 0x0100000A.</summary>
        public static uint ChangeByteOrder(uint value)
        {
            return (value >> 24) | ((value >> 8) & 0x0000FF00) | ((value << 8) & 0x00FF0000) | (value << 24);
        }

        /// <summary>
        /// True while a component is edited in a designer (not at run time).
        /// </summary>
        public static bool IsDesignMode(IComponent component)
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                return true;
            return component != null && component.Site != null && component.Site.DesignMode;
        }

        /// <summary>The items of every sequence, one sequence after the other.</summary>
        public static IEnumerable<T> CombineEnumerables<T>(params IEnumerable<T>[] sequences)
        {
            List<T> all = new List<T>();
            foreach (IEnumerable<T> sequence in sequences)
                all.AddRange(sequence);
            return all;
        }

        /// <summary>
        /// A copy of the object made of the members the XML serializer writes and reads (a round trip
        /// through XmlSerializer), so the copy gets the same handling as a file read.
        /// </summary>
        public static T CloneXMLElements<T>(this T source)
        {
            if (source == null)
                return default(T);
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                serializer.Serialize(stream, source);
                stream.Position = 0;
                return (T)serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// Cyrillic text that is stored as the characters of its Windows-1251 bytes read in the
        /// European code page Windows-1252, read back as Cyrillic. Null gives an empty text.
        /// </summary>
        public static string ConvertToCyrillicCodepage(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            return System.Text.Encoding.GetEncoding(1251).GetString(System.Text.Encoding.GetEncoding(1252).GetBytes(text));
        }

        /// <summary>The reverse of ConvertToCyrillicCodepage: Cyrillic text as the Windows-1252 characters of its Windows-1251 bytes.</summary>
        public static string ConvertFromCyrillicToEuropeanCodepage(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            return System.Text.Encoding.GetEncoding(1252).GetString(System.Text.Encoding.GetEncoding(1251).GetBytes(text));
        }

        /// <summary>Opens a new mail to <paramref name="recipient"/> with the subject and body in the user's mail program (a mailto: link).</summary>
        public static void CreateEmail(string recipient, string subject, string body)
        {
            string link = string.Format("mailto:{0}?subject={1}&body={2}", recipient, Uri.EscapeDataString(subject), Uri.EscapeDataString(body));
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(link) { UseShellExecute = true });
        }

        static string hexDigits(string text)
        {
            if (text == null)
                return null;
            string digits = text.Trim();
            if (digits.EndsWith("h", StringComparison.OrdinalIgnoreCase))
                digits = digits.Substring(0, digits.Length - 1);
            else if (digits.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                digits = digits.Substring(2);
            else
                return null;
            if (digits.Length == 0 || digits.Length > 8)
                return null;
            foreach (char c in digits)
            {
                if (!Uri.IsHexDigit(c))
                    return null;
            }
            return digits;
        }

        /// <summary>The lines of a text stream in that encoding (written for part 091's legacy list files); the stream is left open.</summary>
        public static List<string> ReadLinesFromStream(System.IO.Stream stream, System.Text.Encoding encoding)
        {
            var lines = new List<string>();
            var reader = new System.IO.StreamReader(stream, encoding);
            string line;
            while ((line = reader.ReadLine()) != null)
                lines.Add(line);
            return lines;
        }
    
        /// <summary>The number of bits set in the value (written for part 091: a set code names one set when it has exactly one bit).</summary>
        public static int CountTrueBits(int value)
        {
            int count = 0;
            for (uint v = (uint)value; v != 0; v &= v - 1)
                count++;
            return count;
        }
    

        /// <summary>The object as XML text (XmlSerializer; indented when asked), e.g. the parameter search's stored search terms.</summary>
        public static string XMLSerializeToString<T>(T value, bool indent)
        {
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            var settings = new System.Xml.XmlWriterSettings { Indent = indent, OmitXmlDeclaration = true };
            using (var text = new System.IO.StringWriter())
            {
                using (var writer = System.Xml.XmlWriter.Create(text, settings))
                    serializer.Serialize(writer, value);
                return text.ToString();
            }
        }

        /// <summary>The object read back from the XML text of XMLSerializeToString.</summary>
        public static T XMLDeserializeString<T>(string xml)
        {
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            using (var text = new System.IO.StringReader(xml))
                return (T)serializer.Deserialize(text);
        }
    }
}

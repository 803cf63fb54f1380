// Stand-in of the commercial PDF SDK (Patagames.Pdf) for part 130: plain, only what 130 calls; not the real library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using Patagames.Pdf.Enums;
using Patagames.Pdf.Net;
using Patagames.Pdf.Net.Exceptions;

namespace Patagames.Pdf
{
    /// <summary>
    /// A plain PDF reader: the objects of the file (object streams included), the page tree, the
    /// text shown by each page's content streams and the outline. Only FlateDecode streams are
    /// unpacked; string bytes are taken as Latin-1 (no font encodings or ToUnicode maps), and
    /// form XObjects are not followed.
    /// </summary>
    internal sealed class PdfFileReader
    {
        private sealed class Ref
        {
            public int Number;
        }

        private sealed class Name
        {
            public string Value;
        }

        private sealed class Keyword
        {
            public string Value;
        }

        private sealed class PdfObject
        {
            public object Value;
            public byte[] Stream;
        }

        private static readonly object End = new object();
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        private static readonly Regex ObjectHeader = new Regex(@"(\d+)\s+\d+\s+obj\b", RegexOptions.Compiled);

        private readonly Dictionary<int, PdfObject> _objects = new Dictionary<int, PdfObject>();
        private readonly List<int> _pageNumbers = new List<int>();
        private readonly Dictionary<string, object> _catalog;

        public PdfFileReader(byte[] bytes)
        {
            string data = Latin1.GetString(bytes);
            if (!data.StartsWith("%PDF-", StringComparison.Ordinal))
                throw new InvalidFormatException("The file is not a PDF document.");
            if (data.IndexOf("/Encrypt", StringComparison.Ordinal) >= 0)
                throw new InvalidFormatException("Encrypted PDF documents are not supported.");
            readObjects(data, bytes);
            readObjectStreams();
            foreach (var pdfObject in _objects.Values)
            {
                if (pdfObject.Value is Dictionary<string, object> dictionary && isType(dictionary, "Catalog"))
                    _catalog = dictionary;
            }
            if (_catalog == null)
                throw new InvalidFormatException("The PDF document has no catalog.");
            collectPages(_catalog.TryGetValue("Pages", out object pages) ? pages : null, new HashSet<int>());
        }

        public IEnumerable<string> ReadPageTexts()
        {
            foreach (int number in _pageNumbers)
            {
                var page = (Dictionary<string, object>)_objects[number].Value;
                var content = new StringBuilder();
                object contents = page.TryGetValue("Contents", out object value) ? value : null;
                foreach (object part in contents is List<object> list ? list : new List<object> { contents })
                {
                    if (part is Ref reference && _objects.TryGetValue(reference.Number, out PdfObject stream) && stream.Stream != null)
                        content.Append(Latin1.GetString(decode(stream))).Append('\n');
                }
                yield return extractText(content.ToString());
            }
        }

        public IList<PdfBookmark> ReadOutline()
        {
            var outlines = resolve(_catalog.TryGetValue("Outlines", out object value) ? value : null) as Dictionary<string, object>;
            return readBookmarks(outlines, new HashSet<int>());
        }

        private void readObjects(string data, byte[] bytes)
        {
            int position = 0;
            Match header;
            while ((header = ObjectHeader.Match(data, position)).Success)
            {
                int number = int.Parse(header.Groups[1].Value, CultureInfo.InvariantCulture);
                int pos = header.Index + header.Length;
                var pdfObject = new PdfObject { Value = readObject(data, ref pos) };
                skipWhitespace(data, ref pos);
                if (string.CompareOrdinal(data, pos, "stream", 0, 6) == 0)
                {
                    pos += 6;
                    if (pos < data.Length && data[pos] == '\r')
                        pos++;
                    if (pos < data.Length && data[pos] == '\n')
                        pos++;
                    int streamEnd = data.IndexOf("endstream", pos, StringComparison.Ordinal);
                    if (streamEnd < 0)
                        break;
                    int length = streamEnd - pos;
                    if (pdfObject.Value is Dictionary<string, object> dictionary && dictionary.TryGetValue("Length", out object lengthValue)
                        && lengthValue is double directLength && directLength <= length)
                        length = (int)directLength;
                    pdfObject.Stream = new byte[length];
                    Array.Copy(bytes, pos, pdfObject.Stream, 0, length);
                    pos = streamEnd + 9;
                }
                _objects[number] = pdfObject;
                int objectEnd = data.IndexOf("endobj", pos, StringComparison.Ordinal);
                position = objectEnd < 0 ? pos : objectEnd + 6;
            }
        }

        /// <summary>
        /// Objects packed in object streams (PDF 1.5): "number offset" pairs, then the objects from
        /// the offset given by /First. An object written in the file itself is not replaced.
        /// </summary>
        private void readObjectStreams()
        {
            foreach (var pdfObject in new List<PdfObject>(_objects.Values))
            {
                if (!(pdfObject.Value is Dictionary<string, object> dictionary) || !isType(dictionary, "ObjStm") || pdfObject.Stream == null)
                    continue;
                string data = Latin1.GetString(decode(pdfObject));
                int count = (int)(double)resolve(dictionary["N"]);
                int first = (int)(double)resolve(dictionary["First"]);
                int pos = 0;
                var pairs = new List<int>();
                for (int i = 0; i < count * 2; i++)
                    pairs.Add((int)(double)readObject(data, ref pos));
                for (int i = 0; i < count; i++)
                {
                    int objectPos = first + pairs[i * 2 + 1];
                    if (!_objects.ContainsKey(pairs[i * 2]))
                        _objects[pairs[i * 2]] = new PdfObject { Value = readObject(data, ref objectPos) };
                }
            }
        }

        private void collectPages(object node, HashSet<int> visited)
        {
            if (!(node is Ref reference) || !visited.Add(reference.Number) || !_objects.TryGetValue(reference.Number, out PdfObject pdfObject))
                return;
            if (!(pdfObject.Value is Dictionary<string, object> dictionary))
                return;
            if (isType(dictionary, "Page"))
                _pageNumbers.Add(reference.Number);
            else if (resolve(dictionary.TryGetValue("Kids", out object kids) ? kids : null) is List<object> list)
            {
                foreach (object kid in list)
                    collectPages(kid, visited);
            }
        }

        private IList<PdfBookmark> readBookmarks(Dictionary<string, object> parent, HashSet<int> visited)
        {
            var bookmarks = new List<PdfBookmark>();
            object next = parent != null && parent.TryGetValue("First", out object first) ? first : null;
            while (next is Ref reference && visited.Add(reference.Number) && resolve(reference) is Dictionary<string, object> item)
            {
                PdfAction action = null;
                if (resolve(item.TryGetValue("A", out object actionValue) ? actionValue : null) is Dictionary<string, object> actionDictionary)
                {
                    string kind = (resolve(actionDictionary.TryGetValue("S", out object s) ? s : null) as Name)?.Value;
                    if (kind == "URI")
                        action = new PdfAction(ActionTypes.Uri, textString(resolve(actionDictionary.TryGetValue("URI", out object uri) ? uri : null)), null);
                    else if (kind == "GoTo")
                        action = new PdfAction(ActionTypes.GoTo, null, destination(actionDictionary.TryGetValue("D", out object d) ? d : null));
                    else
                        action = new PdfAction(ActionTypes.Unknown, null, null);
                }
                bookmarks.Add(new PdfBookmark(textString(resolve(item.TryGetValue("Title", out object title) ? title : null)),
                                              action,
                                              destination(item.TryGetValue("Dest", out object dest) ? dest : null),
                                              readBookmarks(item, visited)));
                next = item.TryGetValue("Next", out object sibling) ? sibling : null;
            }
            return bookmarks;
        }

        /// <summary>
        /// An explicit destination [page ...]; named destinations are not looked up.
        /// </summary>
        private PdfDestination destination(object value)
        {
            if (!(resolve(value) is List<object> array) || array.Count == 0)
                return null;
            if (array[0] is Ref page)
            {
                int index = _pageNumbers.IndexOf(page.Number);
                return index < 0 ? null : new PdfDestination(index);
            }
            return array[0] is double pageIndex ? new PdfDestination((int)pageIndex) : null;
        }

        private object resolve(object value)
        {
            return value is Ref reference ? (_objects.TryGetValue(reference.Number, out PdfObject pdfObject) ? pdfObject.Value : null) : value;
        }

        private static bool isType(Dictionary<string, object> dictionary, string type)
        {
            return dictionary.TryGetValue("Type", out object value) && value is Name name && name.Value == type;
        }

        /// <summary>
        /// A text string: UTF-16BE after a byte order mark, otherwise one byte a character.
        /// </summary>
        private static string textString(object value)
        {
            if (!(value is string text))
                return null;
            if (text.Length >= 2 && text[0] == '\u00FE' && text[1] == '\u00FF')
                return Encoding.BigEndianUnicode.GetString(Latin1.GetBytes(text.Substring(2)));
            return text;
        }

        private byte[] decode(PdfObject pdfObject)
        {
            var dictionary = pdfObject.Value as Dictionary<string, object>;
            object filter = dictionary != null && dictionary.TryGetValue("Filter", out object value) ? resolve(value) : null;
            var filters = filter is List<object> list ? list : new List<object> { filter };
            byte[] data = pdfObject.Stream;
            foreach (object item in filters)
            {
                if (item == null)
                    continue;
                if (!(item is Name name) || name.Value != "FlateDecode" || data.Length < 2)
                    return new byte[0];
                using (var input = new MemoryStream(data, 2, data.Length - 2))
                using (var inflater = new DeflateStream(input, CompressionMode.Decompress))
                using (var output = new MemoryStream())
                {
                    inflater.CopyTo(output);
                    data = output.ToArray();
                }
            }
            return data;
        }

        /// <summary>
        /// The text shown by Tj, TJ, ' and " in reading order. T*, ' and " and a move to another
        /// line (Td/TD with a vertical offset) start a new line; a gap of a quarter em or more in
        /// a TJ array becomes a space.
        /// </summary>
        private static string extractText(string content)
        {
            var text = new StringBuilder();
            var operands = new List<object>();
            int pos = 0;
            object token;
            while ((token = readObject(content, ref pos)) != End)
            {
                if (!(token is Keyword keyword))
                {
                    operands.Add(token);
                    continue;
                }
                switch (keyword.Value)
                {
                    case "T*":
                        newLine(text);
                        break;
                    case "Td":
                    case "TD":
                        if (operands.Count == 2 && operands[1] is double ty && ty != 0)
                            newLine(text);
                        break;
                    case "'":
                    case "\"":
                        newLine(text);
                        if (operands.Count > 0 && operands[operands.Count - 1] is string quoted)
                            text.Append(quoted);
                        break;
                    case "Tj":
                        if (operands.Count > 0 && operands[operands.Count - 1] is string shown)
                            text.Append(shown);
                        break;
                    case "TJ":
                        if (operands.Count > 0 && operands[operands.Count - 1] is List<object> parts)
                        {
                            foreach (object part in parts)
                            {
                                if (part is string piece)
                                    text.Append(piece);
                                else if (part is double gap && gap <= -250 && text.Length > 0 && text[text.Length - 1] != ' ')
                                    text.Append(' ');
                            }
                        }
                        break;
                    case "ID":
                        int imageEnd = content.IndexOf("EI", pos, StringComparison.Ordinal);
                        pos = imageEnd < 0 ? content.Length : imageEnd + 2;
                        break;
                }
                operands.Clear();
            }
            return text.ToString();
        }

        private static void newLine(StringBuilder text)
        {
            if (text.Length > 0 && text[text.Length - 1] != '\n')
                text.Append("\r\n");
        }

        private static bool isWhitespace(char c)
        {
            return c == ' ' || c == '\n' || c == '\r' || c == '\t' || c == '\f' || c == '\0';
        }

        private static bool isDelimiter(char c)
        {
            return isWhitespace(c) || "()<>[]{}/%".IndexOf(c) >= 0;
        }

        private static void skipWhitespace(string data, ref int pos)
        {
            while (pos < data.Length)
            {
                if (isWhitespace(data[pos]))
                    pos++;
                else if (data[pos] == '%')
                {
                    while (pos < data.Length && data[pos] != '\n' && data[pos] != '\r')
                        pos++;
                }
                else
                    break;
            }
        }

        /// <summary>
        /// Reads one value: number (double), reference, name, string (one char a byte), array
        /// (List), dictionary, bool, null, or an operator keyword; End at the end of the data or
        /// at a closing bracket.
        /// </summary>
        private static object readObject(string data, ref int pos)
        {
            skipWhitespace(data, ref pos);
            if (pos >= data.Length)
                return End;
            char c = data[pos];
            if (c == ']' || c == '>' || c == '}' || c == ')')
            {
                pos += c == '>' && pos + 1 < data.Length && data[pos + 1] == '>' ? 2 : 1;
                return End;
            }
            if (c == '/')
            {
                int start = ++pos;
                while (pos < data.Length && !isDelimiter(data[pos]))
                    pos++;
                string name = data.Substring(start, pos - start);
                return new Name { Value = Regex.Replace(name, "#([0-9A-Fa-f]{2})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString()) };
            }
            if (c == '(')
                return readLiteralString(data, ref pos);
            if (c == '<' && pos + 1 < data.Length && data[pos + 1] == '<')
            {
                pos += 2;
                var dictionary = new Dictionary<string, object>();
                object key;
                while ((key = readObject(data, ref pos)) != End)
                {
                    object value = readObject(data, ref pos);
                    if (value == End)
                        break;
                    if (key is Name name)
                        dictionary[name.Value] = value;
                }
                return dictionary;
            }
            if (c == '<')
            {
                int end = data.IndexOf('>', pos);
                if (end < 0)
                    end = data.Length;
                string hex = Regex.Replace(data.Substring(pos + 1, end - pos - 1), @"\s", "");
                if (hex.Length % 2 == 1)
                    hex += "0";
                var text = new StringBuilder();
                for (int i = 0; i < hex.Length; i += 2)
                    text.Append((char)Convert.ToInt32(hex.Substring(i, 2), 16));
                pos = end + 1;
                return text.ToString();
            }
            if (c == '[')
            {
                pos++;
                var array = new List<object>();
                object item;
                while ((item = readObject(data, ref pos)) != End)
                    array.Add(item);
                return array;
            }
            int wordStart = pos;
            while (pos < data.Length && !isDelimiter(data[pos]))
                pos++;
            if (pos == wordStart)
            {
                pos++;
                return new Keyword { Value = c.ToString() };
            }
            string word = data.Substring(wordStart, pos - wordStart);
            if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
            {
                int afterNumber = pos;
                var reference = Regex.Match(data.Substring(pos, Math.Min(24, data.Length - pos)), @"^\s+\d+\s+R(?![^\s()<>\[\]{}/%])");
                if (reference.Success && word.IndexOf('.') < 0 && word[0] != '-' && word[0] != '+')
                {
                    pos = afterNumber + reference.Length;
                    return new Ref { Number = (int)number };
                }
                return number;
            }
            switch (word)
            {
                case "true":
                    return true;
                case "false":
                    return false;
                case "null":
                    return null;
                default:
                    return new Keyword { Value = word };
            }
        }

        private static string readLiteralString(string data, ref int pos)
        {
            var text = new StringBuilder();
            int depth = 0;
            pos++;
            while (pos < data.Length)
            {
                char c = data[pos++];
                if (c == '(')
                    depth++;
                else if (c == ')' && depth-- == 0)
                    break;
                else if (c == '\\' && pos < data.Length)
                {
                    char escaped = data[pos++];
                    switch (escaped)
                    {
                        case 'n': text.Append('\n'); continue;
                        case 'r': text.Append('\r'); continue;
                        case 't': text.Append('\t'); continue;
                        case 'b': text.Append('\b'); continue;
                        case 'f': text.Append('\f'); continue;
                        case '\r':
                            if (pos < data.Length && data[pos] == '\n')
                                pos++;
                            continue;
                        case '\n':
                            continue;
                    }
                    if (escaped >= '0' && escaped <= '7')
                    {
                        int code = escaped - '0';
                        for (int i = 0; i < 2 && pos < data.Length && data[pos] >= '0' && data[pos] <= '7'; i++)
                            code = code * 8 + (data[pos++] - '0');
                        text.Append((char)(code & 0xFF));
                    }
                    else
                        text.Append(escaped);
                    continue;
                }
                text.Append(c);
            }
            return text.ToString();
        }
    }
}

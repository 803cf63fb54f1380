// Written for this build: the text list object (the plug-in's main class was not shipped with 274), with only the
// members its callers use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>A text list: rows of an id, a default text and a text per language of the list.</summary>
    [TypeGuid("{2C3A8E51-7B94-4D06-A1F8-5E9C0B37D6A2}")]
    public class TextListObject : ITextListObject3, ITextListObject2
    {
        /// <summary>The column of the id in <see cref="ContainsText(string, int, out int)"/>; the default text is column 1, the languages follow.</summary>
        const int COLUMN_ID = 0;
        const int COLUMN_DEFAULT = 1;
        const int COLUMN_LANGUAGES_START = 2;

        readonly List<TextListRow> _rows = new List<TextListRow>();
        readonly List<string> _languages = new List<string>();

        public IMetaObject MetaObject { get; set; }

        /// <summary>Whether an export names the list by its dotted path in the project instead of its name.</summary>
        [DefaultSerialization("QualifiedPath")]
        public bool QualifiedPath { get; set; }

        /// <summary>What an archive (the project file) keeps of the list: its languages and rows as <see cref="Dump(TextWriter)"/> writes them.</summary>
        [DefaultSerialization("Content")]
        string Content
        {
            get
            {
                var writer = new StringWriter();
                Dump(writer);
                return writer.ToString();
            }
            set { Load(new StringReader(value)); }
        }

        public int Count
        {
            get { return _rows.Count; }
        }

        public string[] Languages
        {
            get { return _languages.ToArray(); }
        }

        System.Collections.ArrayList ITextListObject.Languages
        {
            get { return new System.Collections.ArrayList(_languages); }
        }

        public TextListRow GetTextListRowAt(int nIndex)
        {
            return _rows[nIndex];
        }

        ITextListRow ITextListObject.GetTextListRowAt(int nIndex)
        {
            return GetTextListRowAt(nIndex);
        }

        public void AddLanguage(string stLanguage)
        {
            if (!_languages.Contains(stLanguage))
                _languages.Add(stLanguage);
        }

        public void InsertRow(TextListRow row, int nIndex)
        {
            row.Owner = this;
            _rows.Insert(nIndex, row);
        }

        void ITextListObject2.InsertRow(ITextListRow row, int nIndex)
        {
            var own = row as TextListRow;
            if (own == null)
            {
                own = new TextListRow { ID = row.ID, Default = row.Default };
                System.Collections.ArrayList texts = row.LanguageTexts;
                for (int i = 0; texts != null && i < texts.Count && i < _languages.Count; i++)
                    own.SetText(_languages[i], texts[i] as string);
            }
            InsertRow(own, nIndex);
        }

        public void AddEmptyRow()
        {
            _rows.Add(new TextListRow { Owner = this });
        }

        /// <summary>
        /// Writes a line of the languages (two empty cells, then each language), then a line per row: id, default
        /// text and the text of each language. Cells are separated by tabs; a tab, line break or backslash in a text
        /// is written as \t, \n, \r or \\.
        /// </summary>
        public void Dump(TextWriter writer)
        {
            writer.WriteLine(string.Join("\t", new[] { string.Empty, string.Empty }.Concat(_languages.Select(EscapeCell))));
            foreach (TextListRow row in _rows)
                writer.WriteLine(string.Join("\t", new[] { row.ID, row.Default }.Concat(_languages.Select(row.GetText)).Select(EscapeCell)));
        }

        public void Load(TextReader reader)
        {
            _rows.Clear();
            _languages.Clear();
            Merge(reader);
        }

        public void Merge(TextReader reader)
        {
            string stLine = reader.ReadLine();
            if (stLine == null)
                return;
            string[] languages = stLine.Split('\t').Skip(2).Select(UnescapeCell).ToArray();
            foreach (string stLanguage in languages)
                AddLanguage(stLanguage);
            while ((stLine = reader.ReadLine()) != null)
            {
                string[] cells = stLine.Split('\t').Select(UnescapeCell).ToArray();
                if (cells.Length < 2)
                    continue;
                TextListRow row = _rows.FirstOrDefault(r => r.ID == cells[0]);
                if (row == null)
                {
                    row = new TextListRow { Owner = this, ID = cells[0] };
                    _rows.Add(row);
                }
                row.Default = cells[1];
                for (int i = 0; i < languages.Length && i + 2 < cells.Length; i++)
                    row.SetText(languages[i], cells[i + 2]);
            }
        }

        static string EscapeCell(string stCell)
        {
            return (stCell ?? string.Empty).Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string UnescapeCell(string stCell)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < stCell.Length; i++)
            {
                char c = stCell[i];
                if (c == '\\' && i + 1 < stCell.Length)
                {
                    char next = stCell[++i];
                    sb.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next);
                }
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        public void RemoveRow(int nIndex)
        {
            _rows.RemoveAt(nIndex);
        }

        /// <summary>True when a row has exactly <paramref name="stText"/> in the column (0: id, 1: default text, 2 on: the languages).</summary>
        public bool ContainsText(string stText, int nColumn, out int nRow)
        {
            return ContainsText(stText, nColumn, out nRow, 0, false);
        }

        /// <summary>
        /// Searches from row <paramref name="nStartRow"/> on; with <paramref name="bLoose"/> case and surrounding blanks do not
        /// count. <paramref name="nRow"/> is the row found, -1 when none.
        /// </summary>
        public bool ContainsText(string stText, int nColumn, out int nRow, int nStartRow, bool bLoose)
        {
            for (nRow = Math.Max(nStartRow, 0); nRow < _rows.Count; nRow++)
            {
                string stCell = GetCell(_rows[nRow], nColumn);
                if (bLoose ? string.Equals(stCell.Trim(), stText.Trim(), StringComparison.OrdinalIgnoreCase) : string.Equals(stCell, stText, StringComparison.Ordinal))
                    return true;
            }
            nRow = -1;
            return false;
        }

        string GetCell(TextListRow row, int nColumn)
        {
            if (nColumn == COLUMN_ID)
                return row.ID;
            if (nColumn == COLUMN_DEFAULT)
                return row.Default;
            int nLanguage = nColumn - COLUMN_LANGUAGES_START;
            return nLanguage < _languages.Count ? row.GetText(_languages[nLanguage]) : string.Empty;
        }

        /// <summary>The smallest number from 0 on that no row has as its id.</summary>
        public string GetUniqueIDString()
        {
            var ids = new HashSet<string>(_rows.Select(r => r.ID));
            int n = 0;
            while (ids.Contains(n.ToString()))
                n++;
            return n.ToString();
        }

        /// <summary>Whether the name is an IEC identifier (a letter or '_' first, then letters, digits and single '_').</summary>
        public static bool CheckIdentifier(string stName)
        {
            return !string.IsNullOrEmpty(stName) && Regex.IsMatch(stName, "^[A-Za-z_][A-Za-z0-9_]*$") && !stName.Contains("__");
        }

        /// <summary>
        /// The token at <paramref name="nIndex"/>, and <paramref name="nIndex"/> moves behind it. With
        /// <paramref name="bJoinQuoted"/>, a token that opens a quote without closing it is joined with the following
        /// tokens (by <paramref name="cSep"/>, which the split removed) up to the one that closes it, then unmasked.
        /// </summary>
        public string GetNextToken(string[] tokens, ref int nIndex, bool bJoinQuoted, char cSep)
        {
            string stToken = tokens[nIndex++];
            if (!bJoinQuoted || !stToken.StartsWith("\"") || (stToken.Length > 1 && stToken.EndsWith("\"")))
                return stToken;
            while (nIndex < tokens.Length)
            {
                string stNext = tokens[nIndex++];
                stToken += cSep + stNext;
                if (stNext.EndsWith("\""))
                    break;
            }
            return ExcelUtilities.UnMaskIfNecessary(stToken);
        }

        /// <summary>
        /// Writes the rows as lines of the export file: the list's name (with <paramref name="bWriteName"/>), id, default
        /// text and the text of each named language, separated by <paramref name="cSep"/>. With
        /// <paramref name="bOnlyChanged"/> only the changed rows are written; with <paramref name="bMask"/> a text that
        /// holds the separator, a quote or a line break is put in quotes, its quotes doubled.
        /// </summary>
        public void Dump(TextWriter writer, List<string> languages, bool bWriteName, bool bOnlyChanged, char cSep, bool bMask)
        {
            string stName = MetaObject == null ? string.Empty
                : QualifiedPath ? Utilities.GetDottedQualifiedPath(MetaObject.ProjectHandle, MetaObject.ObjectGuid) : MetaObject.Name;
            foreach (TextListRow row in _rows)
            {
                if (bOnlyChanged && !row.Changed)
                    continue;
                var cells = new List<string>();
                if (bWriteName)
                    cells.Add(stName);
                cells.Add(row.ID);
                cells.Add(row.Default);
                cells.AddRange(languages.Where(l => l.Length > 0).Select(row.GetText));
                writer.Write(string.Join(cSep.ToString(), cells.Select(c => bMask ? Mask(c, cSep) : c)) + "\r\n");
            }
        }

        static string Mask(string stText, char cSep)
        {
            if (stText.IndexOf(cSep) < 0 && !stText.Contains("\"") && !stText.Contains("\n") && !stText.Contains("\r"))
                return stText;
            return "\"" + stText.Replace("\"", "\"\"") + "\"";
        }
    }
}

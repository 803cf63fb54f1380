// Stand-in of the host (IDE core) type TextDocument: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The text document of the stand-in host (created for objects that hold a text, e.g. declarations): lines
    /// separated by "\n", each with an id that stays with the line while other lines are edited. It is archived as its
    /// text (the lines get new ids when it is read back).
    /// </summary>
    [TypeGuid("{f3878285-8e4f-490b-bb1b-9acbb7eb04db}")] // the guid the plug-ins create the host's text document by (e.g. 119)
    public class TextDocument : ITextDocument3, PELTELOR.ElreVia.Core.Objects.IArchivable
    {
        readonly List<KeyValuePair<long, string>> _lines = new List<KeyValuePair<long, string>>();
        long _nNextId = 1;

        PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator _idGenerator;

        /// <summary>New line ids come from the generator from now on (the ids of the object the document is part of).</summary>
        public void SetUniqueIdGenerator(PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator idGenerator)
        {
            _idGenerator = idGenerator;
        }

        long NextLineId()
        {
            if (_idGenerator == null)
                return _nNextId++;
            long nId = _idGenerator.GetNext(true);
            while (FindLineById(nId) >= 0)
                nId = _idGenerator.GetNext(true);
            return nId;
        }

        public TextDocument()
        {
            _lines.Add(new KeyValuePair<long, string>(NextLineId(), string.Empty));
        }

        [DefaultSerialization("Text")]
        public string Text
        {
            get { return string.Join("\n", _lines.Select(l => l.Value)); }
            set { Replace(0, Length, value ?? string.Empty); }
        }

        public int Length
        {
            get { return Text.Length; }
        }

        public int LineCount
        {
            get { return _lines.Count; }
        }

        public int GetLineStartOffset(int nLine)
        {
            return _lines.Take(nLine).Sum(l => l.Value.Length + 1);
        }

        public int GetLineEndOffset(int nLine)
        {
            return GetLineStartOffset(nLine) + GetLineLength(nLine);
        }

        public int GetLineLength(int nLine)
        {
            return _lines[nLine].Value.Length;
        }

        public string GetLineText(int nLine)
        {
            return _lines[nLine].Value;
        }

        public string GetText(int nOffset, int nLength)
        {
            return Text.Substring(nOffset, nLength);
        }

        public long GetLineId(int nLine)
        {
            return _lines[nLine].Key;
        }

        /// <summary>The index of the line with the id, or -1.</summary>
        public int FindLineById(long nLineId)
        {
            return _lines.FindIndex(l => l.Key == nLineId);
        }

        /// <summary>The index of the line that holds the offset (its end included), or -1 past the text.</summary>
        public int FindLineByOffset(int nOffset)
        {
            int nStart = 0;
            for (int i = 0; i < _lines.Count; i++)
            {
                if (nOffset <= nStart + _lines[i].Value.Length)
                    return i;
                nStart += _lines[i].Value.Length + 1;
            }
            return -1;
        }

        public void Insert(int nOffset, string stText)
        {
            Replace(nOffset, 0, stText);
        }

        public void Remove(int nOffset, int nLength)
        {
            Replace(nOffset, nLength, string.Empty);
        }

        /// <summary>Appends an empty line with the id (a new id if the id is taken or not positive).</summary>
        public void AppendEmptyLine(long nLineId)
        {
            if (nLineId <= 0 || FindLineById(nLineId) >= 0)
                nLineId = NextLineId();
            _lines.Add(new KeyValuePair<long, string>(nLineId, string.Empty));
        }

        /// <summary>Replaces a range; the first line touched keeps its id, lines the new text adds get new ones.</summary>
        void Replace(int nOffset, int nLength, string stNew)
        {
            int nFirst = FindLineByOffset(nOffset);
            int nLast = FindLineByOffset(nOffset + nLength);
            if (nFirst < 0 || nLast < 0)
                throw new System.ArgumentOutOfRangeException("nOffset");
            int nStart = GetLineStartOffset(nFirst);
            string stOld = string.Join("\n", _lines.Skip(nFirst).Take(nLast - nFirst + 1).Select(l => l.Value));
            string[] newLines = stOld.Remove(nOffset - nStart, nLength).Insert(nOffset - nStart, stNew).Split('\n');
            long nFirstId = _lines[nFirst].Key;
            _lines.RemoveRange(nFirst, nLast - nFirst + 1);
            _lines.InsertRange(nFirst, newLines.Select((l, i) => new KeyValuePair<long, string>(i == 0 ? nFirstId : NextLineId(), l)));
        }
    }
}

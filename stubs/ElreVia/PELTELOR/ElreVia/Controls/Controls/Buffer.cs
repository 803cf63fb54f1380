// Stand-in of the host (IDE core) type Buffer: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// The text of a text editor: lines (separated by '\n'), edits with undo and redo (compound
    /// actions undo as one), the read-only and dirty states, marks, and the token marker that colours
    /// the lines. Every edit asks the editor's ContentModifying first and reports ContentInserted or
    /// ContentRemoved afterwards.
    /// </summary>
    public class Buffer
    {
        class Edit
        {
            public bool Insert;
            public int Offset;
            public string Text;
        }

        readonly StringBuilder _text = new StringBuilder();
        readonly List<int> _lineStarts = new List<int> { 0 };
        readonly List<List<Edit>> _undo = new List<List<Edit>>();
        readonly List<List<Edit>> _redo = new List<List<Edit>>();
        readonly List<MarkRange> _marks = new List<MarkRange>();
        readonly SynEdControl _owner;
        List<Edit> _compound;
        int _nCompoundDepth;
        bool _bUndoing;
        ITokenMarker _tokenMarker;

        public Buffer(SynEdControl owner)
        {
            _owner = owner;
        }

        public bool ReadOnly { get; set; }

        /// <summary>Set by every edit; cleared by the owner of the text (e.g. after a save or reload).</summary>
        public bool Dirty { get; set; }

        public ITokenMarker TokenMarker
        {
            get { return _tokenMarker; }
            set
            {
                _tokenMarker = value;
                _owner?.InvalidateTokens();
            }
        }

        public int Length
        {
            get { return _text.Length; }
        }

        public int LineCount
        {
            get { return _lineStarts.Count; }
        }

        public int GetLineStartOffset(int nLine)
        {
            CheckLine(nLine);
            return _lineStarts[nLine];
        }

        /// <summary>The offset after the last character of the line (before its line break).</summary>
        public int GetLineEndOffset(int nLine)
        {
            return GetLineStartOffset(nLine) + GetLineLength(nLine);
        }

        /// <summary>The length of the line without its line break.</summary>
        public int GetLineLength(int nLine)
        {
            CheckLine(nLine);
            int nEnd = nLine + 1 < _lineStarts.Count ? _lineStarts[nLine + 1] - 1 : _text.Length;
            return nEnd - _lineStarts[nLine];
        }

        public string GetLineText(int nLine)
        {
            return _text.ToString(GetLineStartOffset(nLine), GetLineLength(nLine));
        }

        /// <summary>The line that holds the offset (the end of the text is in the last line); -1 outside the text.</summary>
        public int FindLineByOffset(int nOffset)
        {
            if (nOffset < 0 || nOffset > _text.Length)
                return -1;
            int nIndex = _lineStarts.BinarySearch(nOffset);
            return nIndex >= 0 ? nIndex : ~nIndex - 1;
        }

        public string GetText(int nOffset, int nLength)
        {
            return _text.ToString(nOffset, nLength);
        }

        internal string Text
        {
            get { return _text.ToString(); }
        }

        /// <summary>Inserts text; refused (nothing happens) while read-only or when a ContentModifying handler cancels.</summary>
        public void Insert(int nOffset, string stText)
        {
            if (string.IsNullOrEmpty(stText))
                return;
            if (nOffset < 0 || nOffset > _text.Length)
                throw new ArgumentOutOfRangeException("nOffset");
            if (!MayModify())
                return;
            _text.Insert(nOffset, stText);
            Changed(new Edit { Insert = true, Offset = nOffset, Text = stText });
            foreach (MarkRange mark in _marks)
            {
                if (nOffset <= mark.Offset)
                    mark.Offset += stText.Length;
                else if (nOffset < mark.Offset + mark.Length)
                    mark.Length += stText.Length;
            }
            _owner?.OnContentInserted(nOffset, stText.Length);
        }

        /// <summary>Removes text; refused (nothing happens) while read-only or when a ContentModifying handler cancels.</summary>
        public void Remove(int nOffset, int nLength)
        {
            if (nLength <= 0)
                return;
            if (nOffset < 0 || nOffset + nLength > _text.Length)
                throw new ArgumentOutOfRangeException("nOffset");
            if (!MayModify())
                return;
            string stRemoved = _text.ToString(nOffset, nLength);
            _text.Remove(nOffset, nLength);
            Changed(new Edit { Insert = false, Offset = nOffset, Text = stRemoved });
            foreach (MarkRange mark in _marks)
            {
                int nStart = Math.Max(mark.Offset, nOffset);
                int nEnd = Math.Min(mark.Offset + mark.Length, nOffset + nLength);
                if (nEnd > nStart)
                    mark.Length -= nEnd - nStart;
                if (nOffset < mark.Offset)
                    mark.Offset -= Math.Min(nLength, mark.Offset - nOffset);
            }
            _owner?.OnContentRemoved(nOffset, nLength);
        }

        /// <summary>The edits until the matching EndCompoundAction undo and redo as one.</summary>
        public void BeginCompoundAction()
        {
            if (_nCompoundDepth++ == 0)
                _compound = new List<Edit>();
        }

        public void EndCompoundAction()
        {
            if (_nCompoundDepth == 0)
                return;
            if (--_nCompoundDepth == 0)
            {
                if (_compound.Count > 0)
                    PushUndo(_compound);
                _compound = null;
            }
        }

        public void ClearUndoHistory()
        {
            _undo.Clear();
            _redo.Clear();
        }

        internal bool CanUndo
        {
            get { return _undo.Count > 0 && !ReadOnly; }
        }

        internal bool CanRedo
        {
            get { return _redo.Count > 0 && !ReadOnly; }
        }

        /// <summary>Reverts the last action; returns the offset where it happened (-1 when nothing was undone).</summary>
        internal int Undo()
        {
            return Replay(_undo, _redo, true);
        }

        internal int Redo()
        {
            return Replay(_redo, _undo, false);
        }

        public MarkRange AddMark(int nOffset, int nLength)
        {
            if (nOffset < 0 || nLength < 0 || nOffset + nLength > _text.Length)
                return null;
            MarkRange mark = new MarkRange(nOffset, nLength);
            _marks.Add(mark);
            _owner?.TextArea.Invalidate();
            return mark;
        }

        /// <summary>Removes the marks of that range.</summary>
        public void RemoveMark(int nOffset, int nLength)
        {
            if (_marks.RemoveAll(m => m.Offset == nOffset && m.Length == nLength) > 0)
                _owner?.TextArea.Invalidate();
        }

        internal IList<MarkRange> Marks
        {
            get { return _marks.AsReadOnly(); }
        }

        int Replay(List<List<Edit>> from, List<List<Edit>> to, bool bReverse)
        {
            if (from.Count == 0 || ReadOnly)
                return -1;
            List<Edit> action = from[from.Count - 1];
            from.RemoveAt(from.Count - 1);
            int nOffset = -1;
            _bUndoing = true;
            try
            {
                for (int i = 0; i < action.Count; i++)
                {
                    Edit edit = action[bReverse ? action.Count - 1 - i : i];
                    bool bInsert = edit.Insert != bReverse;
                    if (bInsert)
                    {
                        Insert(edit.Offset, edit.Text);
                        nOffset = edit.Offset + edit.Text.Length;
                    }
                    else
                    {
                        Remove(edit.Offset, edit.Text.Length);
                        nOffset = edit.Offset;
                    }
                }
            }
            finally
            {
                _bUndoing = false;
            }
            to.Add(action);
            return nOffset;
        }

        bool MayModify()
        {
            if (ReadOnly)
                return false;
            bool bCancel = false;
            _owner?.OnContentModifying(this, ref bCancel);
            return !bCancel;
        }

        void Changed(Edit edit)
        {
            RecalculateLines();
            Dirty = true;
            _owner?.InvalidateTokens();
            if (_bUndoing)
                return;
            _redo.Clear();
            if (_compound != null)
                _compound.Add(edit);
            else
                PushUndo(new List<Edit> { edit });
        }

        void PushUndo(List<Edit> action)
        {
            _undo.Add(action);
            int nMax = _owner != null ? _owner.Properties.UndoCount : 100;
            while (nMax > 0 && _undo.Count > nMax)
                _undo.RemoveAt(0);
        }

        void RecalculateLines()
        {
            _lineStarts.Clear();
            _lineStarts.Add(0);
            for (int i = 0; i < _text.Length; i++)
                if (_text[i] == '\n')
                    _lineStarts.Add(i + 1);
        }

        void CheckLine(int nLine)
        {
            if (nLine < 0 || nLine >= _lineStarts.Count)
                throw new ArgumentOutOfRangeException("nLine");
        }


        /// <summary>Whether edits are being gathered into one compound action.</summary>
        public bool InsideCompoundAction
        {
            get { return _nCompoundDepth > 0; }
        }
    }
}

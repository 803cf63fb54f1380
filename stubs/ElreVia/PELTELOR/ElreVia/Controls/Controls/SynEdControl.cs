// Stand-in of the host (IDE core) type SynEdControl: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// The syntax-colouring text editor control: a <see cref="Buffer"/> shown in a <see cref="TextArea"/>
    /// beside a <see cref="MarginArea"/>, with caret, selection, undo, the clipboard commands, tokens
    /// from the buffer's token marker, a completion list and quick tips. Plain: a fixed-pitch layout
    /// without folding or wrapping.
    /// </summary>
    public class SynEdControl : UserControl
    {
        /// <summary>Collects the tokens a token marker reports for one line.</summary>
        class TokenCollector : ITokenHandler
        {
            public Token First;
            Token _last;

            public void HandleToken(byte nId, int nOffset, int nLength, Graphics graphics, IInlineTextBox inlineTextBox)
            {
                if (nId == Token.END || nLength <= 0)
                    return;
                Token token = inlineTextBox != null ? new Chunk(nId, nOffset, nLength, inlineTextBox) : new Token(nId, nOffset, nLength);
                if (_last == null)
                    First = token;
                else
                {
                    _last.Next = token;
                    token.Prev = _last;
                }
                _last = token;
            }
        }

        readonly Buffer _buffer;
        readonly TextArea _textArea;
        readonly MarginArea _marginArea;
        readonly Properties _properties = new Properties();
        readonly List<Token> _lineTokens = new List<Token>();
        readonly List<object> _lineContexts = new List<object>();
        Selection[] _selection = new Selection[0];
        int _nCaret;
        int _nChangedLine = -1;
        int _nFirstLine;
        int _nHorizontalOffset;

        public SynEdControl()
        {
            _buffer = new Buffer(this);
            _textArea = new TextArea(this) { Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9.0f) };
            _marginArea = new MarginArea(this) { Dock = DockStyle.Left };
            _textArea.LostFocus += (s, e) => CommitChangedLine(true);
            _textArea.AllowDrop = true;
            _textArea.DragEnter += (s, e) => e.Effect = DragDropEffects.Copy;
            _textArea.DragDrop += (s, e) =>
            {
                Point point = _textArea.PointToClient(new Point(e.X, e.Y));
                IInlineTextBox inlineTextBox;
                int nBoxLeft, nBoxWidth;
                DropData(e.Data, XYToOffset(point.X, point.Y, false, out inlineTextBox, out nBoxLeft, out nBoxWidth));
            };
            Controls.Add(_textArea);
            Controls.Add(_marginArea);
        }

        #region Parts and settings

        public Buffer Buffer
        {
            get { return _buffer; }
        }

        public TextArea TextArea
        {
            get { return _textArea; }
        }

        public MarginArea MarginArea
        {
            get { return _marginArea; }
        }

        public Properties Properties
        {
            get { return _properties; }
        }

        public bool AcceptsEnter { get; set; } = true;

        public bool AcceptsEscape { get; set; } = true;

        public bool AcceptsTab { get; set; } = true;

        /// <summary>When set, only Ctrl+Return breaks a line.</summary>
        public bool ControlReturnForNewline { get; set; }

        public bool MultiSelect { get; set; }

        public bool Overwrite { get; set; }

        public bool PaintReadOnlyState { get; set; }

        public bool SingleLine { get; set; }

        public bool SingleLineCueEvenIfFocused { get; set; }

        public string SingleLineCueText { get; set; }

        /// <summary>Whether zoom buttons are offered (the stand-in draws none).</summary>
        public bool ShowZoomButtons { get; set; }

        public float ZoomFactor { get; set; } = 1F;

        #endregion

        #region Text, caret and selection

        public override string Text
        {
            get { return _buffer.Text; }
            set
            {
                _buffer.BeginCompoundAction();
                try
                {
                    _buffer.Remove(0, _buffer.Length);
                    _buffer.Insert(0, value ?? string.Empty);
                }
                finally
                {
                    _buffer.EndCompoundAction();
                }
                _selection = new Selection[0];
                CaretPosition = 0;
            }
        }

        public int CaretPosition
        {
            get { return Math.Min(_nCaret, _buffer.Length); }
            set
            {
                int nOld = _nCaret;
                _nCaret = Math.Max(0, Math.Min(value, _buffer.Length));
                _textArea.Invalidate();
                if (nOld != _nCaret)
                    CaretUpdate?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Moves the caret to the offset (with the scroll flag: scrolls it into view); the selection is dropped.</summary>
        public void SetCaretPosition(int nOffset, bool bScrollIntoView)
        {
            _selection = new Selection[0];
            if (bScrollIntoView)
                MoveCaretPosition(nOffset);
            else
                CaretPosition = nOffset;
        }

        /// <summary>Selects the line of the caret (with its line break).</summary>
        public void SelectLine()
        {
            int nLine = CaretLine;
            int nStart = _buffer.GetLineStartOffset(nLine);
            int nEnd = nLine + 1 < _buffer.LineCount ? _buffer.GetLineStartOffset(nLine + 1) : _buffer.Length;
            SetSelection(new RangeSelection(nStart, nEnd));
        }

        /// <summary>Deletes the line of the caret (with its line break).</summary>
        public void DeleteLine()
        {
            if (_buffer.ReadOnly)
                return;
            int nLine = CaretLine;
            int nStart = _buffer.GetLineStartOffset(nLine);
            int nEnd = nLine + 1 < _buffer.LineCount ? _buffer.GetLineStartOffset(nLine + 1) : _buffer.Length;
            _selection = new Selection[0];
            _buffer.Remove(nStart, nEnd - nStart);
            CaretPosition = nStart;
        }

        /// <summary>Replaces the text of the selection by the text.</summary>
        public void SetSelectedText(Selection selection, string stText)
        {
            SetSelection(selection);
            CaretPosition = Math.Min(selection.Start, _buffer.Length);
            SelectedText = stText;
        }

        public int CaretLine
        {
            get { return _buffer.FindLineByOffset(CaretPosition); }
        }

        /// <summary>Moves the caret (a changed line that the caret leaves is committed) and scrolls it into view.</summary>
        public void MoveCaretPosition(int nOffset)
        {
            CaretPosition = nOffset;
            CommitChangedLine(false);
            int nLine = CaretLine;
            int nVisible = VisibleLineCount;
            if (nLine < FirstLine)
                FirstLine = nLine;
            else if (nVisible > 0 && nLine >= FirstLine + nVisible)
                FirstLine = nLine - nVisible + 1;
        }

        public Selection[] Selection
        {
            get { return _selection; }
            set
            {
                _selection = value ?? new Selection[0];
                foreach (Selection selection in _selection)
                {
                    selection.StartLine = _buffer.FindLineByOffset(Math.Min(selection.Start, _buffer.Length));
                    selection.EndLine = _buffer.FindLineByOffset(Math.Min(selection.End, _buffer.Length));
                }
                _textArea.Invalidate();
            }
        }

        public void SetSelection(Selection selection)
        {
            Selection = selection == null ? new Selection[0] : new[] { selection };
        }

        public int SelectionCount
        {
            get { return _selection.Length; }
        }

        public string GetSelectedText(Selection selection)
        {
            int nStart = Math.Max(0, Math.Min(selection.Start, _buffer.Length));
            int nEnd = Math.Max(nStart, Math.Min(selection.End, _buffer.Length));
            return _buffer.GetText(nStart, nEnd - nStart);
        }

        /// <summary>The text of the (first) selection; setting replaces the selection (or inserts at the caret).</summary>
        public string SelectedText
        {
            get { return _selection.Length > 0 ? GetSelectedText(_selection[0]) : string.Empty; }
            set
            {
                string stText = value ?? string.Empty;
                if (stText.Length == 0 && !HasSelectedText)
                    return;
                _buffer.BeginCompoundAction();
                try
                {
                    int nOffset = CaretPosition;
                    if (HasSelectedText)
                    {
                        nOffset = _selection[0].Start;
                        _buffer.Remove(nOffset, _selection[0].End - nOffset);
                    }
                    _buffer.Insert(nOffset, stText);
                    _selection = new Selection[0];
                    CaretPosition = nOffset + stText.Length;
                }
                finally
                {
                    _buffer.EndCompoundAction();
                }
            }
        }

        bool HasSelectedText
        {
            get { return _selection.Length > 0 && _selection[0].End > _selection[0].Start; }
        }

        #endregion

        #region Commands

        public bool CanUndo
        {
            get { return _buffer.CanUndo; }
        }

        public bool CanRedo
        {
            get { return _buffer.CanRedo; }
        }

        public bool CanCut
        {
            get { return !_buffer.ReadOnly && HasSelectedText; }
        }

        public bool CanCopy
        {
            get { return HasSelectedText; }
        }

        public bool CanPaste
        {
            get
            {
                try
                {
                    return !_buffer.ReadOnly && Clipboard.ContainsText();
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool CanDelete
        {
            get { return !_buffer.ReadOnly && (HasSelectedText || CaretPosition < _buffer.Length); }
        }

        public bool CanSelectAll
        {
            get { return _buffer.Length > 0; }
        }

        public void Undo()
        {
            int nOffset = _buffer.Undo();
            if (nOffset >= 0)
            {
                _selection = new Selection[0];
                MoveCaretPosition(nOffset);
            }
        }

        public void Redo()
        {
            int nOffset = _buffer.Redo();
            if (nOffset >= 0)
            {
                _selection = new Selection[0];
                MoveCaretPosition(nOffset);
            }
        }

        public void Copy()
        {
            if (!CanCopy)
                return;
            try
            {
                Clipboard.SetText(SelectedText);
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e);
            }
        }

        public void Cut()
        {
            if (!CanCut)
                return;
            Copy();
            SelectedText = string.Empty;
        }

        public void Paste()
        {
            if (_buffer.ReadOnly)
                return;
            string stText;
            try
            {
                stText = Clipboard.GetText();
            }
            catch
            {
                return;
            }
            SelectedText = stText;
        }

        public void Delete()
        {
            if (_buffer.ReadOnly)
                return;
            if (HasSelectedText)
                SelectedText = string.Empty;
            else if (CaretPosition < _buffer.Length)
                _buffer.Remove(CaretPosition, 1);
        }

        public void SelectAll()
        {
            SetSelection(new RangeSelection(0, _buffer.Length));
            CaretPosition = _buffer.Length;
        }

        #endregion

        #region Tokens

        /// <summary>Drops the tokens of all lines (they are marked again when asked for).</summary>
        /// <summary>Replaces each tab by the spaces up to the next tab stop (<see cref="Properties.TabSize"/>).</summary>
        public void TabsToSpaces()
        {
            int nTabSize = Math.Max(1, Properties.TabSize);
            var lines = Text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                var sb = new System.Text.StringBuilder();
                foreach (char c in lines[i])
                {
                    if (c == '\t')
                        sb.Append(' ', nTabSize - sb.Length % nTabSize);
                    else
                        sb.Append(c);
                }
                lines[i] = sb.ToString();
            }
            Text = string.Join("\n", lines);
        }

        /// <summary>Replaces each run of <see cref="Properties.TabSize"/> spaces of a line's indentation by a tab.</summary>
        public void SpacesToTabs()
        {
            int nTabSize = Math.Max(1, Properties.TabSize);
            string stIndent = new string(' ', nTabSize);
            var lines = Text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                int nStart = 0;
                while (lines[i].Length - nStart >= nTabSize && lines[i].Substring(nStart, nTabSize) == stIndent)
                    nStart += nTabSize;
                lines[i] = new string('\t', nStart / nTabSize) + lines[i].Substring(nStart);
            }
            Text = string.Join("\n", lines);
        }

        public void InvalidateTokens()
        {
            _lineTokens.Clear();
            _lineContexts.Clear();
            _textArea.Invalidate();
        }

        /// <summary>Drops the tokens from that line on and repaints.</summary>
        public void InvalidateLine(int nLine)
        {
            if (nLine >= 0 && nLine < _lineTokens.Count)
            {
                _lineTokens.RemoveRange(nLine, _lineTokens.Count - nLine);
                _lineContexts.RemoveRange(nLine, _lineContexts.Count - nLine);
            }
            _textArea.Invalidate();
        }

        /// <summary>The token of the line at that offset in the line; null on an empty line or past the last token.</summary>
        public Token GetToken(int nLine, int nLineOffset)
        {
            if (nLine < 0 || nLine >= _buffer.LineCount)
                return null;
            for (Token token = GetFirstToken(nLine); token != null; token = token.Next)
                if (token.Offset <= nLineOffset && nLineOffset < token.Offset + token.Length)
                    return token;
            return null;
        }

        /// <summary>The token at that offset of the buffer.</summary>
        public Token GetToken(int nPosition)
        {
            int nLine = _buffer.FindLineByOffset(nPosition);
            if (nLine < 0)
                return null;
            return GetToken(nLine, nPosition - _buffer.GetLineStartOffset(nLine));
        }

        Token GetFirstToken(int nLine)
        {
            while (_lineTokens.Count <= nLine)
            {
                int nMark = _lineTokens.Count;
                string stLine = _buffer.GetLineText(nMark);
                TokenCollector collector = new TokenCollector();
                object context = null;
                if (_buffer.TokenMarker != null)
                {
                    bool bNextLineRequested;
                    context = _buffer.TokenMarker.MarkTokens(nMark > 0 ? _lineContexts[nMark - 1] : null, null, collector, nMark, stLine, null, out bNextLineRequested);
                }
                else
                    collector.HandleToken(Token.NULL, 0, stLine.Length, null, null);
                _lineTokens.Add(collector.First);
                _lineContexts.Add(context);
            }
            return _lineTokens[nLine];
        }

        #endregion

        #region Layout

        /// <summary>Shows the line at the top of the text area (or near the middle when <paramref name="bCenter"/>) and puts the caret to the column.</summary>
        public void ScrollTo(int nLine, int nColumn, bool bCenter)
        {
            FirstLine = bCenter ? nLine - VisibleLineCount / 2 : nLine;
            if (nLine >= 0 && nLine < _buffer.LineCount)
                CaretPosition = _buffer.GetLineStartOffset(nLine) + Math.Min(nColumn, _buffer.GetLineLength(nLine));
        }

        public int FirstLine
        {
            get { return _nFirstLine; }
            set
            {
                int nLine = Math.Max(0, Math.Min(value, _buffer.LineCount - 1));
                if (nLine == _nFirstLine)
                    return;
                _nFirstLine = nLine;
                _textArea.Invalidate();
                _marginArea.Invalidate();
                VisiblePartChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int HorizontalOffset
        {
            get { return _nHorizontalOffset; }
            set
            {
                int nOffset = Math.Max(0, value);
                if (nOffset == _nHorizontalOffset)
                    return;
                _nHorizontalOffset = nOffset;
                _textArea.Invalidate();
                VisiblePartChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>How many whole lines the text area shows.</summary>
        public int VisibleLineCount
        {
            get { return _textArea.ClientSize.Height / _textArea.LineHeight; }
        }

        public int FindPhysicalLineByScreenLine(int nScreenLine)
        {
            int nLine = _nFirstLine + nScreenLine;
            if (nScreenLine < 0 || nLine >= _buffer.LineCount)
                throw new ArgumentOutOfRangeException("nScreenLine");
            return nLine;
        }

        public int FindScreenLineByOffset(int nOffset)
        {
            return _buffer.FindLineByOffset(nOffset) - _nFirstLine;
        }

        public int GetScreenLineStartOffset(int nScreenLine)
        {
            return _buffer.GetLineStartOffset(_nFirstLine + nScreenLine);
        }

        /// <summary>The point of the text area where that offset of the buffer is drawn (an offset outside the text: at the nearer end of it).</summary>
        public Point OffsetToXY(int nOffset)
        {
            nOffset = Math.Max(0, Math.Min(nOffset, _buffer.Length));
            int nLine = _buffer.FindLineByOffset(nOffset);
            return OffsetToXY(nLine, nOffset - _buffer.GetLineStartOffset(nLine));
        }

        /// <summary>The point of the text area where that offset of the line is drawn (an offset outside the line: at the nearer end of it; a line outside the text has no characters).</summary>
        public Point OffsetToXY(int nLine, int nLineOffset)
        {
            string stLine = nLine >= 0 && nLine < _buffer.LineCount ? _buffer.GetLineText(nLine) : string.Empty;
            int nColumn = ToColumn(stLine, Math.Max(0, Math.Min(nLineOffset, stLine.Length)));
            return new Point(nColumn * _textArea.CharWidth - _nHorizontalOffset, (nLine - _nFirstLine) * _textArea.LineHeight);
        }

        /// <summary>The offset of the buffer drawn nearest to that point of the text area; -1 below the text.</summary>
        public int XYToOffset(int x, int y)
        {
            if (y < 0)
                return -1;
            int nLine = _nFirstLine + y / _textArea.LineHeight;
            if (nLine >= _buffer.LineCount)
                return -1;
            string stLine = _buffer.GetLineText(nLine);
            int nCharWidth = _textArea.CharWidth;
            int nColumn = Math.Max(0, (x + _nHorizontalOffset + nCharWidth / 2) / nCharWidth);
            int nLineOffset = 0;
            while (nLineOffset < stLine.Length && ToColumn(stLine, nLineOffset + 1) <= nColumn)
                nLineOffset++;
            return _buffer.GetLineStartOffset(nLine) + nLineOffset;
        }

        /// <summary>As <see cref="XYToOffset(int, int)"/>; also the inline text box of the token at the point (with its left edge and width).</summary>
        public int XYToOffset(int x, int y, bool bIncludeInlineTextBoxes, out IInlineTextBox inlineTextBox, out int nBoxLeft, out int nBoxWidth)
        {
            inlineTextBox = null;
            nBoxLeft = 0;
            nBoxWidth = 0;
            int nOffset = XYToOffset(x, y);
            if (nOffset < 0 || !bIncludeInlineTextBoxes)
                return nOffset;
            int nLine = _buffer.FindLineByOffset(nOffset);
            Chunk chunk = GetToken(nOffset) as Chunk ?? (nOffset > 0 ? GetToken(nOffset - 1) as Chunk : null);
            if (chunk != null && chunk.InlineTextBox != null)
            {
                inlineTextBox = chunk.InlineTextBox;
                nBoxLeft = OffsetToXY(nLine, chunk.Offset + chunk.Length).X;
                using (Graphics g = _textArea.CreateGraphics())
                    nBoxWidth = chunk.InlineTextBox.CalculateWidth(g);
            }
            return nOffset;
        }

        int ToColumn(string stLine, int nLineOffset)
        {
            int nTabSize = Math.Max(1, _properties.TabSize);
            int nColumn = 0;
            for (int i = 0; i < nLineOffset; i++)
                nColumn = stLine[i] == '\t' ? (nColumn / nTabSize + 1) * nTabSize : nColumn + 1;
            return nColumn;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            VisiblePartChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Completion list and quick tip

        /// <summary>The open completion list, null when none is open.</summary>
        public IntelliSense IntelliSense { get; private set; }

        /// <summary>Where the text the completion list completes starts; -1 when none is open.</summary>
        public int IntelliSensePosition { get; private set; } = -1;

        public void OpenIntelliSense(int nPosition, IntelliSenseItem[] items)
        {
            if (items == null || items.Length == 0)
                return;
            IntelliSense = new IntelliSense(items);
            IntelliSensePosition = nPosition;
        }

        /// <summary>Opens the completion list drawn with <paramref name="theme"/> (the stand-in's list is not drawn).</summary>
        public void OpenIntelliSense(int nPosition, IntelliSenseItem[] items, ThemeProperties theme)
        {
            OpenIntelliSense(nPosition, items);
        }

        /// <summary>Closes the completion list; with <paramref name="bAccept"/> its selected entry replaces the text typed since it opened.</summary>
        public void CloseIntelliSense(bool bAccept)
        {
            IntelliSense intelliSense = IntelliSense;
            int nPosition = IntelliSensePosition;
            IntelliSense = null;
            IntelliSensePosition = -1;
            if (!bAccept || intelliSense == null || intelliSense.SelectedItem == null || nPosition < 0 || nPosition > CaretPosition)
                return;
            SetSelection(new RangeSelection(nPosition, CaretPosition));
            SelectedText = intelliSense.SelectedItem.InsertionText;
        }

        /// <summary>The quick tip shown, null when none.</summary>
        public QuickTipData QuickTip { get; private set; }

        public int QuickTipPosition { get; private set; } = -1;

        public void DisplayQuickTip(QuickTipData quickTipData, int nPosition)
        {
            QuickTip = quickTipData;
            QuickTipPosition = nPosition;
        }

        #endregion

        #region Events

        public event ContentInsertedEventHandler ContentInserted;

        public event ContentRemovedEventHandler ContentRemoved;

        /// <summary>Raised when the caret moves.</summary>
        public event CaretUpdateEventHandler CaretUpdate;

        public event ContentModifyingEventHandler ContentModifying;

        /// <summary>Raised when the caret leaves a line the user changed (or the editor loses the focus).</summary>
        public event EventHandler<LineChangeCommittedEventArgs> LineChangeCommitted;

        public event EventHandler VisiblePartChanged;

        public event EventHandler<QueryTextToDropEventArgs> TextAreaQueryTextToDrop;

        /// <summary>
        /// Drops the data at the offset: the text to insert is the data's text, as the handlers of
        /// <see cref="TextAreaQueryTextToDrop"/> change it (they get the dropped data object too); nothing is inserted
        /// when it ends up empty.
        /// </summary>
        public void DropData(IDataObject data, int nOffset)
        {
            string stText = data != null ? (data.GetData(DataFormats.UnicodeText) ?? data.GetData(DataFormats.Text)) as string : null;
            var e = new QueryTextToDropEventArgs2(stText ?? string.Empty, Math.Max(0, Math.Min(nOffset, _buffer.Length)), data);
            TextAreaQueryTextToDrop?.Invoke(this, e);
            if (string.IsNullOrEmpty(e.TextToDrop))
                return;
            _selection = new Selection[0];
            CaretPosition = e.Offset;
            SelectedText = e.TextToDrop;
        }

        public event EventHandler<BeginDragDropEventArgs> TextAreaBeginDragDrop;

        public event EventHandler MarginContextMenu;

        public event EventHandler TextAreaContextMenu;

        internal void OnContentModifying(Buffer buffer, ref bool bCancel)
        {
            ContentModifying?.Invoke(buffer, ref bCancel);
        }

        internal void OnContentInserted(int nOffset, int nLength)
        {
            if (_nCaret > nOffset)
                _nCaret += nLength;
            ContentInserted?.Invoke(this, new ContentChangedEventArgs(nOffset, nLength));
        }

        internal void OnContentRemoved(int nOffset, int nLength)
        {
            if (_nCaret > nOffset)
                _nCaret = Math.Max(nOffset, _nCaret - nLength);
            ContentRemoved?.Invoke(this, new ContentChangedEventArgs(nOffset, nLength));
        }

        internal void OnTextAreaContextMenu(ContextMenuEventArgs e)
        {
            TextAreaContextMenu?.Invoke(this, e);
        }

        internal void OnMarginContextMenu(ContextMenuEventArgs e)
        {
            MarginContextMenu?.Invoke(this, e);
        }

        void CommitChangedLine(bool bForce)
        {
            if (_nChangedLine < 0 || (!bForce && _nChangedLine == CaretLine))
                return;
            int nLine = _nChangedLine;
            _nChangedLine = -1;
            if (nLine < _buffer.LineCount)
                LineChangeCommitted?.Invoke(this, new LineChangeCommittedEventArgs(nLine));
        }

        #endregion

        #region User input

        /// <summary>A character typed by the user: asks the token marker before and after inserting it.</summary>
        internal void TypeCharacter(char ch)
        {
            if (_buffer.ReadOnly)
                return;
            ITokenMarker tokenMarker = _buffer.TokenMarker;
            if (tokenMarker != null && tokenMarker.BeforeUserInput(this, ch))
                return;
            SelectedText = ch.ToString();
            _nChangedLine = CaretLine;
            tokenMarker?.AfterUserInput(this, ch);
        }

        internal void HandleKeyDown(KeyEventArgs e)
        {
            int nCaret = CaretPosition;
            int nLine = CaretLine;
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    if (IntelliSense != null)
                        CloseIntelliSense(true);
                    else if (AcceptsEnter && !SingleLine && e.Control == ControlReturnForNewline && !_buffer.ReadOnly)
                        BreakLine();
                    break;
                case Keys.Escape:
                    if (IntelliSense != null)
                        CloseIntelliSense(false);
                    break;
                case Keys.Back:
                    if (HasSelectedText)
                        SelectedText = string.Empty;
                    else if (nCaret > 0 && !_buffer.ReadOnly)
                        _buffer.Remove(nCaret - 1, 1);
                    _nChangedLine = CaretLine;
                    break;
                case Keys.Delete:
                    Delete();
                    _nChangedLine = CaretLine;
                    break;
                case Keys.Left:
                    MoveCaretPosition(nCaret - 1);
                    break;
                case Keys.Right:
                    MoveCaretPosition(nCaret + 1);
                    break;
                case Keys.Home:
                    MoveCaretPosition(_buffer.GetLineStartOffset(nLine));
                    break;
                case Keys.End:
                    MoveCaretPosition(_buffer.GetLineEndOffset(nLine));
                    break;
                case Keys.Up:
                case Keys.Down:
                    int nTarget = nLine + (e.KeyCode == Keys.Up ? -1 : 1);
                    if (nTarget >= 0 && nTarget < _buffer.LineCount)
                        MoveCaretPosition(_buffer.GetLineStartOffset(nTarget) + Math.Min(nCaret - _buffer.GetLineStartOffset(nLine), _buffer.GetLineLength(nTarget)));
                    break;
                case Keys.Z:
                    if (e.Control) Undo();
                    break;
                case Keys.Y:
                    if (e.Control) Redo();
                    break;
                case Keys.X:
                    if (e.Control) Cut();
                    break;
                case Keys.C:
                    if (e.Control) Copy();
                    break;
                case Keys.V:
                    if (e.Control) Paste();
                    break;
                case Keys.A:
                    if (e.Control) SelectAll();
                    break;
            }
            _buffer.TokenMarker?.AfterKeyDown(this, e);
        }

        /// <summary>Breaks the line at the caret, indents the new line and lets the token marker complete a block.</summary>
        void BreakLine()
        {
            int nLine = CaretLine;
            ITokenMarker tokenMarker = _buffer.TokenMarker;
            _buffer.BeginCompoundAction();
            try
            {
                SelectedText = "\n";
                _nChangedLine = nLine;
                if (tokenMarker != null)
                {
                    int nIndent = tokenMarker.GetIndentForLine(this, nLine + 1);
                    if (nIndent > 0)
                        SelectedText = new string(' ', nIndent);
                    string stCompletion = tokenMarker.AutoIndent(this, nLine);
                    if (!string.IsNullOrEmpty(stCompletion))
                    {
                        int nCaret = CaretPosition;
                        _buffer.Insert(nCaret, "\n" + stCompletion);
                        CaretPosition = nCaret;
                    }
                }
            }
            finally
            {
                _buffer.EndCompoundAction();
            }
            CommitChangedLine(true);
        }

        #endregion

        #region Painting

        internal void PaintText(Graphics g, TextArea area)
        {
            int nLineHeight = area.LineHeight;
            int nCharWidth = area.CharWidth;
            for (int nScreenLine = 0; nScreenLine <= VisibleLineCount; nScreenLine++)
            {
                int nLine = _nFirstLine + nScreenLine;
                if (nLine >= _buffer.LineCount)
                    break;
                int y = nScreenLine * nLineHeight;
                string stLine = _buffer.GetLineText(nLine);
                int nLineStart = _buffer.GetLineStartOffset(nLine);
                foreach (Selection selection in _selection)
                {
                    int nStart = Math.Max(selection.Start, nLineStart);
                    int nEnd = Math.Min(selection.End, nLineStart + stLine.Length);
                    if (nEnd > nStart)
                        using (Brush brush = new SolidBrush(_properties.SelectionColor))
                            g.FillRectangle(brush, ToColumn(stLine, nStart - nLineStart) * nCharWidth - _nHorizontalOffset, y, (ToColumn(stLine, nEnd - nLineStart) - ToColumn(stLine, nStart - nLineStart)) * nCharWidth, nLineHeight);
                }
                for (Token token = GetFirstToken(nLine); token != null; token = token.Next)
                {
                    SyntaxStyle style = _properties.SyntaxStyles[token.Id];
                    Color color = style != null ? style.ForegroundColor : area.ForeColor;
                    int x = ToColumn(stLine, token.Offset) * nCharWidth - _nHorizontalOffset;
                    TextRenderer.DrawText(g, stLine.Substring(token.Offset, Math.Min(token.Length, stLine.Length - token.Offset)), area.Font, new Point(x, y), color, TextFormatFlags.NoPadding | TextFormatFlags.ExpandTabs);
                }
                if (nLine == CaretLine && area.Focused)
                {
                    int x = ToColumn(stLine, CaretPosition - nLineStart) * nCharWidth - _nHorizontalOffset;
                    using (Pen pen = new Pen(_properties.CaretColor))
                        g.DrawLine(pen, x, y, x, y + nLineHeight - 1);
                }
            }
        }

        internal void PaintExtension(Graphics g, TextAreaExtension extension, int nStart, int nEnd)
        {
            int nLineHeight = _textArea.LineHeight;
            for (int nScreenLine = 0; nScreenLine <= VisibleLineCount; nScreenLine++)
            {
                int nLine = _nFirstLine + nScreenLine;
                if (nLine >= _buffer.LineCount)
                    break;
                extension.PaintValidLine(g, nScreenLine, nLine, nStart, nEnd, nScreenLine * nLineHeight);
            }
        }

        #endregion
    }
}

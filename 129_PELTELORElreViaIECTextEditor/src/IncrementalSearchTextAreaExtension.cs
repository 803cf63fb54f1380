/*
 * Highlights each case-insensitive occurrence of a search string in the editor text.
 * DetermineAllMatches scans the buffer line by line and stores absolute document offsets in two
 * places: a sorted flat list, read through TotalMatchesInText and GetMatchX, and a map from line
 * index to offsets, used for painting. After matches are collected, Redraw invalidates the text
 * area. Each PaintValidLine call then fills rectangles over the matches on its line, but only
 * while ActivateHighlight is set and the match limit was not exceeded. Initialize must run before
 * searching or painting, since both use the stored editor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.IECTextEditor
{
    #region Incremental Search
    /// <summary>
    /// Handles incremental search.
    /// </summary>
    class IncrementalSearchTextAreaExtension : TextAreaExtension
    {
        IECTextEditor _textEditor;
        /// <summary>
        /// Shared by all instances, and UpdateHighlightColor replaces it, so a color change made
        /// through one editor affects the highlight in every editor.
        /// </summary>
        static Brush s_highlightBrush;
        /// <summary>
        /// Absolute offsets of all stored matches, sorted at the end of DetermineAllMatches so
        /// GetMatchX returns them in document order.
        /// </summary>
        private LList<int> _matchesInTextDoc = new LList<int>();
        /// <summary>
        /// Maps a buffer line index to the absolute offsets of its matches; painting looks up the
        /// physical line number as the key.
        /// </summary>
        private LDictionary<int, LList<int>> _dictLineToEntries = new LDictionary<int, LList<int>>();
        /// <summary>
        /// Limits both the matches found within a single line and the total stored matches; going
        /// past it turns highlighting off.
        /// </summary>
        const int MAX_MATCHES = 100;
        string _lastUsedSearchString = string.Empty;
        bool _tooManyMatches = false;

        /// <summary>
        /// Initialize and set editor.
        /// </summary>
        public void Initialize(IECTextEditor textEditor, Color cHighlightColor)
        {
            if (textEditor == null)
            {
                throw new ArgumentNullException("textEditor");
            }
            _textEditor = textEditor;
            // Highlighting stays off after initialization until a caller sets it explicitly.
            ActivateHighlight = false;
            UpdateHighlightColor(cHighlightColor);
        }

        public void UpdateHighlightColor(Color col)
        {
            s_highlightBrush = new SolidBrush(col);
        }

        /// <summary>
        /// Uninitialize.
        /// </summary>
        public void Uninitialize()
        {
        }

        /// <summary>
        /// Activate highlight, only activated, when 'Find All' executed.
        /// </summary>
        internal bool ActivateHighlight { get; set; }

        internal string SearchString
        {
            private get
            {
                return _lastUsedSearchString;
            }
            set
            {
                if (_lastUsedSearchString != value)
                {
                    _lastUsedSearchString = value;
                }
            }
        }

        internal void Redraw()
        {
            _textEditor.SynEdControl.TextArea.Invalidate();
        }

        public override void PaintValidLine(
            Graphics g,
            int nScreenLine,
            int nPhysicalLine,
            int nStart,
            int nEnd,
            int y)
        {
            base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
            // Drawn after the base painting so the fill lands on the line, and skipped entirely
            // once the match count went past the limit.
            if (ActivateHighlight && !MatchesAreAboveMaximum)
            {
                DrawSearchHighlight(g, nPhysicalLine);
            }
        }

        public override string GetToolTipText(int x, int y)
        {
            return base.GetToolTipText(x, y);
        }

        private void DrawSearchHighlight(Graphics g, int physicalLine)
        {
            if (_dictLineToEntries.ContainsKey(physicalLine))
            {
                var listOfMatches = _dictLineToEntries[physicalLine];
                if (listOfMatches != null)
                {
                    foreach (int offset in listOfMatches)
                    {
                        // The width comes from the current SearchString, which is not necessarily
                        // the string used when these offsets were collected.
                        DrawResults(g, offset, SearchString.Length);
                    }
                }
            }
        }

        private void DrawResults(Graphics g, int startOffset, int length)
        {
            Point? start = _textEditor.SynEdControl.OffsetToXY(startOffset);
            Point? end = _textEditor.SynEdControl.OffsetToXY(startOffset + length);
            int startX, endX;

            int y = 0;
            int height = _textEditor.SynEdControl.TextArea.LineHeight;

            if (start != null && end != null)
            {
                // Only spans whose start and end map to the same screen row are filled, so a match
                // that wraps across rows is not drawn.
                if (start.Value.Y == end.Value.Y)
                {
                    startX = start.Value.X;
                    endX = end.Value.X;
                    y = start.Value.Y;
                    Rectangle rect = new Rectangle(startX, y, endX - startX, height);
                    g.FillRectangle(s_highlightBrush, rect);
                }
            }
        }

        private int MatchesLimit { get => MAX_MATCHES; }

        public bool MatchesAreAboveMaximum
        {
            get
            {
                return _tooManyMatches;
            }
        }

        public int TotalMatchesInText
        {
            get
            {
                return _matchesInTextDoc.Count;
            }
        }

        public int GetMatchX(int index)
        {
            // An index at or past the end yields -1; for example, index 3 with three stored
            // matches returns -1.
            if (index < _matchesInTextDoc.Count)
            {
                return _matchesInTextDoc[index];
            }
            else
            {
                return -1;
            }
        }

        internal void DetermineAllMatches()
        {
            // All results are reset first, so an empty or null search string leaves no matches and
            // the limit flag cleared.
            _matchesInTextDoc.Clear();
            _dictLineToEntries.Clear();
            _tooManyMatches = false;
            string lower = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(SearchString))
                {
                    return;
                }

                LList<int> matchesPerLine = new LList<int>();                
                // Both the search string and each line are lowercased with the invariant culture,
                // which makes the match case-insensitive.
                string lowerSearchString = SearchString.ToLowerInvariant();

                for (int line = 0; line < _textEditor.SynEdControl.Buffer.LineCount; line++)
                {
                    var textDoc = _textEditor.GetTextDocument(false);
                    int lineOffsetStart = textDoc.GetLineStartOffset(line);
                    int lineStartX = textDoc.GetLineStartOffset(line);
                    int lineEndX = textDoc.GetLineLength(line);

                    lower = _textEditor.SynEdControl.Buffer.GetLineText(line).ToLowerInvariant();

                    if (lower.Contains(lowerSearchString))
                    {
                        matchesPerLine.Clear();

                        int index = lower.IndexOf(lowerSearchString);
                        while (index != -1)
                        {
                            matchesPerLine.Add(index);
                            // The search resumes one character after the previous hit, so
                            // overlapping matches count: "aa" in "aaaa" gives indexes 0, 1 and 2,
                            // which become offsets 10, 11 and 12 on a line starting at offset 10.
                            index = lower.IndexOf(lowerSearchString, index + 1);
                            // The 101st hit in one line sets the limit flag and stops scanning
                            // that line, and none of that line's hits are then stored.
                            if (matchesPerLine.Count > MAX_MATCHES)//check if greater than MAX_MATCHES
                            {
                                ActivateHighlight = false;
                                _tooManyMatches = true;
                                break;
                            }
                        }
                        
                        foreach (int matchOffsetPerLine in matchesPerLine)
                        {
                            int offsetInTextDoc = lineOffsetStart + matchOffsetPerLine;
                            // Once the flag is set nothing more is stored, although the remaining
                            // lines are still scanned. Offsets already stored are skipped.
                            if (!_matchesInTextDoc.Contains(offsetInTextDoc) && !MatchesAreAboveMaximum)
                            {
                                _matchesInTextDoc.Add(offsetInTextDoc);
                                if (!_dictLineToEntries.ContainsKey(line))
                                {
                                    LList<int> matches = new LList<int>();
                                    matches.Add(offsetInTextDoc);
                                    _dictLineToEntries.Add(line, matches);
                                }
                                else
                                {
                                    _dictLineToEntries[line].Add(offsetInTextDoc);
                                }
                            }
                        }                        
                    }
                    // This check runs after each line, so the stored total can exceed 100 by up to
                    // one line's matches before further storing stops.
                    if (_matchesInTextDoc.Count > MatchesLimit)
                    {
                        ActivateHighlight = false;
                        _tooManyMatches = true;
                    }
                }
                _matchesInTextDoc.Sort();
            }
            catch
            {
                // On any exception the stored matches are dropped, but the limit flag keeps
                // whatever value it had reached.
                _matchesInTextDoc.Clear();
                _dictLineToEntries.Clear();
            }
        }
    }
    #endregion
}

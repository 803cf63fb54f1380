/*
 * Shades symbol references in the editor by filling a rectangle behind each cross-reference node
 * on the line being painted. Assigning References stores the node list and invalidates the text
 * area, which leads to PaintValidLine calls for the visible lines. Nodes whose Position equals the
 * line's id and whose access is not a definition are mapped to screen coordinates and filled. The
 * fill color is static and shared by every instance; Initialize sets it from the theme, and
 * UpdateColor can change it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CompilerServices;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
    class SymbolHighlightingTextAreaExtension : TextAreaExtension
    {
        private static Color s_colorSymbolHighligth = Color.Gray;

        IECTextEditor _textEditor;
        IList<ICrossReferenceNode> _nodes;
        
        /// <summary>
        /// Initialize and set editor.
        /// </summary>
        public void Initialize(IECTextEditor textEditor)
        {
            if (textEditor == null)
            {
                throw new ArgumentNullException("textEditor");
            }
            _textEditor = textEditor;
            s_colorSymbolHighligth = _textEditor.ThemeHelper.SymbolHighlightColor;
        }

        /// <summary>
        /// Uninitialize.
        /// </summary>
        public void Uninitialize()
        {
        }

        public static void UpdateColor(Color color)
        {
            s_colorSymbolHighligth = color;
        }    

        public IList<ICrossReferenceNode> References
        {
            get
            {
                return _nodes;
            }
            set
            {
                _nodes = value;
                // The setter reads _textEditor, so Initialize must have run first; the
                // null-conditional skips invalidation when there is no text area.
                _textEditor.SynEdControl.TextArea?.Invalidate();
            }
        }

        public override void PaintValidLine(System.Drawing.Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
        {
            base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
            // Before Initialize, only the base line is painted.
            if (_textEditor == null)
            {
                return;
            }
            long lineId = _textEditor.GetTextDocument(false).GetLineId(nPhysicalLine);
            if(_nodes == null)
            {
                return;
            }
            foreach (var node in _nodes)
            {
                // Node positions are compared with line ids, not line indexes, and definitions are
                // left unshaded.
                if (node.Position == lineId && node.AccessInfo.Access != AccessFlag.DEF)
                {
                    // For example, on a line starting at offset 40, a node with PositionOffset 5
                    // and Length 3 shades offsets 45 to 48.
                    int offset = _textEditor.GetTextDocument(false).GetLineStartOffset(nPhysicalLine) + node.PositionOffset;
                    Point? sPoint = _textEditor.SynEdControl.OffsetToXY(offset);
                    Point? ePoint = _textEditor.SynEdControl.OffsetToXY(offset+node.Length);
                    if(sPoint != null && ePoint != null)
                    {
                        // Spans broken across screen rows are skipped. The rectangle's top comes
                        // from the painted line's y and its height from the text area's line
                        // height.
                        if (sPoint.Value.Y == ePoint.Value.Y)
                        {
                            var startX = sPoint.Value.X;
                            var length = ePoint.Value.X - startX;
                            using (Brush b = new SolidBrush(s_colorSymbolHighligth))
                            {
                                g.FillRectangle(b, startX, y, length, _textEditor.SynEdControl.TextArea.LineHeight);
                            }
                        }
                    }                    
                }
            }
        }
    }
}

// Stand-in of the host (IDE core) type Properties: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The display settings of a text editor (and of a printout): fonts, colours, margin, styles per token id.</summary>
    public class Properties
    {
        readonly SyntaxStyle[] _syntaxStyles = new SyntaxStyle[256];

        /// <summary>Every token id starts with the default style: window text on the window background, regular.</summary>
        public Properties()
        {
            SyntaxStyle defaultStyle = new SyntaxStyle(this, SystemColors.WindowText, SystemColors.Window, FontStyle.Regular);
            for (int i = 0; i < _syntaxStyles.Length; i++)
                _syntaxStyles[i] = defaultStyle;
        }

        /// <summary>The style of each token id (a null one set by a caller: the editor's default colours).</summary>
        /// <summary>The styles by token kind; setting copies the styles given into them.</summary>
        public SyntaxStyle[] SyntaxStyles
        {
            get { return _syntaxStyles; }
            set
            {
                if (value == null)
                    return;
                System.Array.Copy(value, _syntaxStyles, System.Math.Min(value.Length, _syntaxStyles.Length));
            }
        }

        public SyntaxStyle FoldLineStyle { get; set; }

        public int TabSize { get; set; } = 4;

        public int IndentSize { get; set; } = 4;

        public bool NoTabs { get; set; }

        public int UndoCount { get; set; } = 100;

        public Wrap Wrap { get; set; }

        public int MaxLineLength { get; set; }

        public Folding Folding { get; set; }

        public string Font { get; set; } = FontFamily.GenericMonospace.Name;

        public float FontSize { get; set; } = 9.0f;

        public bool LineHighlight { get; set; }

        public Color LineHighlightColor { get; set; }

        public bool BracketHighlight { get; set; }

        public Color BracketHighlightColor { get; set; }

        public bool EolMarkers { get; set; }

        public Color EolMarkerColor { get; set; }

        public bool WrapGuide { get; set; }

        public Color WrapGuideColor { get; set; }

        public Color CaretColor { get; set; } = Color.Black;

        public Color SelectionColor { get; set; } = SystemColors.Highlight;

        public Color MarginBackgroundColor { get; set; } = SystemColors.Control;

        public Color MarginForegroundColor { get; set; } = SystemColors.ControlText;

        public Color MarginHighlightColor { get; set; }

        public bool MarginBracketHighlight { get; set; }

        public Color MarginBracketHighlightColor { get; set; }

        public Color MarginFocusBorderColor { get; set; }

        public Color MarginNoFocusBorderColor { get; set; }

        public string MarginFont { get; set; } = FontFamily.GenericMonospace.Name;

        public float MarginFontSize { get; set; } = 8.25f;

        public FontStyle MarginFontStyle { get; set; }

        public bool MarginLineNumbers { get; set; }

        public bool MarginHighlightCurrentLine { get; set; }

        public ClickAction MarginClickAction { get; set; }

        public ClickAction MarginShiftClickAction { get; set; }

        public ClickAction MarginControlClickAction { get; set; }

        public ClickAction MarginAltClickAction { get; set; }

        public bool ViewWhitespace { get; set; }

        public bool ViewIndentationGuides { get; set; }
    }
}

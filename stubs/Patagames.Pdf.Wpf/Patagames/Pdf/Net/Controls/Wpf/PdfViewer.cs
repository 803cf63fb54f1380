// Stand-in of the commercial PDF SDK (Patagames.Pdf.Wpf) for part 130: plain, only what 130 calls; not the real library.
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace Patagames.Pdf.Net.Controls.Wpf
{
    /// <summary>
    /// The viewer control. The stand-in renders nothing: it holds the document, the page shown,
    /// the highlighted characters and the scroll position that a real viewer would draw.
    /// </summary>
    public class PdfViewer : Control
    {
        /// <summary>
        /// Scroll step of LineUp and LineLeft, in device-independent pixels.
        /// </summary>
        private const double _LINE_STEP = 16;
        private PdfDocument _document;

        public event EventHandler DocumentLoaded;

        public PdfDocument Document
        {
            get
            {
                return _document;
            }
            set
            {
                _document = value;
                CurrentIndex = 0;
                RemoveHighlightFromText();
                DocumentLoaded?.Invoke(this, EventArgs.Empty);
            }
        }

        public int CurrentIndex { get; private set; }
        public int ScrolledToChar { get; private set; } = -1;
        public double VerticalOffset { get; private set; }
        public double HorizontalOffset { get; private set; }
        public int HighlightedPageIndex { get; private set; } = -1;
        public int HighlightedCharIndex { get; private set; }
        public int HighlightedCharsCount { get; private set; }
        public Color HighlightColor { get; private set; }

        public void HighlightText(int pageIndex, int charIndex, int charsCount, Color color)
        {
            HighlightedPageIndex = pageIndex;
            HighlightedCharIndex = charIndex;
            HighlightedCharsCount = charsCount;
            HighlightColor = color;
        }

        public void RemoveHighlightFromText()
        {
            HighlightedPageIndex = -1;
            HighlightedCharIndex = 0;
            HighlightedCharsCount = 0;
        }

        public void ScrollToPage(int index)
        {
            if (_document == null || index < 0 || index >= _document.Pages.Count)
                return;
            CurrentIndex = index;
            ScrolledToChar = -1;
            VerticalOffset = 0;
            HorizontalOffset = 0;
        }

        /// <summary>
        /// Scrolls to a character of the current page.
        /// </summary>
        public void ScrollToChar(int charIndex)
        {
            if (_document == null || charIndex < 0 || charIndex >= _document.Pages[CurrentIndex].Text.CountChars)
                return;
            ScrolledToChar = charIndex;
        }

        public void LineUp()
        {
            VerticalOffset -= _LINE_STEP;
        }

        public void LineLeft()
        {
            HorizontalOffset -= _LINE_STEP;
        }
    }
}

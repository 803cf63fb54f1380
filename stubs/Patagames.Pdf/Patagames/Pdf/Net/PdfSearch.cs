// Stand-in of the commercial PDF SDK (Patagames.Pdf) for part 130: plain, only what 130 calls; not the real library.
using System;
using Patagames.Pdf.Enums;
using Patagames.Pdf.Net.EventArguments;

namespace Patagames.Pdf.Net
{
    /// <summary>
    /// Finds a text on every page. The stand-in searches on the calling thread: every hit is
    /// raised through FoundTextAdded before Start returns.
    /// </summary>
    public class PdfSearch
    {
        private readonly PdfDocument _document;

        public PdfSearch(PdfDocument document)
        {
            _document = document ?? throw new ArgumentNullException(nameof(document));
        }

        public event EventHandler<FoundTextAddedEventArgs> FoundTextAdded;

        public void Start(string text, FindFlags flags)
        {
            if (string.IsNullOrEmpty(text))
                return;
            var comparison = (flags & FindFlags.MatchCase) != 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            for (int pageIndex = 0; pageIndex < _document.Pages.Count; pageIndex++)
            {
                var pageText = _document.Pages[pageIndex].Text;
                string chars = pageText.GetText(0, pageText.CountChars);
                for (int index = chars.IndexOf(text, comparison); index >= 0; index = chars.IndexOf(text, index + 1, comparison))
                {
                    if ((flags & FindFlags.MatchWholeWord) != 0 && !isWholeWord(chars, index, text.Length))
                        continue;
                    FoundTextAdded?.Invoke(this, new FoundTextAddedEventArgs(new FoundText(pageIndex, index, text.Length)));
                }
            }
        }

        /// <summary>
        /// Stops the search. The stand-in has finished by the time Start returns, so there is
        /// nothing left to stop.
        /// </summary>
        public void End()
        {
        }

        private static bool isWholeWord(string chars, int index, int length)
        {
            int end = index + length;
            return (index == 0 || !char.IsLetterOrDigit(chars[index - 1]))
                   && (end == chars.Length || !char.IsLetterOrDigit(chars[end]));
        }

        public class FoundText
        {
            internal FoundText(int pageIndex, int charIndex, int charsCount)
            {
                PageIndex = pageIndex;
                CharIndex = charIndex;
                CharsCount = charsCount;
            }

            public int PageIndex { get; }
            public int CharIndex { get; }
            public int CharsCount { get; }
        }
    }
}

// Stand-in of the commercial PDF SDK (Patagames.Pdf) for part 130: plain, only what 130 calls; not the real library.
using System;

namespace Patagames.Pdf.Net.EventArguments
{
    public class FoundTextAddedEventArgs : EventArgs
    {
        public FoundTextAddedEventArgs(PdfSearch.FoundText foundText)
        {
            FoundText = foundText;
        }

        public PdfSearch.FoundText FoundText { get; }
    }
}

// Stand-in of the commercial PDF SDK (Patagames.Pdf) for part 130: plain, only what 130 calls; not the real library.
using System.Collections.Generic;

namespace Patagames.Pdf.Net
{
    /// <summary>
    /// One outline entry; it leads either through its action or its destination (or neither).
    /// </summary>
    public class PdfBookmark
    {
        internal PdfBookmark(string title, PdfAction action, PdfDestination destination, IList<PdfBookmark> childs)
        {
            Title = title;
            Action = action;
            Destination = destination;
            Childs = childs;
        }

        public string Title { get; }
        public PdfAction Action { get; }
        public PdfDestination Destination { get; }
        public IList<PdfBookmark> Childs { get; }
    }
}

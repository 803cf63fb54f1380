// Stand-in of the commercial PDF SDK (Patagames.Pdf) for part 130: plain, only what 130 calls; not the real library.
namespace Patagames.Pdf.Net
{
    /// <summary>
    /// A place in the document; the stand-in keeps only its page.
    /// </summary>
    public class PdfDestination
    {
        internal PdfDestination(int pageIndex)
        {
            PageIndex = pageIndex;
        }

        public int PageIndex { get; }
    }
}

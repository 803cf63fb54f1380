// Stand-in of the commercial PDF SDK (Patagames.Pdf) for part 130: plain, only what 130 calls; not the real library.
namespace Patagames.Pdf.Net
{
    public class PdfPage
    {
        internal PdfPage(string text)
        {
            Text = new PdfText(text);
        }

        public PdfText Text { get; }
    }
}

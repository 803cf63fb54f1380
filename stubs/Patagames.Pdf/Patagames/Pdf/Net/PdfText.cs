// Stand-in of the commercial PDF SDK (Patagames.Pdf) for part 130: plain, only what 130 calls; not the real library.
namespace Patagames.Pdf.Net
{
    /// <summary>
    /// The characters of one page in reading order; lines are separated by "\r\n".
    /// </summary>
    public class PdfText
    {
        private readonly string _text;

        internal PdfText(string text)
        {
            _text = text;
        }

        public int CountChars => _text.Length;

        public string GetText(int index, int count)
        {
            return _text.Substring(index, count);
        }
    }
}

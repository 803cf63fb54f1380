// Stand-in of the host (IDE core) type SynPrintChunk: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A piece of text of one printed line with the token id that gives its style.</summary>
    public class SynPrintChunk
    {
        public SynPrintChunk(string stText, byte nId, int nLine)
        {
            Text = stText;
            Id = nId;
            Line = nLine;
        }

        public string Text { get; }

        public byte Id { get; }

        public int Line { get; }
    }
}

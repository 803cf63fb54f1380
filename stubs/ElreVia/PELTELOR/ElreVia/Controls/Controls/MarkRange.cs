// Stand-in of the host (IDE core) type MarkRange: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A marked range of the text buffer.</summary>
    public class MarkRange
    {
        public MarkRange(int nOffset, int nLength)
        {
            Offset = nOffset;
            Length = nLength;
        }

        public int Offset { get; internal set; }

        public int Length { get; internal set; }
    }
}

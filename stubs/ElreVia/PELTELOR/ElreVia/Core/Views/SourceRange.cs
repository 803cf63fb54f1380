// Stand-in of the host (IDE core) type SourceRange: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>
    /// A range of an editor's text: its start (line id and offset in the line, packed as PositionHelper packs them) and
    /// its length in characters (negative: the range runs backwards from the start).
    /// </summary>
    public struct SourceRange
    {
        public SourceRange(long nPosition, int nLength)
        {
            Position = nPosition;
            Length = nLength;
        }

        public long Position { get; }

        public int Length { get; }

        public override string ToString()
        {
            return string.Format("{0}+{1}", Position, Length);
        }
    }
}

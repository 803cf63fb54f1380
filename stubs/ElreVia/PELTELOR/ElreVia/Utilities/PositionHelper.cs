// Stand-in of the host (IDE core) type PositionHelper: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>
    /// A position in a text document: the id of the line (upper 48 bits) and the offset in the line
    /// (lower 16 bits) in one value.
    /// </summary>
    public static class PositionHelper
    {
        public static long CombinePosition(this long nLineId, short nOffset)
        {
            return (nLineId << 16) | (ushort)nOffset;
        }

        public static void SplitPosition(long nPosition, out long nLineId, out short nOffset)
        {
            nLineId = nPosition >> 16;
            nOffset = unchecked((short)(nPosition & 0xFFFF));
        }
    }
}

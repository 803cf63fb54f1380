// Stand-in of the host (IDE core) type ControlPositionHelper: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    public static class ControlPositionHelper
    {
        /// <summary>Packs the caret position of an edit control and its selection length into one position value.</summary>
        public static long CombinePosition(int nCursorPosition, int nSelectionLength)
        {
            return ((long)nCursorPosition << 32) | (uint)nSelectionLength;
        }
        
        /// <summary>Unpacks a position value made by CombinePosition.</summary>
        public static void SplitPosition(long nPosition, out int nCursorPosition, out int nSelectionLength)
        {
            nCursorPosition = (int)(nPosition >> 32);
            nSelectionLength = unchecked((int)(nPosition & 0xFFFFFFFF));
        }
    }
}

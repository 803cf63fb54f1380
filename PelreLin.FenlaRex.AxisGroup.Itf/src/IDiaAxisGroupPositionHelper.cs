// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>Creates, reads and compares axis group positions.</summary>
    public interface IDiaAxisGroupPositionHelper
    {
        IDiaAxisGroupPosition Create(AxisGroupPositionPart part, uint id, uint column);
        IDiaAxisGroupPosition FromPosition(long lPosition);
        int Compare(IDiaAxisGroupPosition p1, IDiaAxisGroupPosition p2);
        void NormalizeSelection(int nStartOffset, int nLength, int nTextLen, out int nStartOffsetN, out int nLengthN);
    }
}

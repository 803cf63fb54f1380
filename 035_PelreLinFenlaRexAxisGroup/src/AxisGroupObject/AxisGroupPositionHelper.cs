/*
 * Exposes AxisGroupPosition's construction, decoding and ordering through the
 * IDiaAxisGroupPositionHelper interface, and passes selection normalization straight on to
 * CommonService.
 */
namespace PelreLin.FenlaRex.AxisGroup.AxisGroupObject
{
    using PELTELOR.ElreVia.Core.Components;
    using PelreLin.FenlaRex.AxisGroup.Itf;

    [TypeGuid("{E7ACE942-B71B-43E5-B60D-952AA78F4452}")]
    internal class AxisGroupPositionHelper : IDiaAxisGroupPositionHelper
    {
        /// <summary>
        /// 创建一个新位置
        /// </summary>
        public IDiaAxisGroupPosition Create(AxisGroupPositionPart part, uint id, uint column)
        {
            // Throws ArgumentOutOfRangeException when the id needs more than 24 bits or the column
            // needs more than 15 bits.
            return new AxisGroupPosition(part, id, column);
        }

        /// <summary>
        /// 根据位置信息，创建位置
        /// </summary>
        public IDiaAxisGroupPosition FromPosition(long lPosition)
        {
            // Returns null for minus one, or for a position whose part is not a defined
            // AxisGroupPositionPart.
            return AxisGroupPosition.FromPosition(lPosition);
        }

        /// <summary>
        ///  比较位置大小
        /// </summary>
        public int Compare(IDiaAxisGroupPosition p1, IDiaAxisGroupPosition p2)
        {
            return AxisGroupPosition.Compare(p1, p2);
        }

        /// <summary>
        /// 根据文本调整位置
        /// </summary>
        public void NormalizeSelection(int nStartOffset, int nLength, int nTextLen, out int nStartOffsetN, out int nLengthN)
        {
            CommonService.NormalizeSelection(nStartOffset, nLength, nTextLen, out nStartOffsetN, out nLengthN);
        }
    }
}

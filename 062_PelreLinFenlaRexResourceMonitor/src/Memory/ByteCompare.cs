/*
 * Orders variable models by the first byte of their byte range, ascending; end addresses play no
 * part, so entries that start on the same byte compare equal.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.ResourceMonitor.Interface;

namespace PelreLin.FenlaRex.ResourceMonitor.Memory
{
    /// <summary>
    /// 通过Byte地址排序
    /// </summary>
    internal class ByteCompare : IComparer<IVariableModel>
    {
        public int Compare(IVariableModel x, IVariableModel y)
        {
            return x.AddrByteRange.MinAddress.CompareTo(y.AddrByteRange.MinAddress);
        }
    }
}

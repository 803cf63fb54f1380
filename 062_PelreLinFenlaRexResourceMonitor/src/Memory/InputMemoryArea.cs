using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.ResourceMonitor.Interface;

namespace PelreLin.FenlaRex.ResourceMonitor.Memory
{
    /// <summary>
    /// Input (I) area. It uses the same I/Q lookup as OutputMemoryArea and differs only in
    /// MemoryName.
    /// </summary>
    internal class InputMemoryArea : MemoryAreaBase
    {
        internal InputMemoryArea(IList<Guid> guid) : base(guid)
        {
            MemoryName = MemoryNameTypes.I;
        }

        public override void UpdateSpecificMemoryAreaInfo()
        {
            MemoryAreaService.GetIQMemoryInfo(this, MemoryName);
        }
    }
}

/*
 * Models the Q memory area: it tags itself with MemoryNameTypes.Q and refreshes through
 * MemoryAreaService.GetIQMemoryInfo, sharing that call with InputMemoryArea.
 */
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.ResourceMonitor.Interface;

namespace PelreLin.FenlaRex.ResourceMonitor.Memory
{
    internal class OutputMemoryArea : MemoryAreaBase
    {
        internal OutputMemoryArea(IList<Guid> guid) : base(guid)
        {
            MemoryName = MemoryNameTypes.Q;
        }

        public override void UpdateSpecificMemoryAreaInfo()
        {
            MemoryAreaService.GetIQMemoryInfo(this, MemoryName);
        }
    }
}

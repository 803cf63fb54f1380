/*
 * Models the M memory area: it tags itself with MemoryNameTypes.M and refreshes by passing itself
 * to MemoryAreaService.GetMemoryInfo.
 */
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.ResourceMonitor.Interface;

namespace PelreLin.FenlaRex.ResourceMonitor.Memory
{
    internal class MemoryArea : MemoryAreaBase
    {
        internal MemoryArea(IList<Guid> guid) : base(guid)
        {
            MemoryName = MemoryNameTypes.M;
        }

        public override void UpdateSpecificMemoryAreaInfo()
        {
            MemoryAreaService.GetMemoryInfo(this, MemoryName);
        }
    }
}

/*
 * Models the persistent memory area and refreshes it by passing itself, its name and a fixed
 * segment flag mask to MemoryAreaService.GetRetainPersistentMemoryInfo.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.ResourceMonitor.Interface;

namespace PelreLin.FenlaRex.ResourceMonitor.Memory
{
    internal class PersistentMemoryArea : MemoryAreaBase
    {
        /// <summary>
        /// Both Persistent and RetainPersistent are combined into one mask handed to the service.
        /// </summary>
        private const DataSegmentFlags AREA_FLAG = DataSegmentFlags.Persistent | 
            DataSegmentFlags.RetainPersistent;
        internal PersistentMemoryArea(IList<Guid> guid) : base(guid)
        {
            MemoryName = MemoryNameTypes.Persistent;
        }

        public override void UpdateSpecificMemoryAreaInfo()
        {
            MemoryAreaService.GetRetainPersistentMemoryInfo(this, MemoryName, AREA_FLAG);
        }

    }
}

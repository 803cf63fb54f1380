/*
 * A memory area for retain and persistent data: the constructor labels it Retain, and each refresh
 * passes the work to MemoryAreaService with the combined flags below.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.ResourceMonitor.Interface;

namespace PelreLin.FenlaRex.ResourceMonitor.Memory
{
    internal class RetainMemoryArea : MemoryAreaBase
    {
        /// <summary>
        /// Segments are matched by flag equality, so a segment with only one of the two flags is
        /// not counted.
        /// </summary>
        private const DataSegmentFlags AREA_FLAG = DataSegmentFlags.DataSegmentFlags_Retain | DataSegmentFlags.DataSegmentFlags_Persistent;

        internal RetainMemoryArea(IList<Guid> guid)
            : base(guid)
        {
            this.MemoryName = MemoryNameTypes.Retain;
        }

        public override void UpdateSpecificMemoryAreaInfo()
        {
            MemoryAreaService.GetRetainPersistentMemoryInfo(this, this.MemoryName, AREA_FLAG);
        }
    }
}

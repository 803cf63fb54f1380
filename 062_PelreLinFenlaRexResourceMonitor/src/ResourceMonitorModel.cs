/*
 * Rebuilds the set of memory areas for the given applications. There are six area kinds: program
 * data, input, output, memory, retain and persistent. Each area is created fresh and then
 * refreshes its own data.
 */
using PelreLin.FenlaRex.ResourceMonitor.Interface;
using PelreLin.FenlaRex.ResourceMonitor.Memory;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.ResourceMonitor
{
    class ResourceMonitorModel
    {
        public List<IMemoryArea> MemoryModelList { get; set; }

        public void UpdateMemoryAreaInfo(IList<Guid> appsGuid)
        {
            // Any earlier list is replaced rather than updated, so callers must read
            // MemoryModelList again after each call.
            MemoryModelList = new List<IMemoryArea>
            {
                new ProgramDataMemoryArea(appsGuid),
                new InputMemoryArea(appsGuid),
                new OutputMemoryArea(appsGuid),
                new MemoryArea(appsGuid),
                new RetainMemoryArea(appsGuid),
                new PersistentMemoryArea(appsGuid),
            };
            MemoryModelList.ForEach(m => {
                m.UpdateSpecificMemoryAreaInfo();
            });
        }
    }
}

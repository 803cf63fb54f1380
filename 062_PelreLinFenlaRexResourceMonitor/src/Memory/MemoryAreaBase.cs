/*
 * Shared state for every memory area kind: the application Guids to inspect, the variables found,
 * sizes and area index. Each subclass sets MemoryName in its constructor and fills the rest in
 * UpdateSpecificMemoryAreaInfo.
 */
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.ResourceMonitor.Interface;

namespace PelreLin.FenlaRex.ResourceMonitor.Memory
{
    internal abstract class MemoryAreaBase : IMemoryArea
    {
        protected MemoryAreaBase(IList<Guid> guid)
        {
            AppsGuid = guid;
            // Starts empty so subclasses and services can AddRange into it without a null check.
            VariableModelList = new List<IVariableModel>();
        }
        public List<IVariableModel> VariableModelList { get; set; }
        public IList<Guid> AppsGuid { get; set; }
        public int AreaIndex { get; set; }
        public MemoryNameTypes MemoryName { get; set; }
        public int MaxSize { get; set; }
        public int UsedSize { get; set; }
        public abstract void UpdateSpecificMemoryAreaInfo();
    }
}

using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.ResourceMonitor.Interface
{
    /// <summary>
    /// One controller memory area with its capacity, usage and the variables placed in it.
    /// </summary>
    internal interface IMemoryArea
    {
        /// <summary>
        /// 取得變數列表
        /// </summary>
        System.Collections.Generic.List<IVariableModel> VariableModelList { get; }


        /// <summary>
        /// 這個 MemoryArea 是所屬的 Application (可能有多個) (一般情況下只有一個)
        /// </summary>
        IList<Guid> AppsGuid { get; set; }

        /// <summary>
        /// 區域代號
        /// </summary>
        int AreaIndex { get; set; }

        /// <summary>
        /// Memory Name
        /// </summary>
        MemoryNameTypes MemoryName { get; set; }

        /// <summary>
        /// 最大容量
        /// </summary>
        int MaxSize { get; set; }

        /// <summary>
        /// 已使用容量
        /// </summary>
        int UsedSize { get; set; }

        /// <summary>
        /// 更新記憶區域資訊
        /// </summary>
        void UpdateSpecificMemoryAreaInfo();
    }
}

using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ResourceMonitor.Resources;
using System;


namespace PelreLin.FenlaRex.ResourceMonitor
{
    /// <summary>
    /// Values are powers of two so filters can combine areas, e.g. I | Q gives 12.
    /// </summary>
    [Flags]
    internal enum MemoryNameTypes
    {
        /// <summary>
        /// 全部的 MemoryName
        /// </summary>
        [LocalizedDescription("ALL", typeof(Resource))]
        All = 1,

        /// <summary>
        /// Memory Name : Code and Data
        /// </summary>
        [LocalizedDescription("MEMORY_NAME_CODE_DATA", typeof(Resource))]
        CodeData = 2,

        /// <summary>
        /// Memory Name : I
        /// </summary>
        [LocalizedDescription("MEMORY_NAME_I", typeof(Resource))]
        I = 4,

        /// <summary>
        /// Memory Name : Q
        /// </summary>
        [LocalizedDescription("MEMORY_NAME_Q", typeof(Resource))]
        Q = 8,

        /// <summary>
        /// Memory Name : M
        /// </summary>
        [LocalizedDescription("MEMORY_NAME_M", typeof(Resource))]
        M = 16,

        /// <summary>
        /// Memory Name : Retain
        /// </summary>
        [LocalizedDescription("MEMORY_NAME_RETAIN", typeof(Resource))]
        Retain = 32,

        /// <summary>
        /// Memory Name : Persistent
        /// </summary>
        [LocalizedDescription("MEMORY_NAME_PERSISTENT", typeof(Resource))]
        Persistent = 64

    }
}

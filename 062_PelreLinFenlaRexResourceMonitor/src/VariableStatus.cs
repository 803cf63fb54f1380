/*
 * Lists the occupancy states a variable can be shown with, each tied to a localized resource key
 * for display.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ResourceMonitor.Resources;

namespace PelreLin.FenlaRex.ResourceMonitor
{
    /// <summary>
    /// These are plain sequence numbers, not bit flags: Used | Available equals 3, the same value
    /// as Conflict, so the states stay distinct only when used one at a time.
    /// </summary>
    internal enum VariableStatus
    {
        /// <summary>
        /// 全部的 Status
        /// </summary>
        [LocalizedDescription("ALL", typeof(Resource))]
        All = 0,

        /// <summary>
        /// 變數已被使用
        /// </summary>
        [LocalizedDescription("STATUS_USED", typeof(Resource))]
        Used = 1,

        /// <summary>
        /// 變數未被使用(可用)
        /// </summary>
        [LocalizedDescription("STATUS_AVAILABLE", typeof(Resource))]
        Available = 2,

        /// <summary>
        /// 變數狀態為衝突
        /// </summary>
        [LocalizedDescription("STATUS_CONFLICT", typeof(Resource))]
        Conflict = 3,
    }
}

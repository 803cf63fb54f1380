using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    /// <summary>
    /// 比对结果
    /// </summary>
    [System.Flags]
    public enum Result
    {
        None = 0,

        #region 比对结果
        [LocalizedDescription(@"COMPARE_RESULT_ADDED", typeof(Resource))]
        Added = 1,
        [LocalizedDescription(@"COMPARE_RESULT_MATCHED", typeof(Resource))]
        Matched = 2,
        [LocalizedDescription(@"COMPARE_RESULT_MOVED", typeof(Resource))]
        Moved = 4,
        [LocalizedDescription(@"COMPARE_RESULT_REMOVED", typeof(Resource))]
        Removed = 8,
        [LocalizedDescription(@"COMPARE_RESULT_CHANGED", typeof(Resource))]
        Changed = 16,
        [LocalizedDescription(@"COMPARE_RESULT_DISABLED", typeof(Resource))]
        Disabled = 32,
        #endregion

        /// <summary>
        /// Enabled has no display text and is not one of the shown comparison results.
        /// </summary>
        Enabled = 64,

        // Other names of the results above that the comparers use (added for this build): a device not yet found in the
        // other list has no result; a device whose children differ is changed.
        NotFound = None,
        ChildrenChanged = Changed,
    }
}

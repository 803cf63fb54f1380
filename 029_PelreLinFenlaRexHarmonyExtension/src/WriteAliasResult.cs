/*
 * Progress of writing an alias to a device. Every state except None is tied to a resource key for
 * its tooltip. The enum is not a flags enum, so a value such as Writing (3) is its own state and
 * not Succeeded combined with Failed.
 */
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    /// <summary>
    /// 写入别名结果
    /// </summary>
    public enum WriteAliasResult
    {
        /// <summary>
        /// GetWriteAliasResult returns None for a device that has no write-result column.
        /// </summary>
        None = 0,

        /// <summary>
        /// 成功
        /// </summary>
        [LocalizedDescription(@"WRITE_RESULT_SUCCESS_TOOLTIP", typeof(Resource))]
        Succeeded = 1,

        /// <summary>
        /// 失败
        /// </summary>
        [LocalizedDescription(@"WRITE_RESULT_FAILED_TOOLTIP", typeof(Resource))]
        Failed = 2,

        /// <summary>
        /// 正在写入
        /// </summary>
        [LocalizedDescription(@"WRITE_RESULT_WRITING_TOOLTIP", typeof(Resource))]
        Writing = 3,

        /// <summary>
        /// 准备写入
        /// </summary>
        [LocalizedDescription(@"WRITE_RESULT_PREPARE_TOOLTIP", typeof(Resource))]
        Preparing = 4
    }
}

/*
 * Two flag enums list the states of the write-alias button and the auto-resolve button. Each
 * value's attribute names the resource key of the caption shown for that state.
 */
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    /// <summary>
    /// 写入别名按钮状态
    /// </summary>
    [System.Flags]
    public enum WriteAliasBtnStatus
    {
        [LocalizedDescription(@"BTN_CAPTION_WRITE_ALIAS", typeof(Resource))]
        WriteAlias = 1,
        [LocalizedDescription(@"BTN_CAPTION_STOP_WRITE", typeof(Resource))]
        StopWriteAlias = 2
    }

    [System.Flags]
    internal enum AutoResolveBtnStatus
    {
        [LocalizedDescription(@"BTN_CAPTION_AUTO_RESOLVE", typeof(Resource))]
        AutoResolve = 1,
        [LocalizedDescription(@"BTN_CAPTION_RESET", typeof(Resource))]
        Reset = 2
    }
}

/*
 * Exports a patcher through MEF under its own identifier and passes EventId.UIReady to its base
 * class, which is the only behavior it defines.
 */
using System.ComponentModel.Composition;

using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.EthercatDeviceDescriptionConverterPatch
{
    /// <summary>
    /// - 代码补丁监听目标插件初始化完成事件(UI绘制完成后初始化)；
    /// </summary>
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{A5A5FDF2-C331-4856-9EC8-B14EE8BD3778}")]
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
    {
        public UiReadyPatcher() : base(EventId.UIReady)
        {
        }
    }
}

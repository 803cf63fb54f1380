/*
 * Exports a MEF patcher that passes EventId.UIReady to its DIAPatcher base.
 */
using System.ComponentModel.Composition;

using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.TabularEditorSelectPatch
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcherAttribute("{C4EBF21D-AB19-41B7-8E39-102C371DC68F}")]
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
    {
        public UiReadyPatcher() : base(EventId.UIReady)
        {
        }
    }
}

/*
 * Exported through MEF as a patcher tied to the UIReady event; its patching step applies the
 * read-memory patch and then the IntelliSense view patch.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System.ComponentModel.Composition;

namespace PelreLin.FenlaRex.HarmonyExtension.ReadMemoryPatch
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{5FF00821-68F8-417B-8068-B73D9A1D4D6E}")]
    public class UiReadyManualPatcher : DIAPatcher<UiReadyManualPatcher>
    {
        public UiReadyManualPatcher() : base(EventId.UIReady) { }

        protected override void DoPatching(object targetObj)
        {
            ReadMemoryPatch.DoPatching();
            IntelliSenseViewPatch.DoPatching();
        }

    }
}

/*
 * Exported as an IDIAPatcher. It passes EventId.UIReady to its base class, and its DoPatching
 * ignores the target object and forwards to EthercatSDOSelectPatch.DoPatching.
 */
using System.ComponentModel.Composition;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.EthercatSDOSelectPatch
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher(PatcherGuid)]
    public class UiReadyManualPatcher : DIAPatcher<UiReadyManualPatcher>
    {
        private const string PatcherGuid = "{1CA961CA-278D-4D9C-A0CF-0571661E9BE4}";

        public UiReadyManualPatcher() : base(EventId.UIReady)
        {

        }

        protected override void DoPatching(object targetObj)
        {           
            EthercatSDOSelectPatch.DoPatching();
        }
    }
}

/*
 * Exports a patcher through MEF under a fixed GUID, which binds its generic base to the UI-ready
 * event.
 */
using System.ComponentModel.Composition;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.ReadMemoryPatch
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{F5D7E7F3-0168-4029-B06E-1220320A6654}")]
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
    {
        public UiReadyPatcher() : base(EventId.UIReady) { }
    }
}

/*
 * Exported through MEF as a GUID-identified patcher, constructed with EventId.UIReady for its
 * DIAPatcher base.
 */
using System.ComponentModel.Composition;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.SymbolConfigPatch
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{CB4086E4-8AA3-4A5E-8424-FE821FF6410A}")]
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
    {
        public UiReadyPatcher()
            : base(EventId.UIReady)
        {
        }
    }
}

/*
 * MEF-exported patcher that passes event id 8 to its base class. In DoPatching it runs the base
 * patching first and then each manual patch in a fixed order. The patch classes shown here each
 * catch their own exceptions. The bool returned by OnlineChangeMemoryReservePatch.DoPatching is
 * ignored.
 */
using System.ComponentModel.Composition;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.Compiler35180Patch
{
    [DiaPatcher( "{C58F0786-94CF-41F3-992B-E7A560895DE2}" )]
    [Export( typeof(IDIAPatcher) )]
    public class UiReadyManualPatcher : DIAPatcher<UiReadyManualPatcher>
    {
        public UiReadyManualPatcher() : base((PelreLin.FenlaRex.HarmonyHub.Itf.EventId)8)
        {
        }

        protected override void DoPatching(object targetObj)
        {
            base.DoPatching( targetObj );
            ArithmeticExpTypeDetectorPatch.DoPatching();

            PersistentCodegeneratorPatch.DoPatching();
            PersistentDownloadInfoFactoryPatch.DoPatching();
            OnlineChangeCopyCodeGeneratorPatch.DoPatching();
            CatchLocatorExceptionPatch.DoPatching();
            AddPhase4BeforePhase5.DoPatching();
            DetailedIsUpToDateStrategyPatch.DoPatching();
            CompileTaskProcessCallbackPatch.DoPatching();
            GenerateCopyFunctionBlockSignatureCodePatch.DoPatching();
            OnlineChangeMemoryReservePatch.DoPatching();
        }
    }
}

/*
 * Exported through MEF as an IDIAPatcher tied to the UI-ready event, so the qualifier postfix is
 * requested once the UI is ready, after the base patcher runs.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System.ComponentModel.Composition;

namespace PelreLin.FenlaRex.HarmonyExtension.OnlineExpressionInterpreterPatch
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{C933B088-03B1-4AC2-9D6D-F5E29BC79F77}")]
    public class UiReadyManualPatcher : DIAPatcher<UiReadyManualPatcher>
    {
        public UiReadyManualPatcher() : base(EventId.UIReady)
        {
        }

        protected override void DoPatching(object targetObj)
        {
            base.DoPatching(targetObj);

            GetQualifiedSimpleExpressionPatch.DoPatching();
        }
        
    }
}

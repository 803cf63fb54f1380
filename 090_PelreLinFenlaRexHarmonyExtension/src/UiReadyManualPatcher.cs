using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System;
using System.ComponentModel.Composition;

namespace PelreLin.FenlaRex.HarmonyExtension.ResourcesPatch
{
    /// <summary>
    /// Class patching after UI Ready.
    /// Type: This DIAPatcher is discovered automatically via MEF.
    /// </summary>
    [Export(typeof(IDIAPatcher))]
    [DiaPatcherAttribute("{D7F2DE31-C454-4072-AC43-5616A065A3BB}")]
    public class UiReadyManualPatcher : DIAPatcher<UiReadyManualPatcher>
    {
        /// <summary>
        /// Ready_Ui delays the patching until the interface is ready, so the target string classes
        /// exist and can be resolved by name.
        /// </summary>
        public UiReadyManualPatcher() : base(EventId.UIReady)
        {
        }

        /// <summary>
        /// The target object is not used; all patch targets come from the embedded configuration.
        /// </summary>
        protected override void DoPatching(object targetObj)
        {
            ResourcesPatch.DoPatching();
        }
    }
}

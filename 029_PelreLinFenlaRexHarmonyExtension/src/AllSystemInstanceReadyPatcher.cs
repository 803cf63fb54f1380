using PelreLin.FenlaRex.HarmonyHub.Itf;

using System.ComponentModel.Composition;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    /// <summary>
    /// Patcher that explicitly occurs after System Instances are ready.
    /// </summary>
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{7678CF3D-6896-4557-95BF-ACD459BF522B}")]
    public class AllSystemInstanceReadyPatcher : DIAPatcher<AllSystemInstanceReadyPatcher>
    {
        /// <summary>
        /// The base class receives the event id, so this patcher is applied only once all system
        /// instances have been created and are ready.
        /// </summary>
        public AllSystemInstanceReadyPatcher() : base(EventId.AllSystemInstancesCreatedAndReady)
        {
        }
    }
}

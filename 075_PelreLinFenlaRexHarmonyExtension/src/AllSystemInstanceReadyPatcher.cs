/*
 * Registers a patcher under a fixed id and exports it through MEF. Its only code passes the
 * all-system-instances-available event id to the generic DIAPatcher base.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System.ComponentModel.Composition;

namespace PelreLin.FenlaRex.HarmonyExtension.EthercatScanFactoryPatch
{
    [DiaPatcher("{4F1FC917-D766-404D-9734-1FAF578EAF2C}")]
    [Export(typeof(IDIAPatcher))]
    public class AllSystemInstanceReadyPatcher : DIAPatcher<AllSystemInstanceReadyPatcher>
    {
        public AllSystemInstanceReadyPatcher() : base(EventId.AllSystemInstancesAvailable) { }
    }
}

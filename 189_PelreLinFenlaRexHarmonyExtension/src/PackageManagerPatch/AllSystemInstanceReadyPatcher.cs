/*
 * Exports a patcher for MEF discovery as IDIAPatcher, identified by its GUID attribute and
 * constructed with the all-system-instances-available event id.
 */
using System.ComponentModel.Composition;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.PackageManagerPatch
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{F2C4A514-9202-432F-BFD2-3B78550413DA}")]
    public class AllSystemInstanceReadyPatcher : DIAPatcher<AllSystemInstanceReadyPatcher>
    {
        public AllSystemInstanceReadyPatcher() : base(EventId.AllSystemInstancesAvailable)
        {
        }
    }
}

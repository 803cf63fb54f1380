/*
 * Exports, as an IDIAPatcher, a DIAPatcher tied to the AllSystemInstancesAvailable event; it adds
 * no members beyond passing that event id.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System.ComponentModel.Composition;

namespace PelreLin.FenlaRex.HarmonyExtension.PackageManagerPatch
{
    [DiaPatcher("{CCFBC89E-5B88-457F-82A1-156BDDE853B4}")]
    [Export(typeof(IDIAPatcher))]
    public class AllSystemInstanceReadyPatcher : DIAPatcher<AllSystemInstanceReadyPatcher>
    {
        public AllSystemInstanceReadyPatcher()
            : base(EventId.AllSystemInstancesAvailable)
        {
        }
    }
}

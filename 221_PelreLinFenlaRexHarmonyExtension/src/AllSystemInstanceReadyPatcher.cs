/*
 * Exports, through MEF, a patcher with its own GUID whose base class is given the
 * AllSystemInstancesAvailable event id.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System.ComponentModel.Composition;

namespace PelreLin.FenlaRex.HarmonyExtension.ResolveUnboundPlaceholdersPatch
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{84EB14A1-4063-45E9-A88C-E7CFB918774B}")]
    public class AllSystemInstanceReadyPatcher : DIAPatcher<AllSystemInstanceReadyPatcher>
    {
        public AllSystemInstanceReadyPatcher() : base(EventId.AllSystemInstancesAvailable)
        {
        }
    }
}

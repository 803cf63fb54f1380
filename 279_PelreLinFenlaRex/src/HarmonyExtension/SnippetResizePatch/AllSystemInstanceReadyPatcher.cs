/*
 * Exported through MEF as an IDIAPatcher with its own GUID, passing
 * EventId.AllSystemInstancesAvailable to the DIAPatcher base.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System.ComponentModel.Composition;

namespace PelreLin.FenlaRex.HarmonyExtension.SnippetResizePatch
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{B8368C97-5011-4195-BE8D-B57A49C5BFF4}")]
    public class AllSystemInstanceReadyPatcher : DIAPatcher<AllSystemInstanceReadyPatcher>
    {
        public AllSystemInstanceReadyPatcher()
        : base(EventId.AllSystemInstancesAvailable)
        { }

    }
}

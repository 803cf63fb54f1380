/*
 * Exported through MEF as an IDIAPatcher with its own patcher GUID; the base constructor ties it
 * to the AllSystemInstancesAvailable event.
 */
using System.ComponentModel.Composition;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.RunNoUIPatch
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{3792EB4E-C84A-4756-9084-83B33C4F7AA3}")]
    public class AllSystemInstanceReadyPatcher : DIAPatcher<AllSystemInstanceReadyPatcher>
    {
        public AllSystemInstanceReadyPatcher() : base(EventId.AllSystemInstancesAvailable) { }
    }
}

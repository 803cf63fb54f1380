/*
 * Exported through MEF as an IDIAPatcher that the base class ties to the event raised once all
 * system instances are available.
 */
using System.ComponentModel.Composition;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.RunNoUIPatch
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcherAttribute("{91B81838-F8F0-403E-8909-AB4BC3DEE539}")]
    public class AllSystemInstanceReadyPatcher : DIAPatcher<AllSystemInstanceReadyPatcher>
    {
        public AllSystemInstanceReadyPatcher() : base(EventId.AllSystemInstancesAvailable)
        {
        }
    }
}

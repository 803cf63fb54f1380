using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.Tests
{
    public class ListViewInsertRangePatchTests
    {
        [Fact]
        public void UiReady_LeavesTheTreeTableListAlone_WhenTheHostControlsAreNotVersion317()
        {
            // The hub composes the part's patchers and raises the UI-ready event.
            var container = new CompositionContainer(new AssemblyCatalog(Assembly.Load("191_PelreLinFenlaRexHarmonyExtension")));
            foreach (IDIAPatcher patcher in container.GetExportedValues<IDIAPatcher>())
                patcher.DoPatching(EventId.UIReady, null);

            // The stand-in's controls are no "Controls" 3.1.7.0 assembly, the only one the patch is made for.
            Assert.DoesNotContain(Harmony.GetAllPatchedMethods(), m => Harmony.GetPatchInfo(m).Owners.Contains("ListViewInsertRangePatch"));
        }
    }
}

using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SymbolConfigObject;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.SymbolConfigPatch.Tests
{
    /// <summary>
    /// The host started from the test bin/; the hub (019) hands the UI-ready event to the part's patcher, which patches
    /// the symbol configuration's signature table and its object.
    /// </summary>
    public class SymbolConfigPatchTests
    {
        [Fact]
        public void SignaturesAreTakenFromTheSymbolSet_AndSignaturesFlaggedHiddenStayWhenTheProjectLoads()
        {
            if (SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);
            ((HarmonyHub.HarmonyHub)ComponentManager.Singleton.GetSystemInstance<IHarmonyHub>()).Raise(EventId.UIReady, null);
            var table = new SymbolConfigSignatureTable();
            var fromSymbolSet = new SymbolConfigSignature("FB_Motor", "LibA", SymbolConfigSignatureFlags.None, new SymbolConfigVariable("rSpeed", "LREAL"));
            table.Update(fromSymbolSet);
            var signatures = new List<ISymbolConfigSignature> { new SymbolConfigSignature("FB_Motor", "LibA", SymbolConfigSignatureFlags.None), new SymbolConfigSignature("GVL", "", SymbolConfigSignatureFlags.None) };

            table.UpdateCollection(signatures);

            Assert.Same(fromSymbolSet, signatures[0]);
            Assert.Equal("GVL", signatures[1].Name);

            var configuration = new SymbolConfigObject();
            var flaggedHidden = new SymbolConfigSignature("PLC_PRG", "", SymbolConfigSignatureFlags.Hidden);
            configuration.SelectedSignatures.Add(flaggedHidden);
            configuration.SelectedSignatures.Add(new SymbolConfigSignature("__Implicit", "", SymbolConfigSignatureFlags.None));

            configuration.AfterProjectLoaded();

            Assert.Equal(new ISymbolConfigSignature[] { flaggedHidden }, configuration.SelectedSignatures);
        }
    }
}

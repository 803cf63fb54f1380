using System.Collections.Generic;
using HarmonyLib;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PelreLin.FenlaRex.HarmonyExtension.ReadMemoryPatch;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.Tests
{
    public class VersionCompatibilityDialogPatchTests
    {
        class Profile : IVisualizationProfile
        {
        }

        [Fact]
        public void VersionSelection_OffersEachProfileOnce()
        {
            PatchHub.Raise(EventId.UIReady);
            var profile = new Profile();
            var other = new Profile();

            using (var control = new VersionSelectionControl(new[] { profile, other, profile }))
            {
                Assert.Equal(new IVisualizationProfile[] { profile, other },
                    Traverse.Create(control).Field("_availableProfileList").GetValue<List<IVisualizationProfile>>());
            }
        }
    }
}

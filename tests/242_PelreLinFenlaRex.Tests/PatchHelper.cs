using System;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.Tests
{
    /// <summary>
    /// Test double of the hub's patch switch (part 019, not in the build), found by the component manager under the
    /// guid the patch attributes ask for. Like the hub's without a configuration file, it enables every patch.
    /// </summary>
    [TypeGuid("{C3760795-2C93-4ACA-AE85-FC8B6948CDB7}")]
    public class PatchHelper : IHarmonyPatchHelper
    {
        public bool IsEnabled(string id) => true;
        public bool IsEnabled(Guid id) => true;
        public bool IsEnabled<TAttr>(Type patchClassType) where TAttr : IDiaHarmonyPatchAttr => true;
    }
}

using System;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.HideRedundantNetworkAdapterPatch.Tests
{
    /// <summary>Test double of the hub's patch enable switch (part 019, not in the build): a configuration that enables every patch.</summary>
    [TypeGuid("{C3760795-2C93-4ACA-AE85-FC8B6948CDB7}")]
    public class EnabledPatchHelper : IHarmonyPatchHelper
    {
        public bool IsEnabled(string id) => true;
        public bool IsEnabled(Guid id) => true;
        public bool IsEnabled<TAttr>(Type patchClassType) where TAttr : IDiaHarmonyPatchAttr => Attribute.IsDefined(patchClassType, typeof(TAttr));
    }
}

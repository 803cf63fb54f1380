/*
 * Appends a product version to the main form's caption: Harmony runs Postfix after the
 * caption-update method, which looks up the version in a branding provider chosen by a fixed
 * identifier.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.MainformCaptionPatch
{
    using PELTELOR.ElreVia.Core.Components;
    using PelreLin.FenlaRex.CommonUtilities;
    using HarmonyHub.Itf;
    using System;

    /// <summary>
    /// Patch for the AdaptCaption function of the MainForm class
    /// </summary>
    [DiaAutoHarmonyPatch("{A9AB11A9-5356-4B32-BB64-5BBC359C5D06}", typeName: "PELTELOR.ElreVia.Frame.MainForm", methodName: "AdaptCaption")]
    public static class AddVersionPostfixPatch
    {
        private static readonly Guid BrandLabelingCustomizationProviderGuidStr = new("{F73FC96C-BE09-4316-8999-20651E5B491F}");
        private static readonly string ProductVersion = "ProductVersion";
        private static readonly string PropertyText = "Text";

        // append the product version to the caption of the main form
        private static void Postfix(object __instance)
        {
            var brandingProvider = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.IOEMCustomizationProvider>(BrandLabelingCustomizationProviderGuidStr);

            // If the provider has no version value, the caption stays as the original method left
            // it.
            if (brandingProvider.HasValue(null, ProductVersion))
            {
                // The instance is passed in untyped, so the caption is read through reflection.
                var text = Reflection.GetProperty(__instance, PropertyText) as string;
                var version = brandingProvider.GetValue(null, ProductVersion);
                // Version is appended with no separator, so "Main" and "1.2" give "Main1.2"; a
                // null caption yields just the version.
                Reflection.SetProperty(__instance, PropertyText, $"{text}{version}");
            }
        }
    }

}

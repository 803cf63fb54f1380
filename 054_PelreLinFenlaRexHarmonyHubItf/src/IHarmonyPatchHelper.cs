/*
 * Answers whether a patch is enabled, by id string, Guid, or a class's attribute.
 */
namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    public interface IHarmonyPatchHelper
    {
        bool IsEnabled(string id);
        bool IsEnabled(System.Guid id);
        bool IsEnabled<TAttr>(System.Type patchClassType) where TAttr : IDiaHarmonyPatchAttr;
    }
}

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.RecipeDefinitionObjectPatch.Tests
{
    /// <summary>
    /// Starts the host from the test bin/ (the patch hub of part 019 then finds the part's patchers
    /// among the MEF exports and hands them AllSystemInstancesAvailable) and hands the event to the
    /// patchers through the hub.
    /// </summary>
    static class PatchHub
    {
        public static void Raise(EventId eventId)
        {
            if (SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);
            ((HarmonyHub.HarmonyHub)ComponentManager.Singleton.GetSystemInstance<IHarmonyHub>()).Raise(eventId, null);
        }
    }
}

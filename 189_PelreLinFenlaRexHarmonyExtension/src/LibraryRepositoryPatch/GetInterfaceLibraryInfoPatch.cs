using System;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;

namespace PelreLin.FenlaRex.HarmonyExtension.LibraryRepositoryPatch
{
    /// <summary>
    /// While GetInterfaceLibraryInfo runs, the upgrade dialog is kept suppressed. The flag is set
    /// before the method and cleared afterwards.
    /// </summary>
    [DiaAutoHarmonyPatch("{C179D4C2-5678-4E92-8573-CFC798C9EA99}", "PELTELOR.ElreVia.LibManObject.AbstractFileBasedManagedLibraryRepository",
        "GetInterfaceLibraryInfo")]
    public static class GetInterfaceLibraryInfoPatch
    {
        private static bool Prefix()
        {
            ComponentManager.Singleton.GetSystemInstance<IProjectTreeActionController>().SuppressUpgradeDialog = true;

            // Need to return true, to not skip the method.
            return true;
        }

        /// <summary>
        /// A finalizer runs whether or not the original method throws, so the suppression flag is
        /// always cleared.
        /// </summary>
        [HarmonyFinalizer]
        public static Exception? Finalizer(Exception? __exception) {
            ComponentManager.Singleton.GetSystemInstance<IProjectTreeActionController>().SuppressUpgradeDialog = false;

            // The exception the original method threw (its refusal of the library) is passed on: returning null
            // would swallow it and leave the install with no title, version or company.
            return __exception;
        }
    }
}

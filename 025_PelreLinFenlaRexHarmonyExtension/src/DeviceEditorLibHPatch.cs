/*
 * Makes LibH.GetLibMan return null without running when the object manager reports no object for
 * the given project handle and application GUID. Otherwise the original runs unchanged.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.LibManObject;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
    [DiaAutoHarmonyPatch("{F0B2B504-BDA5-4CEC-ACC3-D6A0AB4915B6}", "PELTELOR.ElreVia.DeviceEditor.LibH", "GetLibMan")]
    internal static class DeviceEditorLibHPatch
    {
        static bool Prefix(Int32 nProj, Guid gdApp, ref ILibManObject __result)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(nProj, gdApp))
            {
                __result = null;
                return false;
            }

            return true;
        }
    }
}

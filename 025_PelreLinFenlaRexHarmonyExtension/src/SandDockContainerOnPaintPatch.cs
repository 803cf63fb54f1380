/*
 * A Harmony finalizer on DockContainer.OnPaint that returns null, which swallows any exception
 * thrown while painting so that it never leaves OnPaint.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
    [DiaAutoHarmonyPatch("{AA5D42C3-59EE-4CE1-B3CE-5224743DAE3C}", "TD.SandDock.DockContainer", "OnPaint")]
    internal static class SandDockContainerOnPaintPatch
    {
        [HarmonyLib.HarmonyFinalizer]
        public static Exception Finalizer(Exception __exception)
        {
            return null;
        }
    }
}

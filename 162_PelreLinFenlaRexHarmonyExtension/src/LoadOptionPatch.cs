/*
 * Declares a patcher bound to the all-system-instances-available event, and a Harmony finalizer on
 * the OptionStorage Load overload that takes an OptionRoot and a Stream.
 */
using System;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using PELTELOR.ElreVia.Core.Options;
using System.ComponentModel.Composition;
using System.IO;

namespace PelreLin.FenlaRex.HarmonyExtension.LoadOptionPatch
{

    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{5B6C16C5-0AD2-4DAA-A826-8DF636D89A0F}")]
    public class AllSystemInstanceReadyPatcher : DIAPatcher<AllSystemInstanceReadyPatcher>
    {
        public AllSystemInstanceReadyPatcher() : base(EventId.AllSystemInstancesAvailable) { }
    }

    /// <summary>
    /// Patches ElreVia's OptionStorage.Load to suppress any exception thrown while loading options.
    /// </summary>
    [DiaAutoHarmonyPatch("{7375BEC6-3D2F-46FE-A0F7-9A711843A9FB}", "PELTELOR.ElreVia.OptionStorage.OptionStorage", "Load")]
    [DiaAutoHarmonyPatch("{7375BEC6-3D2F-46FE-A0F7-9A711843A9FB}", new Type[] { typeof(OptionRoot), typeof(Stream) })]
    public static class LoadOptionPatch
    {
        // Harmony runs a finalizer after the original method and passes any exception it threw in
        // __exception, or null if it threw none.
        [HarmonyFinalizer]
        public static Exception Finalizer(Exception __exception)
        {
            // Returning null tells Harmony to rethrow nothing, so callers see Load return
            // normally.
            return null;
        }
    }
}

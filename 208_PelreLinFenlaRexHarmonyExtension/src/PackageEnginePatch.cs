using PELTELOR.ElreVia.Core;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using System.ComponentModel.Composition;
using System.IO;
using Harmony = HarmonyLib.Harmony;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.PackageManagerPatch
{
    [DiaAutoHarmonyPatch("{40BD6C6D-558E-4147-92EE-DBBE270EB00D}", "PELTELOR.ElreVia.PackageManagement.PackageEngine", "LoadCompressedPackage")]
    public static class PackageEnginePatch
    {
        private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            // Replaces the call that builds the temporary path the compressed package
            // is unpacked to, so that it points to a known short location instead.
            List<CodeInstruction> inst = new List<CodeInstruction>(instructions);
            // Only the call at index 14 is swapped, and only if it is a call; otherwise the method
            // is left untouched.
            if (inst.Count > 14 && inst[14].opcode == OpCodes.Call)
            {
                // The replacement must accept the same two strings and return a string, because
                // the stack at this point holds the arguments of the call it replaces.
                inst[14] = new CodeInstruction(OpCodes.Call, AccessTools.Method(typeof(PackageEnginePatch), nameof(GetTempPath)));
            }

            return inst.AsEnumerable();
        }

        /// <summary>
        /// Replaces the usage of Path.Combine in the original implementation
        /// with a random folder below our known-good temp path of "%CSIDLCOMMONAPPDATA%\DIADesigner-AX\Temporary Files"
        /// </summary>
        private static String GetTempPath(String path1, String path2)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "DIADesigner-AX",
                "Temporary Files",
                Path.GetRandomFileName());
        }
    }
}

// Missing code of part 015 (written for this build, compiled into 015): finds the classes of the compiler plug-in the patches target.
using System;
using System.Linq;
using System.Reflection;

namespace PelreLin.FenlaRex.HarmonyExtension.Compiler35180Patch
{
    internal static class ArithmeticExpTypeDetectorHelper
    {
        /// <summary>The class of that full name in the loaded assembly of that name (with or without ".dll"); null when either is missing.</summary>
        public static Type GetTargetClass(string assemblyName, string classFullName)
        {
            string name = assemblyName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) ? assemblyName.Substring(0, assemblyName.Length - 4) : assemblyName;
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies()
                .FirstOrDefault(a => string.Equals(a.GetName().Name, name, StringComparison.OrdinalIgnoreCase));
            return assembly?.GetType(classFullName);
        }

        /// <summary>Applies the patch (a finalizer, prefix or postfix of the patch class) to the method of the compiler's class; false when it is missing.</summary>
        public static bool Patch(string harmonyId, string classFullName, string methodName, HarmonyLib.HarmonyMethod prefix = null, HarmonyLib.HarmonyMethod postfix = null, HarmonyLib.HarmonyMethod finalizer = null)
        {
            Type targetType = GetTargetClass(COMPILER_PLUGIN, classFullName);
            MethodInfo method = targetType == null ? null : HarmonyLib.AccessTools.Method(targetType, methodName);
            if (method == null)
                return false;
            new HarmonyLib.Harmony(harmonyId).Patch(method, prefix: prefix, postfix: postfix, finalizer: finalizer);
            return true;
        }

        /// <summary>The assembly of the host's compiler (not in the stand-in host: there is no compiler).</summary>
        public const string COMPILER_PLUGIN = "Compiler35180.plugin";
    }
}

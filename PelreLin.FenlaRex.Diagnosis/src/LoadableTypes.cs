// Written for this build: the types of an assembly that can be loaded. 050 finds its diagnosis entry and message parser types by
// reflection over its own assembly; where a library its views need is missing (WPF under Mono), Assembly.GetTypes throws for all of
// them, so the callers take the loadable ones (on Windows, all of them).
using System;
using System.Linq;
using System.Reflection;

namespace PelreLin.FenlaRex.Diagnosis
{
    internal static class LoadableTypes
    {
        public static Type[] GetLoadableTypes(this Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}

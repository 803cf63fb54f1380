// Missing vendor code (CodeBase.Helper), written for this build from its callers (013's ProductDef, 194's start); not the
// vendor's own file. Compiled into 013_CodeBase.
using System;
using System.Reflection;

namespace CodeBase.Helper
{
    /// <summary>Helpers on assemblies.</summary>
    public static class AssemblyHelper
    {
        /// <summary>The full path of the assembly's file (its code base, for an assembly loaded from a shadow copy).</summary>
        public static string GetFilePath(Assembly assembly)
        {
            if (assembly == null)
                throw new ArgumentNullException(nameof(assembly));
            string codeBase = assembly.CodeBase;
            if (!string.IsNullOrEmpty(codeBase) && Uri.TryCreate(codeBase, UriKind.Absolute, out Uri uri) && uri.IsFile)
                return uri.LocalPath;
            return assembly.Location;
        }
    }
}

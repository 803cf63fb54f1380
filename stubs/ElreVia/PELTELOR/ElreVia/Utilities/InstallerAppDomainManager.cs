// Stand-in of the host (IDE core) type InstallerAppDomainManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Reflection;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Of the host's application domain manager, only the test of framework assemblies.</summary>
    public static class InstallerAppDomainManager
    {
        static readonly string[] s_frameworkTokens = { "b77a5c561934e089", "b03f5f7f11d50a3a", "31bf3856ad364e35", "cc7b13ffcd2ddd51" };

        /// <summary>True for an assembly signed with one of the .NET framework's keys, or named mscorlib, System or System.*.</summary>
        public static bool IsProbablyFrameworkAssembly(AssemblyName name)
        {
            byte[] token = name.GetPublicKeyToken();
            if (token != null && token.Length > 0)
            {
                string stToken = BitConverter.ToString(token).Replace("-", "").ToLowerInvariant();
                if (Array.IndexOf(s_frameworkTokens, stToken) >= 0)
                    return true;
            }
            return name.Name == "mscorlib" || name.Name == "System" || name.Name.StartsWith("System.", StringComparison.Ordinal);
        }
    }
}

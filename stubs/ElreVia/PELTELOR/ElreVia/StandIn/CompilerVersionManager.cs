// Stand-in of the host (IDE core) type CompilerVersionManager: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The compiler version of the stand-in host (a system instance): the projects are taken to use
    /// the compiler version 3.5.17.0.
    /// </summary>
    [TypeGuid("{C7D3A1E5-9B2F-4E64-A8C0-5F1B3D7E9A12}")]
    [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
    public class CompilerVersionManager : ICompilerVersionManager4, ICompilerVersionManager6
    {
        static readonly Version s_compilerVersion = new Version(3, 5, 17, 0);

        public bool CompilerVersionGreaterEq(ushort major, ushort minor, ushort servicePack, ushort patch)
        {
            return s_compilerVersion >= new Version(major, minor, servicePack, patch);
        }

        /// <summary>Every project of the stand-in uses the one compiler version.</summary>
        public Version CompilerVersionToUse(int nProjectHandle)
        {
            return s_compilerVersion;
        }

        /// <summary>Kept for the caller: there is only the one compiler version.</summary>
        public bool UseNewestVersion { get; set; }
    }
}

// Stand-in of the host (IDE core) type CompilerVersionManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The compiler version of the stand-in host (a system instance): the projects are taken to use
    /// the compiler version 3.5.17.0, the one installed compiler, unless another is set exactly.
    /// </summary>
    [TypeGuid("{C7D3A1E5-9B2F-4E64-A8C0-5F1B3D7E9A12}")]
    [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
    public class CompilerVersionManager : ICompilerVersionManager4, ICompilerVersionManager5, ICompilerVersionManager7
    {
        static readonly Version s_installedVersion = new Version(3, 5, 17, 0);
        Version _compilerVersion = s_installedVersion;

        public bool CompilerVersionGreaterEq(ushort major, ushort minor, ushort servicePack, ushort patch)
        {
            return _compilerVersion >= new Version(major, minor, servicePack, patch);
        }

        /// <summary>Every project of the stand-in uses the one compiler version.</summary>
        public Version CompilerVersionToUse(int nProjectHandle)
        {
            return _compilerVersion;
        }

        /// <summary>The compiler version every project of the stand-in uses.</summary>
        public Version CompilerVersionToUse()
        {
            return _compilerVersion;
        }

        /// <summary>The one installed compiler version.</summary>
        public IEnumerable<Version> AvailableCompilerVersionsOEMFilteredNotReplaced
        {
            get { return new[] { s_installedVersion }; }
        }

        public void SetCompilerVersionExact(Version version)
        {
            if (version == null)
                throw new ArgumentNullException("version");
            bool bChanged = version != _compilerVersion;
            _compilerVersion = version;
            if (bChanged)
                CompilerVersionChanged?.Invoke(this, new CompilerVersionChangedEventArgs(version));
        }

        /// <summary>Raised when <see cref="SetCompilerVersionExact"/> sets another version.</summary>
        public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged;

        /// <summary>Kept for the caller: there is only the one compiler version.</summary>
        public bool UseNewestVersion { get; set; }
    }
}

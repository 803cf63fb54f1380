// Stand-in of the host (IDE core) type VersionUpdateFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    /// <summary>Which versions a project load updates.</summary>
    [Flags]
    public enum VersionUpdateFlags
    {
        None = 0,
        LibraryMgrVersionUpdate = 1,
        ProjectVersionUpdate = 2,
        CompilerVersionUpdate = 4,
        LibraryVersionUpdate = 8,
        VisuProfileUpdate = 16,
        KeepInternalLibraryReferences = 32,
        All = LibraryMgrVersionUpdate | ProjectVersionUpdate | CompilerVersionUpdate | LibraryVersionUpdate | VisuProfileUpdate
    }
}

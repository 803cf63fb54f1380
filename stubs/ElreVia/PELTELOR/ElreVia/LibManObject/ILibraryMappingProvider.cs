// Stand-in of the host (IDE core) type ILibraryMappingProvider: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A plug-in that maps library names to other libraries for an application (no part of this build is one).</summary>
    public interface ILibraryMappingProvider
    {
        /// <summary>The library the name maps to for the application, or null.</summary>
        string GetMapping(Guid applicationObjectGuid, string stLibraryName);
    }
}

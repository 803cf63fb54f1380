// Stand-in of the host (IDE core) type ISoftMotionProfileMgr: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.SoftMotion
{
    /// <summary>The SoftMotion profile of the program (a system instance).</summary>
    public interface ISoftMotionProfileMgr
    {
        /// <summary>The SoftMotion version in use, or null when none is set.</summary>
        Version CurrentVersion { get; set; }

        /// <summary>The versions installed, newest first.</summary>
        Version[] AvailableVersions { get; }

        /// <summary>Makes the newest available version the current one.</summary>
        void SetNewestVersion();
    }
}

// Stand-in of the host (IDE core) type SoftMotionProfileMgr: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SoftMotion;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The SoftMotion profile manager of the stand-in host (a system instance). The stand-in installs no SoftMotion
    /// package, so no version is in use until one is chosen (<see cref="CurrentVersion"/>).
    /// </summary>
    [TypeGuid("{3F6C2A91-58D4-4E07-9B1A-7C2D5E8F0A14}")]
    [SystemInterface("PELTELOR.ElreVia.SoftMotion.ISoftMotionProfileMgr")]
    public class SoftMotionProfileMgr : ISoftMotionProfileMgr
    {
        public Version CurrentVersion { get; set; }

        /// <summary>Makes the newest available version the current one (none is installed here: nothing changes).</summary>
        public void SetNewestVersion()
        {
            Version newest = null;
            foreach (Version version in AvailableVersions)
            {
                if (newest == null || version > newest)
                    newest = version;
            }
            if (newest != null)
                CurrentVersion = newest;
        }

        /// <summary>The stand-in installs no SoftMotion package: no version.</summary>
        public Version[] AvailableVersions
        {
            get { return new Version[0]; }
        }
    }
}

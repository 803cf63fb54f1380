// Stand-in of the host (IDE core) type VersionConstraint: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>
    /// Which versions of a plug-in a profile accepts. The stand-in's profile has no constraint
    /// beyond "any version": the newest available version is chosen.
    /// </summary>
    public class VersionConstraint
    {
        public virtual Version FindVersionFast(IEnumerable<Version> availableVersions)
        {
            if (availableVersions == null)
                return null;
            return availableVersions.Where(v => v != null).OrderByDescending(v => v).FirstOrDefault();
        }
    }
}

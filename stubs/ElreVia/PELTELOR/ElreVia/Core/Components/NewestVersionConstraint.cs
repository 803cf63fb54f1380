// Stand-in of the host (IDE core) type NewestVersionConstraint: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>Picks the newest of the available versions.</summary>
    public class NewestVersionConstraint : VersionConstraint
    {
        public override Version FindVersionFast(IEnumerable<Version> availableVersions)
        {
            return availableVersions == null ? null : availableVersions.Where(v => v != null).OrderByDescending(v => v).FirstOrDefault();
        }
    }
}

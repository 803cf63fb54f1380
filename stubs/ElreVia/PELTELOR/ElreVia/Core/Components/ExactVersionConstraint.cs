// Stand-in of the host (IDE core) type ExactVersionConstraint: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>A profile entry that binds a plug-in to exactly one version.</summary>
    public class ExactVersionConstraint : VersionConstraint
    {
        public ExactVersionConstraint(Version version)
        {
            Version = version;
        }

        public Version Version { get; }

        /// <summary>The bound version when it is among <paramref name="availableVersions"/>, else null.</summary>
        public override Version FindVersionFast(IEnumerable<Version> availableVersions)
        {
            return availableVersions != null && availableVersions.Contains(Version) ? Version : null;
        }
    }
}

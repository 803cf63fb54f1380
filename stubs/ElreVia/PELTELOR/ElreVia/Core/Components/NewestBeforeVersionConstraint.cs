// Stand-in of the host (IDE core) type NewestBeforeVersionConstraint: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>Picks the newest of the available versions that is not newer than the version given.</summary>
    public class NewestBeforeVersionConstraint : VersionConstraint
    {
        readonly Version _maxVersion;

        public NewestBeforeVersionConstraint(Version maxVersion)
        {
            _maxVersion = maxVersion;
        }

        public override Version FindVersionFast(IEnumerable<Version> availableVersions)
        {
            return availableVersions == null ? null : availableVersions.Where(v => v != null && (_maxVersion == null || v <= _maxVersion)).OrderByDescending(v => v).FirstOrDefault();
        }
    }
}

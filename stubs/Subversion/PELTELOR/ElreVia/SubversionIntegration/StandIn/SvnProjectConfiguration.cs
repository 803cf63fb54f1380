// Stand-in of the host's Subversion integration plug-in (type SvnProjectConfiguration): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>The modes of a project; a mode left at GlobalDefault takes the integration's default.</summary>
    public class SvnProjectConfiguration : ISvnProjectConfiguration2
    {
        readonly SvnIntegration _integration;

        public SvnProjectConfiguration(SvnIntegration integration)
        {
            _integration = integration;
        }

        public SvnConflictResolutionMode ProjectConflictResolutionMode { get; set; }

        public SvnConflictResolutionMode EffectiveConflictResolutionMode
            => ProjectConflictResolutionMode == SvnConflictResolutionMode.GlobalDefault ? _integration.DefaultConflictResolutionMode : ProjectConflictResolutionMode;

        public SvnConflictUseMarkerMode ProjectConflictResolutionUseMarkers { get; set; }

        public SvnConflictUseMarkerMode EffectiveConflictResolutionUseMarkers
            => ProjectConflictResolutionUseMarkers == SvnConflictUseMarkerMode.GlobalDefault ? _integration.DefaultConflictResolutionUseMarkers : ProjectConflictResolutionUseMarkers;

        public SvnAutoLockingMode ProjectAutoLockingMode { get; set; }

        public SvnAutoLockingMode EffectiveAutoLockingMode
            => ProjectAutoLockingMode == SvnAutoLockingMode.Default ? _integration.DefaultAutoLockingMode : ProjectAutoLockingMode;

        public SvnVersionInfoMode? VersionInfoMode { get; set; }

        public SvnVersionInfoMode EffectiveVersionInfoMode => VersionInfoMode ?? _integration.DefaultSvnVersionInfoMode;

        /// <summary>The stand-in keeps the modes in memory only.</summary>
        public void SaveThrough()
        {
        }
    }
}

/*
 * Hooks the metrics into build clean. Cleaning one application forwards its GUID to the metrics
 * supervisor, while clean-all leaves the metrics untouched.
 */
using System;
using PELTELOR.ElreVia.BuildCommands;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.LicensedSoftwareMetrics
{
    /// <summary>
    /// This component implements the IBuildCleanupProvider interface to enable
    /// the Build->Clean functionality.
    /// </summary>
    [TypeGuid("{90AE3DE1-60AC-491A-B546-F3DA658701C5}")]
    public class LicensedSoftwareMetricsBuildCleanupProvider : IBuildCleanupProvider
    {
        #region IBuildCleanupProvider Members

        public void Clean(Guid applicationGuid)
        {
            APEnvironment.LicensedSoftwareMetricsSupervisor.OnClean(applicationGuid);
        }

        public void CleanAll()
        {
        }

        #endregion
    }
}

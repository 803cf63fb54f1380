/*
 * Factory that wraps a source project handle in a snapshot project source. CreateSnapShotProject
 * builds a read-only meta-object snapshot with a temporary cache and returns only the new
 * project's handle. CreateSnapshotProjectSource picks PSSnapShot when bProjectStructure is true
 * and MOSnapShot otherwise, and passes the flags and attributes through.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ProjectCompare
{
    [TypeGuid("{00B877BD-28D0-4256-8FF8-BC91C9EE47DC}")]
    public class ProjectSnapShotService : IProjectSnapShotService
    {
        #region IProjectSnapShotService Members

        public int CreateSnapShotProject(int sourceProject)
        {
            // The constructor already creates the snapshot project, so its handle is available at
            // once.
            MOSnapShot snapShot = new MOSnapShot(sourceProject, ProjectSourceFlags.TemporaryCache, ProjectAttributes.ReadOnly);
           
            return snapShot.SnapshotHandle;
        }

        public ISnapshotProjectSource CreateSnapshotProjectSource(int sourceProject, bool bProjectStructure, ProjectSourceFlags flags, params Guid[] projectAttributes)
        {
        
            ISnapshotProjectSource snapShot;
            if (bProjectStructure)
            {
                snapShot = new PSSnapShot(sourceProject, flags, projectAttributes);
            }
            else
            {
                snapShot = new MOSnapShot(sourceProject, flags, projectAttributes);
            }
            return snapShot;
        }

        #endregion
    }
}

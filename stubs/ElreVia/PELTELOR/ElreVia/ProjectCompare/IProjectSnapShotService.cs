// Stand-in of the host (IDE core) type IProjectSnapShotService: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Makes read-only snapshots of projects (part 185 holds it).</summary>
    public interface IProjectSnapShotService
    {
        /// <summary>A read-only snapshot project of the source project; returns its handle.</summary>
        int CreateSnapShotProject(int sourceProject);

        ISnapshotProjectSource CreateSnapshotProjectSource(int sourceProject, bool bProjectStructure, ProjectSourceFlags flags, params Guid[] projectAttributes);
    }
}

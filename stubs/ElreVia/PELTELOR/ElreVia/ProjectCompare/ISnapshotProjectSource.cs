// Stand-in of the host (IDE core) type ISnapshotProjectSource: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>The source of a snapshot project: the objects of the source project as they were when the snapshot was made.</summary>
    public interface ISnapshotProjectSource : IProjectSource
    {
        int SourceHandle { get; }

        int SnapshotHandle { get; }

        /// <summary>Raised before an object of the source changes: the handler takes its old state into the snapshot.</summary>
        event EventHandler<ObjectTakeOverRequiredEventArgs> ObjectTakeOverRequired;
    }
}

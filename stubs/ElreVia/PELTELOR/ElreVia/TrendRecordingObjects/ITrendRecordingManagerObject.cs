// Stand-in of the host (IDE core) type ITrendRecordingManagerObject (of the trend recording plug-in): a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    /// <summary>The trend recording manager of an application: its children are the trend recordings.</summary>
    public interface ITrendRecordingManagerObject : IObject
    {
    }
}

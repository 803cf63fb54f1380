// Stand-in of the host (IDE core) type IMergeableObject: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object that project compare can merge. (Members are added as parts need them.)</summary>
    public interface IMergeableObject
    {
    }
}

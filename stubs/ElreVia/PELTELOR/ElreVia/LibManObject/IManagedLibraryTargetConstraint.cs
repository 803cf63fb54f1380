// Stand-in of the host (IDE core) type IManagedLibraryTargetConstraint: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The targets a library may be used on. (Members are added as parts need them.)</summary>
    public interface IManagedLibraryTargetConstraint
    {
    }
}

// Stand-in of the host (IDE core) type IManagedLibraryRepository6: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library repository, face 6 (implemented by part 146's AbstractManagedLibraryRepository). (Members are added as parts need them.)</summary>
    public interface IManagedLibraryRepository6 : IManagedLibraryRepository5
    {
    }
}

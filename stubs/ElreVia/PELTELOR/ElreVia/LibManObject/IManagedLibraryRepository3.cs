// Stand-in of the host (IDE core) type IManagedLibraryRepository3: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library repository, face 3 (implemented by part 146's AbstractManagedLibraryRepository). (Members are added as parts need them.)</summary>
    public interface IManagedLibraryRepository3 : IManagedLibraryRepository2
    {
    }
}

// Stand-in of the host (IDE core) type ILibraryLoader16: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Face 16 of the library loader (implemented by part 146's LibraryLoader). (Members are added as parts need them.)</summary>
    public interface ILibraryLoader16 : ILibraryLoader15
    {
    }
}

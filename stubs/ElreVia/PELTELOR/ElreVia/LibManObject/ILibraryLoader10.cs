// Stand-in of the host (IDE core) type ILibraryLoader10: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Face 10 of the library loader (implemented by part 146's LibraryLoader). (Members are added as parts need them.)</summary>
    public interface ILibraryLoader10 : ILibraryLoader9
    {
        /// <summary>The libraries of an application were added or removed (035 subscribes here).</summary>
        event System.EventHandler<LibrarySetChangedEventArgs> LibrarySetChanged;
    }
}

// Stand-in of the host (IDE core) type ILibraryObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library object of a project (implemented by part 180's LibraryObject).</summary>
    public interface ILibraryObject : IObject
    {
        /// <summary>The converter the library file is read with (null: none needed).</summary>
        IProjectConverter ProjectConverter { get; set; }
    }
}

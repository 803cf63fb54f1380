// Stand-in of the host (IDE core) type IUnmanagedLibManItem: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A reference to a library file outside the repositories (implemented by part 180's UnmanagedLibManItem). (Members are added as parts need them.)</summary>
    public interface IUnmanagedLibManItem : ILibManItem
    {
    }
}

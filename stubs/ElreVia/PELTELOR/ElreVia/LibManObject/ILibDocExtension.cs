// Stand-in of the host (IDE core) type ILibDocExtension: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A plug-in that adds to the documentation of a library. (Members are added as parts need them.)</summary>
    public interface ILibDocExtension
    {
    }
}

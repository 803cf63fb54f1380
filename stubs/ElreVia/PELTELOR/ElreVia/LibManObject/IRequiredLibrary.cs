// Stand-in of the host (IDE core) type IRequiredLibrary: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library a project requires. (Members are added as parts need them.)</summary>
    public interface IRequiredLibrary
    {
    }
}

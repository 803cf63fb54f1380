// Stand-in of the host (IDE core) type IProjectConverter: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Converts a project of an older format. (Members are added as parts need them.)</summary>
    public interface IProjectConverter
    {
    }
}

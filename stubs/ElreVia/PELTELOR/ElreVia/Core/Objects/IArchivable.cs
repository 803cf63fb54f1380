// Stand-in of the host (IDE core) type IArchivable: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object the host can store in a project archive. (Members are added as parts need them.)</summary>
    public interface IArchivable
    {
    }
}

// Stand-in of the host (IDE core) type IVersion: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>A version value (e.g. the project version); its text is its ToString. (Members are added as parts need them.)</summary>
    public interface IVersion
    {
    }
}

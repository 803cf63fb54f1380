// Stand-in of the host (IDE core) type IOptionStorage2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Options
{
    /// <summary>Newer face of the option storage. (Members are added as parts need them.)</summary>
    public interface IOptionStorage2 : IOptionStorage
    {
    }
}

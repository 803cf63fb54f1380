// Stand-in of the host (IDE core) type IObjectManager13: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The object manager's face of the 13th version (between 10 and 20). (Members are added as parts need them.)</summary>
    public interface IObjectManager13 : IObjectManager10
    {
    }
}

// Stand-in of the host (IDE core) type ITargetDescription2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Second face of a found controller. (Members are added as parts need them.)</summary>
    public interface ITargetDescription2 : ITargetDescription
    {
    }
}

// Stand-in of the host (IDE core) type IHasAssociatedOnlineHelpTopic2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public interface IHasAssociatedOnlineHelpTopic2 : IHasAssociatedOnlineHelpTopic
    {
    }
}

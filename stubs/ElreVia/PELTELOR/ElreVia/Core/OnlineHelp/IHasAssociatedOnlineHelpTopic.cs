// Stand-in of the host (IDE core) type IHasAssociatedOnlineHelpTopic : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    /// <summary>A dialog, view or command with a help topic (opened on F1 by the real host).</summary>
    public interface IHasAssociatedOnlineHelpTopic
    {
        string GetOnlineHelpKeyword();

        string GetOnlineHelpUrl();
    }
}

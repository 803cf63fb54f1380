// Stand-in of the host (IDE core) type ICommandManager11: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    public interface ICommandManager11 : ICommandManager10
    {
        /// <summary>Told when the enabled state of a command is asked; a listener may disable the command.</summary>
        event System.EventHandler<QueryCommandEnabledEventArgs> QueryCommandEnabled;
    }
}

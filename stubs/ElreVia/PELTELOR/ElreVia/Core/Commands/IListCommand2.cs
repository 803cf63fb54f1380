// Stand-in of the host (IDE core) type IListCommand2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>Newer face of the list command: knows whether a context menu chose the subcommand.</summary>
    public interface IListCommand2 : IListCommand
    {
        string[] CreateBatchArguments(int nIndex, bool bInvokedByContextMenu);
    }
}

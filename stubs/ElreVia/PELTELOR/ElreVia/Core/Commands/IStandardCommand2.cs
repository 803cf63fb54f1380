// Stand-in of the host (IDE core) type IStandardCommand2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>A standard command whose batch arguments depend on whether it was chosen from a context menu.</summary>
    public interface IStandardCommand2 : IStandardCommand
    {
        string[] CreateBatchArguments(bool bInvokedByContextMenu);
    }
}

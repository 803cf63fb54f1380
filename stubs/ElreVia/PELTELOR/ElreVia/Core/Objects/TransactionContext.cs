// Stand-in of the host (IDE core) type TransactionContext: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>In which kind of transaction a project structure change was made. (Members are added as parts need them.)</summary>
    public enum TransactionContext
    {
        None,
        Command,
        UndoRedoTransaction
    }
}

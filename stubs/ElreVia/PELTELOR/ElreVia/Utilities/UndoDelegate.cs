// Stand-in of the host (IDE core) type UndoDelegate: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>The step of an undoable action done on an object (to redo or undo it).</summary>
    public delegate void UndoDelegate<T>(T obj);
}

// Stand-in of the host (IDE core) type IUndoManager3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An undo manager that lists the descriptions of its stacks (newest first).</summary>
    public interface IUndoManager3 : IUndoManager2
    {
        string[] UndoActions { get; }

        string[] RedoActions { get; }
    }
}

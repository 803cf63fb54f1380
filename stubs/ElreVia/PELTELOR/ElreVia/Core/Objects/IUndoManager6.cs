// Stand-in of the host (IDE core) type IUndoManager6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IUndoManager6 : IUndoManager5
    {
        event UndoEventHandler ActionUndoFailed;

        event UndoEventHandler ActionRedoFailed;
    }
}

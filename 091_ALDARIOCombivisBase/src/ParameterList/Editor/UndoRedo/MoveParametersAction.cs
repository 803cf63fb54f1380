/*
 * Treats a move as a removal from the old indices followed by an insertion at the new ones. Undo
 * runs the two inverse steps in reverse order: it takes the entries out of their new positions,
 * then restores them at the old ones. Redo replays the steps forward. Each index set is only valid
 * for the list state at its own step, so this order must be kept.
 */
namespace ALDARIO.Combivis.Base.ParameterList.Editor.UndoRedo
{
  using ALDARIO.Combivis.Base.ParameterList.Editor;
  using ALDARIO.Combivis.Base.ParameterList.StorageModel;
  using System.Collections.Generic;

  internal class MoveParametersAction : IEditorUndoRedoAction<ALDARIOParameterListEditor>
  {
    private InsertParametersAction _insertAction;
    private RemoveParametersAction _removeAction;

    public MoveParametersAction(IList<int> newNodeIndizes, IList<int> removedIndizes, IList<IParameterListEntry> parameters)
    {
      _removeAction = new RemoveParametersAction(removedIndizes, parameters);
      _insertAction = new InsertParametersAction(newNodeIndizes, parameters);
    }

    public void Undo(ALDARIOParameterListEditor editor)
    {
      _insertAction.Undo(editor);
      _removeAction.Undo(editor);
    }

    public void Redo(ALDARIOParameterListEditor editor)
    {
      _removeAction.Redo(editor);
      _insertAction.Redo(editor);

    }
  }
}

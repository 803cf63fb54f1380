/*
 * Undoes or redoes the replacement of one set of list entries by another. It reuses the insert and
 * remove actions on index ranges that start at 0. Undo takes the new entries out and puts the old
 * ones back; Redo does the reverse. Each range assumes its entries occupy the first positions of
 * the list.
 */
namespace ALDARIO.Combivis.Base.ParameterList.Editor.UndoRedo
{
  using ALDARIO.Combivis.Base.ParameterList.Editor;
  using ALDARIO.Combivis.Base.ParameterList.StorageModel;
  using System.Collections.Generic;
  using System.Linq;

  public class ConvertListUndoAction : IEditorUndoRedoAction<ALDARIOParameterListEditor>
  {
    List<IParameterListEntry> _oldList;
    List<IParameterListEntry> _newList;

    public ConvertListUndoAction(List<IParameterListEntry> oldList, List<IParameterListEntry> newList)
    {
      _oldList = oldList;
      _newList = newList;
    }

    /// <summary>
    /// The count checks are needed because InsertParametersAction.Undo reads the last index and
    /// would fail on an empty range.
    /// </summary>
    public void Undo(ALDARIOParameterListEditor editor)
    {
      // Remove the new entries
      if (_newList.Count > 0)
        new InsertParametersAction(new List<int>(getIndexRange(0, _newList.Count)), _newList).Undo(editor);

      // Restore the old entries
      if (_oldList.Count > 0)
        new RemoveParametersAction(new List<int>(getIndexRange(0, _oldList.Count)), _oldList).Undo(editor);
    }

    public void Redo(ALDARIOParameterListEditor editor)
    {
      // Remove the old entries
      if (_oldList.Count > 0)
        new RemoveParametersAction(new List<int>(getIndexRange(0, _oldList.Count)), _oldList).Redo(editor);

      // Restore the new entries
      if (_newList.Count > 0)
        new InsertParametersAction(new List<int>(getIndexRange(0, _newList.Count)), _newList).Redo(editor);
    }

    /// <summary>
    /// length is the exclusive upper bound, so it acts as a count only when start is 0, as in every
    /// call here. For example, getIndexRange(0, 3) yields 0, 1 and 2.
    /// </summary>
    private IEnumerable<int> getIndexRange(int start, int length)
    {
      for (int i = start; i < length; i++)
      {
        yield return i;
      }
    }
  }
}

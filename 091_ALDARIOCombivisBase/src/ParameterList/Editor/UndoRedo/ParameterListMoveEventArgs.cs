/*
 * Extends the insert and remove arguments for moves. The inherited Indices hold the positions the
 * entries left, and NewIndices holds the positions they moved to.
 */
namespace ALDARIO.Combivis.Base.ParameterList.Editor.UndoRedo
{
  using ALDARIO.Combivis.Base.ParameterList.StorageModel;
  using System.Collections.Generic;

  public class ParameterListMoveEventArgs : ParameterListInsertRemoveEventArgs
  {
    private IList<int> _newIndices = new List<int>();

    public ParameterListMoveEventArgs(IList<int> indices, IList<int> newIndices, IList<IParameterListEntry> parameters)
      : base(indices, parameters)
    {
      _newIndices = newIndices;
    }

    public IList<int> NewIndices
    {
      get { return _newIndices; }
      set { _newIndices = value; }
    }
  }
}

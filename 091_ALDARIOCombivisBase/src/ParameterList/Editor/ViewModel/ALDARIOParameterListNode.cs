/*
 * Shows one parameter list entry as a read-only, childless row of the tree table. GetValue
 * receives a position among visible columns, converts it to a column identity through the owning
 * model, and asks the entry for that column's content. The child and edit members either report
 * none or throw, since a row has no children and no editable cells.
 */
namespace ALDARIO.Combivis.Base.ParameterList.Editor.ViewModel
{
  using ALDARIO.Combivis.Base.ParameterList.Editor.ViewModel;
  using PELTELOR.ElreVia.Controls.Controls;
  using ALDARIO.ParameterModel;
  using System;

  using ALDARIO.Combivis.ALDARIOControlLibrary.Controls;
  using ALDARIO.Combivis.Base.ParameterList.StorageModel;

  /// <remarks>
  /// This class is implemented after the MVC (model view control) pattern.
  /// </remarks>
  public class ALDARIOParameterListNode : ITreeTableNode
  {
    private ALDARIOParameterListModel _parameterListModel;

    public ALDARIOParameterListNode(ALDARIOParameterListModel parameterListModel, IParameterListEntry parameter)
    {
      _parameterListModel = parameterListModel;
      this.ParameterListEntry = parameter;
    }
    
    public IParameterListEntry ParameterListEntry { get; private set; }

    #region ITreeTableNode Members

    public int ChildCount
    {
        get { return 0; }
    }

    /// <summary>
    /// ChildCount is 0 and HasChildren is false, so there is no valid index to ask for; every call
    /// throws.
    /// </summary>
    public ITreeTableNode GetChild(int index)
    {
        throw new Exception("The method or operation is not implemented.");
    }

      public int GetIndex(ITreeTableNode node)
    {
      throw new System.ArgumentOutOfRangeException("nIndex");
    }

      /// <summary>
      /// The position is translated on every call, so after columns are shown or hidden the same
      /// position reads whichever column is now there. A row without an entry shows empty text.
      /// </summary>
      public object GetValue(int columnIndex)
    {
      if (ParameterListEntry == null) { return string.Empty; }

		var treeUtilitiesColumnIndex = _parameterListModel.GetColumnForEditorColumnIndex(columnIndex);

		return ParameterListEntry.GetColumnContent(treeUtilitiesColumnIndex);
    }

    public bool HasChildren
    {
      get { return false; }
    }

    public bool IsEditable(int columnIndex)
    {
      return false;
    }

    public ITreeTableNode Parent
    {
      get { return null; }
    }

      public void SetValue(int columnIndex, object value)
    {
      throw new InvalidOperationException("This cell is not editable.");
    }

    public void SwapChildren(int index1, int index2)
    {
      throw new System.ArgumentOutOfRangeException("nIndex1");
    }

    #endregion
  }
}

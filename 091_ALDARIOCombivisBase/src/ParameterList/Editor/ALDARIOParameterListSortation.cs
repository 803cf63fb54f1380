/*
 * Orders parameter list rows by a chosen column. Rows with equal values fall back to their
 * entries' original list positions, so they keep their list order. The constructor records the
 * position of every entry once, and Compare looks up each node's entry in that map. The descending
 * choice is applied as a factor of +1 or -1 to every result, including tie-breaks.
 */
namespace ALDARIO.Combivis.Base.ParameterList.Editor
{
  using ALDARIO.Combivis.Base.ParameterList.StorageModel;
  using ALDARIO.Combivis.Base.ParameterList.Editor.ViewModel;
  using ALDARIO.Combivis.Base.ParameterList.Editor;
  using System.Collections;
  using System.Collections.Generic;

  /// <summary>
  /// Objects of this type is supposed to have the sortation function.
  /// </summary>
  class ALDARIOParameterListSortation : IComparer
  {
    Dictionary<IParameterListEntry, int> _idxDict;

    ParameterListColumnIndex _column;
    int _descending;
    ALDARIOParameterListModel _treeTableAdapterModel;
    IParameterList _listViewModel;

    public ALDARIOParameterListSortation(int columnIndex, bool descending, ALDARIOParameterListModel treeTableAdapterModel, IParameterList listViewModel)
    {
      _treeTableAdapterModel = treeTableAdapterModel;
      _listViewModel = listViewModel;

			// The editor column index is turned into a column identity here and back into an index
			// in Compare. That way the cell lookup uses the column's current position.
			_column = _treeTableAdapterModel.GetColumnForEditorColumnIndex(columnIndex);

      _descending = descending ? -1 : 1;

      // Add throws if the same entry appears twice in the list. Compare later throws for a node
      // whose entry was not in the list when this object was built.
      _idxDict = new Dictionary<IParameterListEntry, int>();
      int counter = 0;
      foreach (var entry in _listViewModel.Entries)
      {
        _idxDict.Add(entry, counter);
        ++counter;
      }
    }

    public int Compare(object x, object y)
    {
      int comp = 0;

      // If the sequence number column is chosen, the sortation uses the original list positions
      if(_column == ParameterListColumnIndex.SequenceNumber)
      {
        return _descending * Comparer<int>.Default.Compare(_idxDict[((ALDARIOParameterListNode)x).ParameterListEntry], _idxDict[((ALDARIOParameterListNode)y).ParameterListEntry]);
      }

			int columnIndex = _treeTableAdapterModel.GetEditorColumnIndexForColumn(_column);

			// Device references compare by string length first, so "9" sorts before "10". Equal
			// lengths fall through to the ordinary comparison of the values.
			if (_column == ParameterListColumnIndex.DeviceRef)
      {
        comp = Comparer.Default.Compare(((string)((ALDARIOParameterListNode)x).GetValue(columnIndex)).Length,
          ((string)((ALDARIOParameterListNode)y).GetValue(columnIndex)).Length);            
      }

      if(comp == 0)
      {
        comp = Comparer.Default.Compare(((ALDARIOParameterListNode)x).GetValue(columnIndex), ((ALDARIOParameterListNode)y).GetValue(columnIndex));
      }            
      
      // Values that are still tied are ordered by their original positions.
      if(comp == 0)
      {
        return _descending * Comparer<int>.Default.Compare(_idxDict[((ALDARIOParameterListNode)x).ParameterListEntry], _idxDict[((ALDARIOParameterListNode)y).ParameterListEntry]);
      }
      else
      {
        return _descending * comp;
      }      
    }
  }
}

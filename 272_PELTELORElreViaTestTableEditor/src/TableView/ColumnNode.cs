/*
 * Represents one row of the column-configuration table as a leaf node that holds a column's kind,
 * name, data type and lock flag. The table view reads it through GetValue, IsEditable and
 * GetToolTipText, and writes it through SetValue. Each accepted write tells the owning
 * ColumnsModel to refresh the row. The data type comes from the variable type mapping when the
 * node is built, and is looked up again among the testee variables when the name changes.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TestTableEditor.Properties;
using PELTELOR.ElreVia.TestTableObject;
using System.Linq;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
  class ColumnNode : ITreeTableNode2
  {
    /// <summary>
    /// Builds an unlocked Input column with empty name and data type, so IsValid stays false until
    /// both are filled in.
    /// </summary>
    public ColumnNode(ColumnsModel model)
    {
      _model = model;
      _type = ColumnType.Input;
      _text = "";
      _dataType = "";
      _locked = false;
    }

    public ColumnNode(ColumnsModel model, TableColumn column, IVariableTypeMapping typeMapping)
    {
      _model = model;
      _type = column.Type;
      _text = column.Name;
      _locked = column.Locked;

      // Only Input and Condition columns carry a data type, and a null from the mapping becomes an
      // empty string.
      if (_type == ColumnType.Input || _type == ColumnType.Condition)
      {
        string dataType = typeMapping.GetType(_text);
        _dataType = dataType != null ? dataType : "";
      }
      else
      {
        _dataType = "";
      }
    }

    public ColumnType Type { get { return _type; } }
    public string Text { get { return _text; } }
    public string DataType { get { return _dataType; } }
    public bool Locked { get { return _locked; } }

    /// <summary>
    /// Input and Condition columns need both a name and a data type, while the other kinds need
    /// only a name.
    /// </summary>
    public bool IsValid
    {
      get
      {
        switch (_type)
        {
          case ColumnType.Name:
          case ColumnType.Duration:
          case ColumnType.Call:
            return !string.IsNullOrEmpty(_text);
          case ColumnType.Input:
          case ColumnType.Condition:
            return !string.IsNullOrEmpty(_text) && !string.IsNullOrEmpty(_dataType);
          case ColumnType.Expression:
            return !string.IsNullOrEmpty(_text);
          default:
            throw new InvalidOperationException(Strings.UnknownColumnType);
        }
      }
    }

    #region ITreeTableNode2 Members

    /// <summary>
    /// Nodes are flat roots with no parent or children, so the child-access methods below throw.
    /// </summary>
    public int ChildCount { get { return 0; } }
    public bool HasChildren { get { return false; } }
    public ITreeTableNode Parent { get { return null; } }

    public ITreeTableNode GetChild(int nIndex)
    {
      throw new InvalidOperationException();
    }

    public int GetIndex(ITreeTableNode node)
    {
      throw new InvalidOperationException();
    }

    public void SwapChildren(int nIndex1, int nIndex2)
    {
      throw new InvalidOperationException();
    }

    #endregion

    #region ITreeTableNode Members

    /// <summary>
    /// A locked Input or Condition column still allows its data type cell to be edited. An
    /// Expression column never allows it, and a locked Expression column allows no edit at all.
    /// </summary>
    public bool IsEditable(int nColumnIndex)
    {
      switch (_type)
      {
        case ColumnType.Input:
        case ColumnType.Condition:
          return !_locked || nColumnIndex == (int)ColumnNodeColumn.DataType;
        case ColumnType.Expression:
          return !_locked && nColumnIndex != (int)ColumnNodeColumn.DataType;
        case ColumnType.Name:
        case ColumnType.Duration:
        case ColumnType.Call:
          return false;
        default:
          throw new InvalidOperationException(Strings.UnknownColumnType);
      }
    }

    public object GetValue(int nColumnIndex)
    {
      // Column_Type yields an int flag for the type renderer, and the Name, Duration and Call
      // kinds all show as Fixed.
      switch((ColumnNodeColumn)nColumnIndex)
      {
      case ColumnNodeColumn.Column_Type:
        switch (_type)
        {
          case ColumnType.Input:
            return (int)TypeRendererFlag.Assignment;
          case ColumnType.Condition:
            return (int)TypeRendererFlag.Condition;
          case ColumnType.Expression:
            return (int)TypeRendererFlag.Expression;
          case ColumnType.Name:
          case ColumnType.Duration:
          case ColumnType.Call:
            return (int)TypeRendererFlag.Fixed;
          default:
            throw new InvalidOperationException(Strings.UnknownColumnType);
        }
      case ColumnNodeColumn.VariableName:
        return _text;
      case ColumnNodeColumn.DataType:
        switch (_type)
        {
          case ColumnType.Input:
          case ColumnType.Condition:
            return _dataType;
          case ColumnType.Expression:
          case ColumnType.Name:
          case ColumnType.Duration:
          case ColumnType.Call:
            return "";
          default:
            throw new InvalidOperationException(Strings.UnknownColumnType);
        }
      case ColumnNodeColumn.Icon:
          // The lock bitmap appears only for locked columns, and the cell is otherwise empty.
          if (_locked)
          {
            return new IconLabelTreeTableViewCellData(Resources.CmdLocked.ToBitmap(), null);
          }
          return "";
      default:
        throw new InvalidOperationException();
      }
    }

    public void SetValue(int nColumnIndex, object value)
    {
      switch ((ColumnNodeColumn)nColumnIndex)
      {
        case ColumnNodeColumn.Column_Type:
          // A locked node returns here before the change event is raised, so the view is not
          // notified.
          if (_locked) return;
          // The value is the index chosen in the type editor: 0 to 2 give Input, Condition or
          // Expression, and 3 (Fixed) is refused. Changing the kind keeps the old data type.
          switch ((int)value)
          {
            case 0:
              _type = ColumnType.Input;
              break;
            case 1:
              _type = ColumnType.Condition;
              break;
            case 2:
              _type = ColumnType.Expression;
              break;
            case 3:
              throw new InvalidOperationException(Strings.YouAreNotAllowedToChangeTheColumnTypeToFixed);
            default:
              throw new InvalidOperationException(Strings.InvalidColumnType);
          }
          break; // 0
        case ColumnNodeColumn.VariableName:
          if (_locked) return;
          _text = (string)value;
          // The lookup runs only for a non-blank name, and if no variable matches, the previous
          // data type stays.
          if (!string.IsNullOrWhiteSpace(_text))
          {
            this.GetTypeOfVariable();
          }
          break; // 1
        case ColumnNodeColumn.DataType:
          // The data type is written even when the node is locked, which matches IsEditable.
          _dataType = (string)value;
          break; // 2
        case ColumnNodeColumn.Icon:
          break; // 3
        default:
          throw new InvalidOperationException();
      }

      // to update "IsValid" checkmark in the table view
      var index = _model.Sentinel.GetIndex(this);
      // The model's Sentinel supplies this node's index for the change event.
      _model.RaiseChanged(new TreeTableModelEventArgs(null, index, this));
    }

    private void GetTypeOfVariable()
    {
      // The category lists testee variables, and its flag is true only for an Input column.
      var AI = new TesteeVariablesInputAssistentCategory(_model.Editor.GetInstanceToRead().Testee, _type == ColumnType.Input);
      var items = AI.GetItems(false, _model.Editor.ProjectHandle, Guid.Empty);
      if (items != null && items.Length > 0)
      {
        // Takes the first item whose name equals the column name exactly and copies its type. An
        // empty or null list leaves the data type unchanged.
        var found = items.FirstOrDefault(i => i.Name == _text);
        if (found != null)
        {
          _dataType = found.Type;
        }
      }
    }

    public string GetToolTipText(int nColumnIndex)
    {
      // A tooltip is shown only for locked columns, and Expression columns get a different warning
      // from variable columns.
      if (_locked)
      {
        return (_type == ColumnType.Expression) ? Strings.ColumnLockedWarning : Strings.ColumnVariableLockedWarning;
      }
      else
      {
        return null;
      }
    }

    #endregion

    #region Class Members

    /// <summary>
    /// The owning model provides the editor used for the variable lookup and receives the change
    /// notifications.
    /// </summary>
    private ColumnsModel _model;
    private ColumnType _type;
    private string _text;
    private string _dataType;
    private bool _locked;

    #endregion
  }
}

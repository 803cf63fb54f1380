using System;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
  /// <summary>
  /// This class represents a node in the tree table view that belongs to a breakpoint.
  /// </summary>
  internal class BreakpointNode : ITreeTableNode
  {
    /// <summary>The wrapped breakpoint. Not null.</summary>
    private IBP _bp;

    /// <summary>The name of the POU where the breakpoint is located. Not null.</summary>
    private string _stPOU;

    /// <summary>The position inside the POU where the breakpoint is located. Not null.</summary>
    private string _stLocation;

    /// <summary>The instance path of the breakpoint. Not null.</summary>
    private string _stInstancePath;

    /// <summary>The tasks of the breakpoint. Not null.</summary>
    private string _stTasks;

    /// <summary>The hit count condition of the breakpoint. Not null.</summary>
    private string _stCondition;

    /// <summary>The column index where the POU value is shown.</summary>
    private const int COLIDX_POU = 0;

    /// <summary>The column index where the location value is shown.</summary>
    private const int COLIDX_LOCATION = 1;

    /// <summary>The column index where the instance path value is shown.</summary>
    private const int COLIDX_INSTANCEPATH = 2;

    /// <summary>The column index where the tasks value is shown.</summary>
    private const int COLIDX_TASKS = 3;

    /// <summary>The column index where the condition value is shown.</summary>
    private const int COLIDX_CONDITION = 4;

    /// <summary>
    /// Creates an instance of the class.
    /// </summary>
    /// <param name="bp">The breakpoint that is wrapped. Must not be null.</param>
    public BreakpointNode(IBP bp)
    {
      // Every text field below is filled on every path, so none of them is ever null once the
      // constructor returns.
      if (bp == null)
      {
        throw new ArgumentNullException("bp");
      }

      _bp = bp;

      try
      {
        _stPOU = APEnvironment.ObjectMgr.GetFullName(_bp.ProjectHandle, _bp.ObjectGuid);
      }
      catch
      {
        // A POU whose name cannot be resolved still gets a row, shown as "???".
        _stPOU = "???";
      }

      try
      {
        long position;
        int length;
        // A breakpoint at the implicit return position of the POU is shown as "RETURN" instead of
        // a position text.
        if (Common.BPMgr.GetImplicitReturnPosition(_bp.ProjectHandle, _bp.ObjectGuid, out position, out length) &&
            position == _bp.Position)
        {
          _stLocation = "RETURN";
        }
        else
        {
          IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(_bp.ProjectHandle, _bp.ObjectGuid);
          Debug.Assert(obj != null);
          _stLocation = obj.Object.GetPositionText(_bp.Position);
          if (_stLocation == null)
          {
            _stLocation = "???";
          }
        }
      }
      catch
      {
        _stLocation = "???";
      }
      
      IBP6 bp6 = _bp as IBP6;
      // When the IBP6 instance path list has entries only the first one is shown; otherwise the
      // single InstancePath is used, and "Any" when that is null.
      if (bp6 != null && bp6.InstancePaths != null && bp6.InstancePaths.Any())
      {
        _stInstancePath = bp6.InstancePaths.First();
      }
      else if (bp.InstancePath != null)
      {
        _stInstancePath = bp.InstancePath;
      }
      else
      {
        _stInstancePath = "Any";
      }

      // A null task list means "Any" and an empty one means "None"; otherwise the names are
      // joined, for example { "A", "B" } gives "A, B".
      if (_bp.Tasks != null)
      {
        if (_bp.Tasks.Length > 0)
        {
          _stTasks = _bp.Tasks[0];
          for (int i = 1; i < _bp.Tasks.Length; i++)
          {
            _stTasks += ", " + _bp.Tasks[i];
          }
        }
        else
        {
          _stTasks = "None";
        }
      }
      else
      {
        _stTasks = "Any";
      }

      // Unknown hit count conditions are shown as "???" instead of throwing.
      switch (_bp.HitCountCondition)
      {
        case HitCountCondition.Always:
          _stCondition = "Always";
          break;
        case HitCountCondition.Equal:
          _stCondition = string.Format("Equal to {0}", _bp.HitCount);
          break;
        case HitCountCondition.Multiple:
          _stCondition = string.Format("Multiple of {0}", _bp.HitCount);
          break;
        case HitCountCondition.GreaterOrEqual:
          _stCondition = string.Format("Greater than or equal to {0}", _bp.HitCount);
          break;
        default:
          _stCondition = "???";
          break;
      }
    }

    /// <summary>
    /// Returns the wrapped breakpoint.
    /// </summary>
    public IBP BP
    {
      get
      {
        return _bp;
      }
    }

    #region ITreeTableNode Members

    /// <summary>
    /// Indicates whether the node has any child nodes.
    /// </summary>
    public bool HasChildren
    {
      get 
      {
        return false;
      }
    }

    /// <summary>
    /// Returns the number of child nodes this node has.
    /// </summary>
    public int ChildCount
    {
      get
      {
        return 0;
      }
    }

    /// <summary>
    /// Returns the value of the cell of the node.
    /// </summary>
    /// <param name="nColumnIndex">The zero-based index of the column.</param>
    /// <returns>The value of the cell.</returns>
    public object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case COLIDX_POU:
          // The cast result is dereferenced directly, so a breakpoint that does not implement IBP2
          // throws a NullReferenceException here.
          return new IconLabelTreeTableViewCellData((_bp as IBP2).BPImage, _stPOU);
        case COLIDX_LOCATION:
          return _stLocation;
        case COLIDX_INSTANCEPATH:
          return _stInstancePath;
        case COLIDX_TASKS:
          return _stTasks;
        case COLIDX_CONDITION:
          return _stCondition;
        default:
          throw new ArgumentOutOfRangeException("nColumnIndex");
      }
    }

    /// <summary>
    /// This method throws an exception,
    /// because this node is read-only.
    /// </summary>
    /// <param name="nColumnIndex"></param><param name="value"></param>
    public void SetValue(int nColumnIndex, object value)
    {
      throw new InvalidOperationException("This cell is read-only.");
    }

    /// <summary>
    /// Returns the zero-based index of the specified child node within the
    /// children list of this node or -1 if the specified node is no child of this node.
    /// </summary>
    /// <param name="node"></param>
    /// <returns>The result.</returns>
    public int GetIndex(ITreeTableNode node)
    {
      return -1;
    }

    /// <summary>
    /// This method does nothing,
    /// because this node has no children.
    /// </summary>
    /// <param name="nIndex1"></param><param name="nIndex2"></param>
    public void SwapChildren(int nIndex1, int nIndex2)
    {
    }

    /// <summary>
    /// This method throws an exception,
    /// because this node has no children.
    /// </summary>
    /// <param name="nIndex"></param>
    /// <returns>The result.</returns>
    public ITreeTableNode GetChild(int nIndex)
    {
      throw new ArgumentOutOfRangeException("nIndex");
    }

    /// <summary>
    /// Indicates whether the cell is editable.
    /// This method always returns <c>false</c>, because this node is read-only.
    /// </summary>
    /// <param name="nColumnIndex">The zero-based index of the column.</param>
    /// <returns>True iff the cell is editable.</returns>
    public bool IsEditable(int nColumnIndex)
    {
      return false;
    }

    /// <summary>
    /// Returns the parent node of this one.
    /// </summary>
    public ITreeTableNode Parent
    {
      get
      {
        return null;
      }
    }
    #endregion
  }
}

/*
 * Builds the tree-table model behind a check-list grid, where each check is a root-level CheckNode
 * kept both in a private list and in the underlying model, at matching indexes. The columns are
 * fixed at construction from the invariant and failure-mode flags, using shared, lazily created
 * renderers and editors for the type and failure-mode columns. Checks come either from an
 * ICheckList, turned into cell data by the CellDataGenerator visitor, or from a ready list of cell
 * data. AddNode, InsertNode and RemoveNode change both collections together. Save writes the node
 * data back in row order.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TestTableEditor.TableView;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor
{
  internal class CheckListModel : AbstractTreeTableModel
  {
    private TestTableEditor _editor;
    /// <summary>
    /// Set only from an ICheckList; the cell-data constructor leaves it at 0.
    /// </summary>
    private long _position;
    /// <summary>
    /// Mirrors the underlying model's root nodes in the same order, and Save reads only this list,
    /// so every add, insert and remove must touch both.
    /// </summary>
    private List<CheckNode> _children;

    /// <summary>
    /// Readonly because the column set built from these flags cannot change after construction.
    /// </summary>
    public readonly bool InvariantMode;
    public readonly bool FailureMode;
    public readonly bool IsGlobalInfo;

    public CheckListModel(TestTableEditor editor, ICheckList checks,
                          bool bInvariantMode, bool bFailureMode, bool bGlobalInfo)
    {
      _editor = editor;
      // The flags are assigned before AddColumns because it reads InvariantMode and FailureMode to
      // choose the columns.
      InvariantMode = bInvariantMode;
      FailureMode = bFailureMode;
      IsGlobalInfo = bGlobalInfo;
      AddColumns();

      if (checks != null) {
        _position = checks.Position;
        _children = new List<CheckNode>(checks.Count);
        CellDataGenerator cdg = CellDataGenerator.Singleton;
        foreach (ICheckValue check in checks) {
          // The check visits the shared generator, and its CellData is read right after, before
          // the next check is visited; the as-cast yields null for any other result type.
          check.Accept(cdg);
          AddNode(check.Position, cdg.CellData as CheckCellData);
        }
      }
      else {
        _children = new List<CheckNode>();
      }
    }

    public CheckListModel(TestTableEditor editor, List<CheckCellData> dataList,
                          bool bInvariantMode, bool bFailureMode, bool bGlobalInfo)
    {
      _editor = editor;
      InvariantMode = bInvariantMode;
      FailureMode = bFailureMode;
      IsGlobalInfo = bGlobalInfo;
      AddColumns();

      if (dataList != null) {
        _children = new List<CheckNode>(dataList.Count);
        foreach (CheckCellData data in dataList) {
          // Plain cell data carries no position, so every node gets 0.
          AddNode(0, data);
        }
      }
      else {
        _children = new List<CheckNode>();
      }
    }

    /// <summary>
    /// Invariant mode drops the upper-value column and names the single value column Value, and
    /// failure mode appends a last column. For example, invariant without failure gives 4 columns,
    /// and neither flag gives 5.
    /// </summary>
    private void AddColumns()
    {
      UnderlyingModel.AddColumn(Strings.Variable, System.Windows.Forms.HorizontalAlignment.Left,
                                LabelTreeTableViewRenderer.NormalString, new VariableTTVEditor(_editor, false), true);
      UnderlyingModel.AddColumn(Strings.Type, System.Windows.Forms.HorizontalAlignment.Left,
                                InvariantMode ? CheckTypeRendererInvariants : CheckTypeRenderer,
                                InvariantMode ? CheckTypeEditorInvariants : CheckTypeEditor, true);
      UnderlyingModel.AddColumn(InvariantMode ? Strings.Value : Strings.LowerValue, System.Windows.Forms.HorizontalAlignment.Left,
                                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
      if (!InvariantMode) {
        UnderlyingModel.AddColumn(Strings.UpperValue, System.Windows.Forms.HorizontalAlignment.Left,
                                  LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
      }
      UnderlyingModel.AddColumn(Strings.Precision, System.Windows.Forms.HorizontalAlignment.Left,
                                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
      if (FailureMode) {
        UnderlyingModel.AddColumn(Strings.FailureMode, System.Windows.Forms.HorizontalAlignment.Left,
                                  FailureModeRenderer, FailureModeEditor, true);
      }
    }

    internal long Position
    {
      get { return _position; }
    }

    internal TestTableEditor Editor
    {
      get { return _editor; }
    }

    /// <summary>
    /// One instance of each static renderer and editor is created on first use and shared by all
    /// models.
    /// </summary>
    static private CheckTypeTTVEditor _checkTypeEditor;

    static FixedChoiceTreeTableViewRenderer _CheckTypeRenderer;

    static FixedChoiceTreeTableViewRenderer CheckTypeRenderer
    {
      get
      {
        if (_CheckTypeRenderer == null) {
          _CheckTypeRenderer = new FixedChoiceTreeTableViewRenderer(CheckTypeHelper.CHECKTYPES_ALL);
        }
        return _CheckTypeRenderer;
      }
    }

    static CheckTypeTTVEditor CheckTypeEditor
    {
      get
      {
        if (_checkTypeEditor == null) {
          _checkTypeEditor = new CheckTypeTTVEditor(CheckTypeHelper.AllTypes);
        }
        return _checkTypeEditor;
      }
    }

    static CheckTypeTTVEditor _checkTypeEditorInvariants;

    static FixedChoiceTreeTableViewRenderer _CheckTypeRendererInvariants;

    static FixedChoiceTreeTableViewRenderer CheckTypeRendererInvariants
    {
      get
      {
        if (_CheckTypeRendererInvariants == null) {
          _CheckTypeRendererInvariants = new FixedChoiceTreeTableViewRenderer(CheckTypeHelper.CHECKTYPES_INVAR);
        }
        return _CheckTypeRendererInvariants;
      }
    }

    static CheckTypeTTVEditor CheckTypeEditorInvariants
    {
      get
      {
        if (_checkTypeEditorInvariants == null) {
          _checkTypeEditorInvariants = new CheckTypeTTVEditor(CheckTypeHelper.InvariantTypes);
        }
        return _checkTypeEditorInvariants;
      }
    }

    static FixedChoiceTreeTableViewRenderer _FailureRenderer;

    static FixedChoiceTreeTableViewRenderer FailureModeRenderer
    {
      get
      {
        if (_FailureRenderer == null) {
          _FailureRenderer = new FixedChoiceTreeTableViewRenderer(FailureModeHelper.DISP_SHORT_VALUES);
        }
        return _FailureRenderer;
      }
    }

    static FailureModeTTVEditor _FailureEditor;

    static FailureModeTTVEditor FailureModeEditor
    {
      get
      {
        if (_FailureEditor == null) {
          _FailureEditor = new FailureModeTTVEditor();
        }
        return _FailureEditor;
      }
    }

    /// <summary>
    /// Appends a blank row whose check type is Value, at position 0.
    /// </summary>
    internal void AddNodekWithoutObject()
    {
      AddNode(0L, new CheckCellData { CheckType = CheckType.Value });
    }

    internal void AddNode(long nPosition, CheckCellData data)
    {
      CheckNode node = new CheckNode(this, nPosition, data);
      _children.Add(node);
      UnderlyingModel.AddRootNode(node);
    }

    /// <summary>
    /// The same index is used for both collections so that rows stay aligned; it must lie between 0
    /// and the current row count.
    /// </summary>
    internal void InsertNode(int nIndex, long nPosition, CheckCellData data)
    {
      CheckNode node = new CheckNode(this, nPosition, data);
      _children.Insert(nIndex, node);
      UnderlyingModel.InsertRootNode(nIndex, node);
    }

    public void RemoveNode(int nIndex)
    {
      // An index out of range throws here, before either collection is changed.
      CheckNode child = _children[nIndex];
      _children.RemoveAt(nIndex);
      UnderlyingModel.RemoveRootNode(nIndex);
    }

    public void UpdateNode(int nIndex, CheckCellData data)
    {
      // The row is found through the model's sentinel root; RaiseChanged then tells views that row
      // nIndex changed so it can be redrawn.
      CheckNode child = Sentinel.GetChild(nIndex) as CheckNode;
      child.Data = data;
      RaiseChanged(new TreeTableModelEventArgs(null, nIndex, child));
    }

    internal void Save(ICheckList checks)
    {
      // The data is gathered in row order and handed over as one list to ApplyDataList.
      List<CheckCellData> data = new List<CheckCellData>(_children.Count);
      foreach (CheckNode node in _children) {
        data.Add(node.Data);
      }
      checks.ApplyDataList(data);
    }

    internal void Save(List<CheckCellData> dataList)
    {
      // The caller's list is cleared first, so afterwards it holds exactly the current rows.
      dataList.Clear();
      foreach (CheckNode node in _children) {
        dataList.Add(node.Data);
      }
    }
  }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Common;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TestTableEditor.Properties;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
  /// <summary>
  /// Tree-table model for the column settings editor. Only assignment, condition and expression
  /// columns are listed as nodes; fixed columns never appear here, and _nodes is kept in step with
  /// the root nodes of the underlying model.
  /// </summary>
  class ColumnsModel : AbstractTreeTableModel
  {
    #region Constructors

		/// <summary>
    /// Constructor of the ColumnModel that extends the AbstractTreeTableModel
    /// </summary>
    /// <param name="columns">The list of columns</param>
    public ColumnsModel(TestTableEditor editor, TableColumns columns)
    {
      this.Editor = editor;

      // The order of these AddColumn calls gives the cell indexes that ColumnNode reads through
      // ColumnNodeColumn, so a change in order must be made in both places.
      this.UnderlyingModel.AddColumn(Strings.Column_Type, HorizontalAlignment.Left, TypeRenderer, TypeEditor, true);
      this.UnderlyingModel.AddColumn(Strings.VariableName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, new VariableTTVEditor(editor, false), true);
      this.UnderlyingModel.AddColumn(Strings.DataType, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, new DataTypeTTVEditor(), true);
      this.UnderlyingModel.AddColumn("", HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
      _nodes = new List<ColumnNode>();

      var testTableObject = editor.GetInstanceToRead();
      // Locking is refreshed before the nodes are built, because each node copies Locked from its
      // column when it is constructed.
      TableColumnsUpdater.UpdateLocking(columns, testTableObject);
      IVariableTypeMapping accessor = testTableObject.VariableTypeMapping;

      foreach (TableColumn column in columns)
      {
        // Fixed columns are skipped, and any unknown column type throws so that it cannot be
        // dropped without notice.
        switch (column.Type)
        {
          case ColumnType.Input:
          case ColumnType.Condition:
          case ColumnType.Expression:
            var node = new ColumnNode(this, column, accessor);
            _nodes.Add(node);
            this.UnderlyingModel.AddRootNode(node);
            break;
          case ColumnType.Name:
          case ColumnType.Duration:
          case ColumnType.Call:
            break;
          default:
            throw new InvalidOperationException();
        }
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Saves all data in the table to a table config.
    /// </summary>
    /// <param name="columns">The table columns to update with the current data.</param>
    /// <param name="typeMapping">The the variable type mapping to update with the current data.</param>
    public void Save(TableColumns columns, IVariableTypeMapping typeMapping)
    {
      // Before the table was created, table columns contained out of the column setting and typeMapping contained the variable-type mapping.
      // Now the following "save" of the table data removes all columns from table columns, and delets the variable-type mapping.
      // But we have references to the table columns and the variable-type mapping! So, we have to use the existing references.
      columns.Clear();
      // The fixed columns are added again first, so the editable columns are saved after them in
      // the order of _nodes.
      columns.AddFixedColumns();
      typeMapping.Clear();

      // Expression columns are numbered by their order among the expression columns only. For
      // example, the sequence input, expression, condition, expression saves the two expressions
      // with indexes 0 and 1.
      int expressionIndex = 0;
      foreach (var node in _nodes)
      {
        switch (node.Type)
        {
          case ColumnType.Input:
          case ColumnType.Condition:
            columns.Add(new VariableTableColumn(node.Type, node.Text, node.Locked));
            // Only variable columns get a type mapping entry, and expressions have none. Two nodes
            // with the same name both call AddVariable for that name.
            typeMapping.AddVariable(node.Text, node.DataType);
            break;
          case ColumnType.Expression:
            columns.Add(new ExpressionTableColumn(node.Text, expressionIndex, node.Locked));
            expressionIndex++;
            break;
          case ColumnType.Name:
          case ColumnType.Duration:
          case ColumnType.Call:
            break;
          default:
            throw new InvalidOperationException();
        }
      }
    }

    /// <summary>
    /// Add a new empty column with default settings to the table.
    /// </summary>
    public void AddEmptyColumn()
    {
      ColumnNode node = new ColumnNode(this);
      _nodes.Add(node);
      this.UnderlyingModel.AddRootNode(node);
    }

    /// <summary>
    /// Insert a new empty column with default settings into the table at a given index.
    /// </summary>
    /// <param name="nIndex">Index to insert the new column.</param>
    public void InsertEmptyColumn(int nIndex)
    {
      ColumnNode node = new ColumnNode(this);
      // The index is used for both lists so that node positions match row positions. An index
      // outside 0..Count will throw.
      _nodes.Insert(nIndex, node);
      this.UnderlyingModel.InsertRootNode(nIndex, node);
    }

    /// <summary>
    /// Removes the given column unless it is locked or fixed.
    /// </summary>
    /// <param name="node">Column to remove.</param>
    public void RemoveColumn(ColumnNode node)
    {
      switch (node.Type)
      {
        case ColumnType.Input:
        case ColumnType.Condition:
        case ColumnType.Expression:
          // A locked column is left in place without any message to the caller.
          if (node.Locked)
          {
            break;
          }
          _nodes.Remove(node);
          this.UnderlyingModel.RemoveRootNode(node);
          break;
        case ColumnType.Name:
        case ColumnType.Duration:
        case ColumnType.Call:
          break;
        default:
          throw new InvalidOperationException();
      }
    }

    /// <summary>
    /// Moves the column to an a new position in the table.
    /// </summary>
    /// <param name="nOldIndex">The column index of the column to be moved.</param>
    /// <param name="nNewIndex">The new column index of the column to be moved.</param>
    /// <returns>The moved column</returns>
    private ITreeTableNode MoveColumn(int nOldIndex, int nNewIndex)
    {
      // Returns null when nothing moves, for example MoveUpColumn(0) or MoveDownColumn on the last
      // column, so callers must handle null.
      if (nOldIndex == nNewIndex || nOldIndex < 0 || nNewIndex < 0) return null;
      int nCount = _nodes.Count;
      if (nOldIndex >= nCount || nNewIndex >= nCount) return null;

      ColumnNode node = _nodes[nOldIndex];
      // The node is removed from both lists before it is inserted, so nNewIndex is taken as a
      // position in the shortened list. Moving index 0 to index 2 in [A,B,C] gives [B,C,A].
      _nodes.RemoveAt(nOldIndex);
      this.UnderlyingModel.RemoveRootNode(node);

      _nodes.Insert(nNewIndex, node);
      this.UnderlyingModel.InsertRootNode(nNewIndex, node);

      return node;
    }

    /// <summary>
    /// Swaps the given column by one to the left.
    /// </summary>
    /// <param name="nIndex">The column index to be moved.</param>
    /// <returns>The moved column</returns>
    public ITreeTableNode MoveUpColumn(int nIndex) { return MoveColumn(nIndex, nIndex - 1); }

    /// <summary>
    /// Swaps the given column by one to the right.
    /// </summary>
    /// <param name="nIndex">The column index to be moved.</param>
    /// <returns>The moved column</returns>
    public ITreeTableNode MoveDownColumn(int nIndex) { return MoveColumn(nIndex, nIndex + 1); }

    /// <summary>
    /// Moves the column to the far left in order.
    /// </summary>
    /// <param name="nIndex">The column index to be moved.</param>
    /// <returns>The moved column</returns>
    public ITreeTableNode MoveFirstColumn(int nIndex) { return MoveColumn(nIndex, 0); }

    /// <summary>
    /// Moves the column to the far right in order.
    /// </summary>
    /// <param name="nIndex">The column index to be moved.</param>
    /// <returns>The moved column</returns>
    public ITreeTableNode MoveLastColumn(int nIndex) { return MoveColumn(nIndex, _nodes.Count - 1); }

    #endregion
    
    #region Properties

    /// <summary>
    /// Gets if all column settings are valid.
    /// </summary>
    public bool IsValid
    {
      // Returns true when there are no columns at all.
      get
      {
        foreach (var node in _nodes)
        {
          if (!node.IsValid)
          {
            return false;
          }
        }
        return true;
      }
    }

    /// <summary>
    /// Gets the editor.
    /// </summary>
    internal readonly TestTableEditor Editor;

    #endregion

    #region Internals

    /// <summary>
    /// These string positions match the TypeRendererFlag values and the integers that
    /// ColumnNode.SetValue maps to types. The editor list leaves out Fixed so that it cannot be
    /// picked.
    /// </summary>
    public static readonly string[] COLUMNTYPES_RENDERER = new string[] { Strings.Assignment, Strings.Condition, Strings.Expression, Strings.Fixed };
    public static readonly string[] COLUMNTYPES_EDITOR = new string[] { Strings.Assignment, Strings.Condition, Strings.Expression };
    
    /// <summary>
    /// Created lazily once and shared by every ColumnsModel instance.
    /// </summary>
    private static ITreeTableViewRenderer TypeRenderer
    {
      get
      {
        if (s_typeRenderer == null)
        {
          s_typeRenderer = new FixedChoiceTreeTableViewRenderer(COLUMNTYPES_RENDERER);
        }
        return s_typeRenderer;
      }
    }

    private static ITreeTableViewEditor TypeEditor
    {
      get
      {
        if (s_typeEditor == null)
        {
          s_typeEditor = new FixedChoiceTreeTableViewEditor(COLUMNTYPES_EDITOR);
        }
        return s_typeEditor;
      }
    }

    private static ITreeTableViewRenderer s_typeRenderer = null;
    private static ITreeTableViewEditor s_typeEditor = null;

    private List<ColumnNode> _nodes;

    #endregion
  }
}

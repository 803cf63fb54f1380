/*
 * Builds and maintains the tree-table model behind the test table editor: TableModel turns the
 * readable test table into columns and root nodes, and the node classes build their own children
 * lazily from the same table. Nodes are registered by element position in a map that the Add,
 * Insert, Remove and Update methods use to find the node an edit applies to. Each child list built
 * here ends with a virtual placeholder node, and appended nodes go in before it. Column
 * definitions in TableColumns are mirrored into the underlying view model in the same order, so
 * one column index serves both.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestTableObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Language;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
    /// <summary>
    /// Root of the tree-table model; its own position is the table's position, so a parent position
    /// equal to it means "top level".
    /// </summary>
    internal class TableModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Source of the readable and modifiable table instances that every node reads through.
        /// </summary>
        private TestTableEditor _editor;
        /// <summary>
        /// Column definitions, kept in the same order as the columns added to UnderlyingModel.
        /// </summary>
        private TableColumns _columns;
        /// <summary>
        /// Top-level nodes in display order; the last entry is the virtual test case node.
        /// </summary>
        private List<ITreeTableNode> _children;
        /// <summary>
        /// Position of the table itself, compared with parent positions to tell root-level edits
        /// from nested ones.
        /// </summary>
        private long _position;
        /// <summary>
        /// Lookup from element position to its loaded node; only nodes that have been created and
        /// subscribed can be found here.
        /// </summary>
        private Dictionary<long, AbstractNode> _posToNode = new Dictionary<long, AbstractNode>();

        /// <summary>
        /// Builds columns from scratch: fixed columns first, then those found by scanning the
        /// table, then the stored options for this object, before the view columns and nodes are
        /// created.
        /// </summary>
        public TableModel(TestTableEditor editor)
        {
            _editor = editor;
            _columns = TableColumns.CreateWithFixedColumns();
            var readOnlyTable = editor.GetInstanceToRead();
            _position = readOnlyTable.Position;
            _columns.ScanTable(readOnlyTable);
            _columns.LoadFromOptions(editor.ObjectGuid);
            AddColumnsAndCreateModel(readOnlyTable);
        }

        /// <summary>
        /// Reuses a prepared column set instead of scanning the table again; null is rejected
        /// because every later column lookup goes through it.
        /// </summary>
        public TableModel(TestTableEditor editor, TableColumns columns)
        {
            if (columns == null)
                throw new ArgumentNullException("columns");
            _editor = editor;
            _columns = columns;
            var readOnlyTable = _editor.GetInstanceToRead();
            _position = readOnlyTable.Position;
            AddColumnsAndCreateModel(readOnlyTable);
        }

        /// <summary>
        /// Creates one view column per definition, then one root node per top-level element,
        /// subscribing each so it can be found by position.
        /// </summary>
        private void AddColumnsAndCreateModel(ITestTableObject table)
        {
            AbstractNode child;
            foreach (TableColumn column in _columns)
            {
                AddOrInsertColumnToTTV(column);
            }
            // The capacity is the element count; the virtual node added at the end makes the list
            // one longer.
            _children = new List<ITreeTableNode>(table.Count);
            foreach (ITestCaseOrGroup tcOrGroup in table)
            {
                // Groups are tested first; an element that is neither a group nor a test case
                // stops model creation with an exception.
                if (tcOrGroup is ITestCaseGroup)
                    child = new TestCaseGroupNode(this, null, ((ITestCaseGroup)tcOrGroup));
                else if (tcOrGroup is ITestCase)
                    child = new TestCaseNode(this, null, ((ITestCase)tcOrGroup));
                else
                    throw new InvalidOperationException(Strings.UnknownTypeOfElementInTestTable);
                _children.Add(child);
                SubscribeNode(child);
                UnderlyingModel.AddRootNode(child);
            }
            // The trailing virtual node is added to the view but not to the position map, so
            // lookups by position never return it.
            child = new VirtualTestCaseNode(this, null);
            _children.Add(child);
            UnderlyingModel.AddRootNode(child);
        }

        /// <summary>
        /// Chooses a renderer and editor pair by column type and adds the column to the view; a
        /// negative nIndex appends it, any other value inserts at that index.
        /// </summary>
        private void AddOrInsertColumnToTTV(TableColumn column, int nIndex = -1)
        {
            ITreeTableViewRenderer renderer;
            ITreeTableViewEditor editor;
            // An unknown column type throws before anything is added to the view.
            switch (column.Type)
            {
                case ColumnType.Name:
                    renderer = IconTextTTVRenderer.Singleton;
                    editor = TextTTVEditor.Singleton;
                    break;
                case ColumnType.Input:
                    // Input columns for variables whose mapped type is BOOL or BIT, compared
                    // case-insensitively, get the boolean renderer and assignment editor; a null
                    // or other type falls to the general input pair.
                    string type = _editor.GetInstanceToRead().VariableTypeMapping.GetType(((VariableTableColumn)column).Variable);
                    if (type != null && (type.Equals("BOOL", StringComparison.InvariantCultureIgnoreCase) || type.Equals("BIT", StringComparison.InvariantCultureIgnoreCase)))
                    {
                        renderer = BoolTTVRenderer.Singleton;
                        editor = BoolAssignTTVEditor.Singleton;
                    }
                    else
                    {
                        renderer = InputTTVRenderer.Singleton;
                        editor = InputTTVEditor.Singleton;
                    }
                    break;
                case ColumnType.Condition:
                    // Condition columns make the same BOOL/BIT choice, using the boolean compare
                    // editor instead of the assignment editor.
                    string type2 = _editor.GetInstanceToRead().VariableTypeMapping.GetType(((VariableTableColumn)column).Variable);
                    if (type2 != null && (type2.Equals("BOOL", StringComparison.InvariantCultureIgnoreCase) || type2.Equals("BIT", StringComparison.InvariantCultureIgnoreCase)))
                    {
                        renderer = BoolTTVRenderer.Singleton;
                        editor = BoolCompareTTVEditor.Singleton;
                    }
                    else
                    {
                        renderer = CheckTTVRenderer.Singleton;
                        editor = CheckTTVEditor.Singleton;
                    }
                    break;
                case ColumnType.Duration:
                    renderer = DurationTTVRenderer.Singleton;
                    editor = DurationTTVEditor.Singleton;
                    break;
                case ColumnType.Call:
                    renderer = CallTTVRenderer.Singleton;
                    editor = CheckBoxTreeTableViewEditor.CheckBox;
                    break;
                case ColumnType.Expression:
                    renderer = CheckTTVRenderer.Singleton;
                    editor = CheckExpressionTTVEditor.Singleton;
                    break;
                default:
                    throw new InvalidOperationException(Strings.UnknownColumnType);
            }
            // The column is always editable in the view; whether a given cell accepts edits is
            // decided by each node's IsEditable.
            if (nIndex >= 0)
                UnderlyingModel.InsertColumn(nIndex, column.Name, HorizontalAlignment.Left, renderer, editor, true);
            else
                UnderlyingModel.AddColumn(column.Name, HorizontalAlignment.Left, renderer, editor, true);
        }

        internal TableColumns Columns { get { return _columns; } }

        internal TestTableEditor Editor { get { return _editor; } }

        internal long Position { get { return _position; } }

        /// <summary>
        /// nParentPos must belong to a subscribed test case node; otherwise the cast yields null
        /// and the call throws NullReferenceException.
        /// </summary>
        internal TestStepNode AddTestStep(long nParentPos, ITestStep step)
        {
            return (GetSubscribedNode(nParentPos) as TestCaseNode).AddTestStep(step);
        }

        /// <summary>
        /// At root level the node is inserted just before the virtual node; with three test cases
        /// plus the virtual node, Count is 4 and the new node goes to index 3.
        /// </summary>
        internal TestCaseNode AddTestCase(long nParentPos, ITestCase testCase)
        {
            if (nParentPos == _position)
            {
                TestCaseNode newNode = new TestCaseNode(this, null, testCase);
                // Count - 1 keeps the virtual node as the last root entry.
                int index = _children.Count - 1;
                _children.Insert(index, newNode);
                SubscribeNode(newNode);
                UnderlyingModel.InsertRootNode(index, newNode);
                return newNode;
            }
            else
                return (GetSubscribedNode(nParentPos) as TestCaseGroupNode).AddTestCase(testCase);
        }

        /// <summary>
        /// Same placement rule as AddTestCase, for groups; nested parents must be subscribed group
        /// nodes.
        /// </summary>
        internal TestCaseGroupNode AddTestCaseGroup(long nParentPos, ITestCaseGroup group)
        {
            if (nParentPos == _position)
            {
                TestCaseGroupNode newNode = new TestCaseGroupNode(this, null, group);
                int index = _children.Count - 1;
                _children.Insert(index, newNode);
                SubscribeNode(newNode);
                UnderlyingModel.InsertRootNode(index, newNode);
                return newNode;
            }
            else
                return (GetSubscribedNode(nParentPos) as TestCaseGroupNode).AddTestCaseGroup(group);
        }

        /// <summary>
        /// Inserts at an explicit index, which the caller must keep within the current list; at
        /// root level the same index is used for _children and the view.
        /// </summary>
        internal TestCaseGroupNode InsertTestCaseGroup(long nParentPos, int nIndex, ITestCaseGroup group)
        {
            if (nParentPos == _position)
            {
                TestCaseGroupNode newNode = new TestCaseGroupNode(this, null, group);
                _children.Insert(nIndex, newNode);
                SubscribeNode(newNode);
                UnderlyingModel.InsertRootNode(nIndex, newNode);
                return newNode;
            }
            else
                return (GetSubscribedNode(nParentPos) as TestCaseGroupNode).InsertTestCaseGroup(nIndex, group);
        }

        internal TestCaseNode InsertTestCase(long nParentPos, int nIndex, ITestCase testCase)
        {
            if (nParentPos == _position)
            {
                TestCaseNode newNode = new TestCaseNode(this, null, testCase);
                _children.Insert(nIndex, newNode);
                SubscribeNode(newNode);
                UnderlyingModel.InsertRootNode(nIndex, newNode);
                return newNode;
            }
            else
                return (GetSubscribedNode(nParentPos) as TestCaseGroupNode).InsertTestCase(nIndex, testCase);
        }

        /// <summary>
        /// nParentPos must be a subscribed test case node; unlike the other insert methods no node
        /// is returned.
        /// </summary>
        internal void InsertTestStep(long nParentPos, int nIndex, ITestStep step)
        {
            (GetSubscribedNode(nParentPos) as TestCaseNode).InsertTestStep(nIndex, step);
        }

        /// <summary>
        /// Unknown positions are ignored; nested nodes are removed through their parent, root nodes
        /// directly from _children, the map and the view.
        /// </summary>
        internal void RemoveElement(long nPosition)
        {
            var node = GetSubscribedNode(nPosition);
            if (node != null)
            {
                var parent = node.Parent;
                if (parent != null)
                {
                    // Parents of removable nodes are always nodes with children, so RemoveChild
                    // there unsubscribes the node and raises the removed event.
                    var parentWithChildren = parent as AbstractNodeWithChildren;
                    var nIndex = parentWithChildren.GetIndex(node);
                    parentWithChildren.RemoveChild(nIndex);
                }
                else
                {
                    _children.Remove(node);
                    UnsubscribeNode(node);
                    UnderlyingModel.RemoveRootNode(node);
                }
            }
        }

        /// <summary>
        /// Refreshes the cached display data of a loaded node and tells the view which row changed,
        /// located in its parent or in the root list.
        /// </summary>
        internal void UpdateElement(long nPosition)
        {
            var node = GetSubscribedNode(nPosition);
            if (node != null)
            {
                node.ReloadData();
                var parent = node.Parent;
                // Root nodes have no parent, so their row index comes from _children instead.
                var index = parent != null ? parent.GetIndex(node) : _children.IndexOf(node);
                UnderlyingModel.RaiseChanged(new TreeTableModelEventArgs(parent, index, node));
            }
        }

        /// <summary>
        /// Appends to both the definitions and the view so the two column lists stay aligned.
        /// </summary>
        internal void AddColumn(TableColumn column)
        {
            _columns.Add(column);
            AddOrInsertColumnToTTV(column);
        }

        /// <summary>
        /// The same index is used in both lists, which keeps them aligned as long as they were
        /// aligned before.
        /// </summary>
        internal void InsertColumn(int nIndex, TableColumn column)
        {
            _columns.Insert(nIndex, column);
            AddOrInsertColumnToTTV(column, nIndex);
        }

        /// <summary>
        /// Fixed columns cannot be removed; other columns are located in the definition list and
        /// that index is removed from the view too.
        /// </summary>
        internal void RemoveColumn(TableColumn column)
        {
            if (column is FixedTableColumn)
            {
                throw new ArgumentException(Strings.FixedColumnCanTBeRemoved);
            }
            // A column not in the list gives -1, and RemoveAt then throws
            // ArgumentOutOfRangeException.
            int index = _columns.IndexOf(column);
            _columns.RemoveAt(index);
            UnderlyingModel.RemoveColumn(index);
        }

        internal bool ContainsColumn(TableColumn column)
        {
            return _columns.Contains(column);
        }

        /// <summary>
        /// Returns null for positions that were never subscribed or were unsubscribed.
        /// </summary>
        internal AbstractNode GetSubscribedNode(long nPosition)
        {
            AbstractNode foundNode;
            if (_posToNode.TryGetValue(nPosition, out foundNode))
                return foundNode;
            else
                return null;
        }

        /// <summary>
        /// A position already in the map is left as is, so the first node registered for a position
        /// keeps it.
        /// </summary>
        internal void SubscribeNode(AbstractNode node)
        {
            if (!_posToNode.ContainsKey(node.Position))
                _posToNode.Add(node.Position, node);
        }

        /// <summary>
        /// Removing a position that is not present is a no-op.
        /// </summary>
        internal void UnsubscribeNode(AbstractNode node)
        {
            _posToNode.Remove(node.Position);
        }

        /// <summary>
        /// Maps a sub-element of a test step to its column: assignments to input columns, variable
        /// checks to condition columns, durations to the duration column; returns -1 for a null
        /// step or other element kinds.
        /// </summary>
        internal int FindColumnIndex(ITestStep step, ITestTableElement subElement)
        {
            if (step != null)
            {
                if (subElement is IAssignment)
                {
                    return _columns.IndexOfInput(((IAssignment)subElement).Variable);
                }
                else if (subElement is ICheckVariable)
                {
                    return _columns.IndexOfCondition(((ICheckVariable)subElement).Variable);
                }
                else if (subElement is ICheckExpression)
                {
                    // Expression columns are matched by order, not by variable: the third entry of
                    // step.Conditions is index 2 and is looked up as IndexOfExpression(2).
                    int nCheckIndex = step.Conditions.IndexOf((ICheck)(ICheckExpression)subElement);
                    return _columns.IndexOfExpression(nCheckIndex);
                }
                else if (subElement is ITestStepDuration)
                {
                    return _columns.IndexOf(ColumnType.Duration);
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// Common base for tree rows; a node stores only its element position and reads the element
    /// from the editor's table on demand.
    /// </summary>
    internal abstract class AbstractNode : ITreeTableNode2
    {
        protected TableModel _model;
        protected ITreeTableNode _parent;
        /// <summary>
        /// Key into both the test table and TableModel's position map.
        /// </summary>
        protected long _position;

        public AbstractNode(TableModel model, ITreeTableNode parent, long nPosition)
        {
            _model = model;
            _parent = parent;
            _position = nPosition;
        }

        public ITreeTableNode Parent { get { return _parent; } }

        public abstract int ChildCount { get; }

        public abstract bool HasChildren { get; }

        public abstract ITreeTableNode GetChild(int nIndex);

        public abstract int GetIndex(ITreeTableNode node);

        public abstract string GetToolTipText(int nColumnIndex);

        public abstract object GetValue(int nColumnIndex);

        public abstract bool IsEditable(int nColumnIndex);

        public abstract void SetValue(int nColumnIndex, object value);

        public abstract void SwapChildren(int nIndex1, int nIndex2);

        public long Position { get { return _position; } }

        internal TableModel Model { get { return _model; } }

        /// <summary>
        /// Fetched from the read instance on every access, so it reflects the table's current state
        /// rather than a copy held by the node.
        /// </summary>
        public ITestTableElement ReadableElement
        {
            get { return _model.Editor.GetInstanceToRead().GetElement(_position); }
        }

        /// <summary>
        /// Returns null when the editor provides no modifiable instance, which callers use to skip
        /// an edit.
        /// </summary>
        public ITestTableElement WritableElement
        {
            get
            {
                var table = _model.Editor.GetInstanceToModify();
                if (table == null) return null;
                return table.GetElement(_position);
            }
        }

        /// <summary>
        /// Re-reads cached display values from the readable element; TableModel.UpdateElement calls
        /// it before raising the changed event.
        /// </summary>
        public abstract void ReloadData();
    }

    /// <summary>
    /// Node whose children are built only when first requested, so large tables load rows only as
    /// they are expanded or read.
    /// </summary>
    internal abstract class AbstractNodeWithChildren : AbstractNode
    {
        /// <summary>
        /// LoadChildren runs once, on first access to Value; later structural edits change this
        /// list in place.
        /// </summary>
        protected Lazy<List<ITreeTableNode>> _children;
        /// <summary>
        /// Set by subclass constructors and refreshed after each insert or removal, so it can be
        /// answered without loading children.
        /// </summary>
        protected bool _hasChildren;

        public AbstractNodeWithChildren(TableModel model, ITreeTableNode parent, long nPosition)
            : base(model, parent, nPosition)
        {
            // Any of ChildCount, GetChild, GetIndex or the edit methods may trigger the load.
            _children = new Lazy<List<ITreeTableNode>>(() =>
            {
                return LoadChildren();
            });
        }

        public override bool HasChildren { get { return _hasChildren; } }

        public override int ChildCount
        {
            get { return _children.Value.Count; }
        }

        protected abstract List<ITreeTableNode> LoadChildren();

        public override ITreeTableNode GetChild(int nIndex)
        {
            return _children.Value[nIndex];
        }

        public override int GetIndex(ITreeTableNode node)
        {
            return _children.Value.IndexOf(node);
        }

        /// <summary>
        /// Inserts a new child and raises the inserted event; nIndex must be valid for the list.
        /// </summary>
        protected void InsertChild(int nIndex, AbstractNode node)
        {
            // If the list is loaded, the new node is placed and subscribed directly.
            if (_children.IsValueCreated)
            {
                _children.Value.Insert(nIndex, node);
                _model.SubscribeNode(node);
                _hasChildren = (_children.Value.Count > 0);
            }
            else
            {
                // If not, reading Value runs LoadChildren on the current readable table, which
                // subscribes its nodes, and the node found at nIndex in that fresh list is the one
                // reported as inserted.
                node = _children.Value[nIndex] as AbstractNode;
            }
            // The event is raised in both cases so the view learns of the new row.
            _model.RaiseInserted(new TreeTableModelEventArgs(this, nIndex, node));
        }

        /// <summary>
        /// Appends a child before a trailing virtual node, or at the end if there is none, and
        /// reports the index it actually used.
        /// </summary>
        protected void AddChild(AbstractNode node)
        {
            if (_children.IsValueCreated)
            {
                //if there is a "virtual" node as last child, add it before.
                int nIndex = _children.Value.FindIndex((ITreeTableNode c) => { return c is VirtualAbstractNode; });
                if (nIndex >= 0)
                {
                    _children.Value.Insert(nIndex, node);
                }
                else
                {
                    nIndex = _children.Value.Count;
                    _children.Value.Add(node);
                }
                // Subscribed only here, in the loaded case; an unloaded list picks up the element
                // when it is first built.
                _model.SubscribeNode(node);
                _hasChildren = (_children.Value.Count > 0);
                _model.RaiseInserted(new TreeTableModelEventArgs(this, nIndex, node));
            }
            //else do nothing, because children weren't loaded at all
        }

        /// <summary>
        /// Removes the child at nIndex, drops it from the position map and raises the removed event
        /// with the old index.
        /// </summary>
        internal virtual void RemoveChild(int nIndex)
        {
            AbstractNode removedChild = _children.Value[nIndex] as AbstractNode;
            _children.Value.RemoveAt(nIndex);
            _model.UnsubscribeNode(removedChild);
            _hasChildren = (_children.Value.Count > 0);
            _model.RaiseRemoved(new TreeTableModelEventArgs(this, nIndex, removedChild));
        }
    }

    /// <summary>
    /// Marker base for placeholder rows; AddChild searches for this type to keep new nodes ahead of
    /// the placeholder.
    /// </summary>
    internal abstract class VirtualAbstractNode : AbstractNode
    {
        public VirtualAbstractNode(TableModel model, ITreeTableNode parent, long nPosition)
            : base(model, parent, nPosition)
        {
        }
    }
    /// <summary>
    /// Shared row behaviour for test cases and groups: only the name cell is shown and editable,
    /// and a tooltip summarises the element's settings.
    /// </summary>
    internal abstract class TestCaseOrGroupNode : AbstractNodeWithChildren
    {
        /// <summary>
        /// Name cell value shown with the row's icon; the same instance is returned by GetValue and
        /// refreshed by LoadData.
        /// </summary>
        private ImageValueCellData _name;
        private string _description;
        private string _categories;
        private int _initCount;
        private int _forceCount;
        private int _invariantCount;
        private string _timeout;
        private string _comment;

        /// <summary>
        /// The position is taken from the element, and the icon is chosen by the subclass.
        /// </summary>
        public TestCaseOrGroupNode(TableModel model, ITreeTableNode parent, ITestCaseOrGroup tcog, Image image)
            : base(model, parent, tcog.Position)
        {
            _name = new ImageValueCellData();
            _name.Image = image;
            LoadData(tcog);
        }

        /// <summary>
        /// Copies display values out of the element so rendering does not query the table; a null
        /// name becomes an empty string.
        /// </summary>
        private void LoadData(ITestCaseOrGroup tcog)
        {
            _name.Value = tcog.Name ?? "";
            _description = tcog.Comment;
            // Categories are shown as one string, e.g. "a, b" for two categories.
            _categories = string.Join(", ", tcog.Categories);
            _initCount = tcog.Initialization.Count;
            _forceCount = tcog.Forces.Count;
            _invariantCount = tcog.Invariants.Count;
            _timeout = tcog.Timeout;
            _comment = tcog.Comment;
        }

        /// <summary>
        /// Looks the column type up by index in the model's column list, so the index must be one
        /// of its columns.
        /// </summary>
        public override object GetValue(int nColumnIndex)
        {
            switch (_model.Columns[nColumnIndex].Type)
            {
                case ColumnType.Name:
                    return _name;
                case ColumnType.Call:
                    return false;
                case ColumnType.Input:
                case ColumnType.Condition:
                case ColumnType.Duration:
                case ColumnType.Expression:
                    return "";
                default:
                    throw new InvalidOperationException(Strings.NoColumnForThatIndex);
            }
        }

        /// <summary>
        /// Only the name column is editable; every other column type returns false.
        /// </summary>
        public override bool IsEditable(int nColumnIndex)
        {
            if (_model.Columns[nColumnIndex].Type == ColumnType.Name)
                return true;
            else
                return false;
        }

        /// <summary>
        /// value must be non-null and, for the name column, an ImageValueCellData, otherwise the
        /// cast yields null and reading its Value throws.
        /// </summary>
        public override void SetValue(int nColumnIndex, object value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            // When no modifiable table is available the edit is silently dropped.
            var writeTCOG = WritableElement as ITestCaseOrGroup;
            if (writeTCOG != null)
            {
                TestTableEditor editor = _model.Editor;
                IUndoableAction action;
                if (_model.Columns[nColumnIndex].Type == ColumnType.Name)
                {
                    var img = value as ImageValueCellData;
                    action = new SetNameAction(editor, writeTCOG.Position, img.Value);
                }
                else
                    throw new InvalidOperationException(Strings.ColumnIsNotEditable);
                // The action is applied first and then recorded, so the undo manager only holds
                // actions that have already run.
                action.Redo();
                editor.UndoManager.AddAction(action);
            }
        }

        /// <summary>
        /// Reordering children is not offered for cases and groups.
        /// </summary>
        public override void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// For the name column builds a multi-line tooltip with timeout, categories and the counts
        /// of initializations, forces and invariants; other known columns have no tooltip.
        /// </summary>
        public override string GetToolTipText(int nColumnIndex)
        {
            switch (_model.Columns[nColumnIndex].Type)
            {
                case ColumnType.Name:
                    System.Text.StringBuilder description = new System.Text.StringBuilder();
                    description.AppendLine(string.Format(Strings.Timeout0, _timeout));
                    description.AppendLine(string.Format(Strings.Categories0, _categories));
                    description.AppendLine(string.Format(Strings.InitsForcesInvariants012, _initCount, _forceCount, _invariantCount));
                    // The comment block is appended only when a comment exists.
                    if (!string.IsNullOrEmpty(_comment))
                    {
                        description.AppendLine(Strings.Comment);
                        description.AppendLine(_comment);
                    }
                    return description.ToString();
                case ColumnType.Call:
                case ColumnType.Input:
                case ColumnType.Condition:
                case ColumnType.Duration:
                case ColumnType.Expression:
                    return null;
                default:
                    throw new InvalidOperationException(Strings.NoColumnForThatIndex);
            }
        }

        /// <summary>
        /// ReadableElement must still resolve to a test case or group at this position, or LoadData
        /// receives null.
        /// </summary>
        public override void ReloadData()
        {
            var teCaOrGr = ReadableElement as ITestCaseOrGroup;
            LoadData(teCaOrGr);
        }
    }

    /// <summary>
    /// Group row; its children are nested groups and test cases.
    /// </summary>
    internal class TestCaseGroupNode : TestCaseOrGroupNode
    {
        public TestCaseGroupNode(TableModel model, ITreeTableNode parent, ITestCaseGroup group)
            : base(model, parent, group, Images.TestCaseGroup.Value)
        {
            // Reported as having children before they are loaded, since the list always gains at
            // least the virtual node.
            _hasChildren = true;
        }

        /// <summary>
        /// Builds child nodes in table order, subscribing each, and ends the list with an
        /// unsubscribed virtual test case node.
        /// </summary>
        protected override List<ITreeTableNode> LoadChildren()
        {
            var teGRead = ReadableElement as ITestCaseGroup;
            AbstractNode child;
            var children = new List<ITreeTableNode>(teGRead.Count);
            foreach (ITestCaseOrGroup tcOrGroup in teGRead)
            {
                if (tcOrGroup is ITestCaseGroup)
                    child = new TestCaseGroupNode(_model, this, ((ITestCaseGroup)tcOrGroup));
                else if (tcOrGroup is ITestCase)
                    child = new TestCaseNode(_model, this, ((ITestCase)tcOrGroup));
                else
                    throw new InvalidOperationException(Strings.UnknownTypeOfElementInTestCaseGroup);
                children.Add(child);
                _model.SubscribeNode(child);
            }
            // The virtual node keeps the same trailing position as at root level, so AddChild
            // inserts before it.
            child = new VirtualTestCaseNode(_model, this);
            children.Add(child);
            return children;
        }

        /// <summary>
        /// Used by TableModel for nested inserts; the new node's parent is this group.
        /// </summary>
        internal TestCaseGroupNode InsertTestCaseGroup(int nIndex, ITestCaseGroup group)
        {
            var child = new TestCaseGroupNode(_model, this, group);
            InsertChild(nIndex, child);
            return child;
        }

        internal TestCaseNode InsertTestCase(int nIndex, ITestCase testCase)
        {
            var child = new TestCaseNode(_model, this, testCase);
            InsertChild(nIndex, child);
            return child;
        }

        /// <summary>
        /// Appends through AddChild; if the children are not loaded yet the node is returned but
        /// not placed or subscribed.
        /// </summary>
        internal TestCaseGroupNode AddTestCaseGroup(ITestCaseGroup group)
        {
            var child = new TestCaseGroupNode(_model, this, group);
            AddChild(child);
            return child;
        }

        internal TestCaseNode AddTestCase(ITestCase testCase)
        {
            var child = new TestCaseNode(_model, this, testCase);
            AddChild(child);
            return child;
        }
    }

    /// <summary>
    /// Test case row; its children are test steps followed by a virtual test step node.
    /// </summary>
    internal class TestCaseNode : TestCaseOrGroupNode
    {
        /// <summary>
        /// Cached test case type, refreshed by ReloadData together with the base display data.
        /// </summary>
        private TestCaseType _type;

        public TestCaseNode(TableModel model, ITreeTableNode parent, ITestCase testCase)
            : base(model, parent, testCase, Images.TestCase.Value)
        {
            _hasChildren = true;
            _type = testCase.TestCaseType;
        }

        /// <summary>
        /// Uses the shared tooltip unchanged.
        /// </summary>
        public override string GetToolTipText(int nColumnIndex)
        {
            return base.GetToolTipText(nColumnIndex);
        }

        /// <summary>
        /// Creates a subscribed TestStepNode per step in table order and appends a virtual step
        /// node last.
        /// </summary>
        protected override List<ITreeTableNode> LoadChildren()
        {
            var teCRead = ReadableElement as ITestCase;
            AbstractNode child;
            var children = new List<ITreeTableNode>(teCRead.Teststeps.Count);
            foreach (ITestStep step in teCRead.Teststeps)
            {
                child = new TestStepNode(_model, this, step);
                children.Add(child);
                _model.SubscribeNode(child);
            }
            // The virtual step node stays last, which AddChild relies on when appending steps.
            child = new VirtualTestStepNode(_model, this);
            children.Add(child);
            return children;
        }

        /// <summary>
        /// After the insert, every later sibling, including the virtual node, is reported as
        /// changed so the view redraws rows that shifted down.
        /// </summary>
        internal void InsertTestStep(int nIndex, ITestStep step)
        {
            var child = new TestStepNode(_model, this, step);
            InsertChild(nIndex, child);
            // Starts one past the inserted row, since that row was already reported as inserted.
            for (int i = nIndex + 1; i < _children.Value.Count; i++)
            {
                var node = _children.Value[i];
                _model.RaiseChanged(new TreeTableModelEventArgs(this, i, node));
            }
        }

        internal TestStepNode AddTestStep(ITestStep step)
        {
            var child = new TestStepNode(_model, this, step);
            AddChild(child);
            return child;
        }

        /// <summary>
        /// Removal is followed by change events for the rows that moved up.
        /// </summary>
        internal override void RemoveChild(int nIndex)
        {
            base.RemoveChild(nIndex);
            // With four children, removing index 1 leaves three, and changed events go to indices
            // 1 and 2.
            for (int i = nIndex; i < _children.Value.Count; i++)
            {
                var node = _children.Value[i];
                _model.RaiseChanged(new TreeTableModelEventArgs(this, i, node));
            }
        }

        /// <summary>
        /// Refreshes the shared fields first, then the test case type from the same readable
        /// element.
        /// </summary>
        public override void ReloadData()
        {
            base.ReloadData();
            var teCaRead = ReadableElement as ITestCase;
            _type = teCaRead.TestCaseType;
        }
    }
}

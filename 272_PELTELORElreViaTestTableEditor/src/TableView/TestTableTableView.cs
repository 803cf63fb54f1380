/*
 * Shows a test table as an editable tree-table of groups, cases and steps, with a toolbar,
 * clipboard, delete and drag-and-drop support. After Initialize links it to the owning editor,
 * each Reloading or ObjectSet event replaces the tree-table's model with a new TableModel built
 * from that editor and recomputes the toolbar. Edits are built as undoable actions that address
 * elements by position; each is run with Redo and then handed to the editor's undo manager, and
 * paste and drop wrap their actions in one compound action. The Notifications methods push
 * structural changes into the model and expand the affected nodes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TestTableObject;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
	/// <summary>
	/// Links the control to a page inside a compiled HTML help file.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_obj_testtable_tabular_editor.htm")]
	public class TestTableTableView : UserControl
	{
		#region Construction
		/// <summary>
		/// Owning editor, set once by Initialize. Every action, instance access and undo manager
		/// call goes through it, so none of the editing members may run before Initialize.
		/// </summary>
		private TestTableEditor _parent;


		public TestTableTableView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Trace.Assert fails on a second call or a null editor, so the control is bound to exactly
		/// one editor for its lifetime.
		/// </summary>
		internal void Initialize(TestTableEditor parent)
		{
			Trace.Assert(_parent == null && parent != null);
			_parent = parent;
			_parent.Reloading += EditorReloading;
			_parent.ObjectSet += EditorObjectSet;
		}

		void EditorObjectSet(object sender, ObjectEventArgs e)
		{
			// The toolbar is refreshed after the new model is assigned, because the Remove check
			// reads the selection through Model.Columns.
			_treeTableView.Model = new TableModel(_parent); // updates table
			UpdateToolBar();
		}

		void EditorReloading(object sender, EventArgs e)
		{
			// Same rebuild as EditorObjectSet.
			_treeTableView.Model = new TableModel(_parent); // updates table
			UpdateToolBar();
		}
		#endregion

		#region Selection
		#region SelectionChanged/UpdateToolBar
		private void _treeTableView_SelectionChanged(object sender, EventArgs e)
		{
			UpdateToolBar();
		}

		/// <summary>
		/// Add and insert buttons take their state from the command framework, while Remove is
		/// decided here from the selection.
		/// </summary>
		private void UpdateToolBar()
		{
			_tsbAddGroup.Enabled = CommandHelper.IsCommandEnabled(AddTestCaseGroupCommand.CommandGuid);
			_tsbAddCase.Enabled = CommandHelper.IsCommandEnabled(AddTestCaseCommand.CommandGuid);
			_tsbAddStep.Enabled = CommandHelper.IsCommandEnabled(AddTestStepCommand.CommandGuid);
			_tsbInsertGroup.Enabled = CommandHelper.IsCommandEnabled(InsertTestCaseGroupCommand.CommandGuid);
			_tsbInsertCase.Enabled = CommandHelper.IsCommandEnabled(InsertTestCaseCommand.CommandGuid);
			_tsbInsertStep.Enabled = CommandHelper.IsCommandEnabled(InsertTestStepCommand.CommandGuid);

			TableColumn columnIfSingleCell;
			AbstractNode node = GetSelectedNode(out columnIfSingleCell);
			// GetSelectedNode returns null unless exactly one row is selected. A focused
			// single-selectable cell also disables Remove, and other node kinds such as
			// VirtualTestStepNode never enable it.
			_tsbRemove.Enabled = node != null && columnIfSingleCell == null
				&& (node is TestStepNode || node is TestCaseNode || node is TestCaseOrGroupNode);
		}
		#endregion

		#region Position
		/// <summary>
		/// Maps a position to the nearest enclosing step or case/group and expands its ancestors.
		/// For a step, the row is selected and the cell matching the hit sub-element is focused;
		/// for a case or group, column 0 is focused. If no main element is found, the selection is
		/// left unchanged.
		/// </summary>
		internal void Select(long nPosition, int nLength)
		{
			ITestTableElement subElement;
			ITestTableElement mainElement = FindMainElementAndExpandNodes(nPosition, out subElement);

			if(mainElement != null) {
				AbstractNode node = Model.GetSubscribedNode(mainElement.Position);

				if(mainElement is ITestStep) {
					_treeTableView.DeselectAll();
					// A negative index means no column matches the sub-element, so only the row
					// gets selected.
					int columnIndex = Model.FindColumnIndex(mainElement as ITestStep, subElement);
					TreeTableViewNode viewNode = _treeTableView.GetViewNode(node);
					viewNode.Selected = true;
					if(columnIndex >= 0) {
						viewNode.Focus(columnIndex);
					}
				} else if(mainElement is ITestCaseOrGroup) {
					_treeTableView.DeselectAll();
					TreeTableViewNode viewNode = _treeTableView.GetViewNode(node);
					viewNode.Selected = true;
					viewNode.Focus(0);
				}
			}
		}

		/// <summary>
		/// LMPosition converts the position to an element position, and a value of zero or less
		/// means nothing is there. The loop then walks Parent links upward from the element at that
		/// position and returns the first step or case/group. For example, a hit inside a step's
		/// sub-element leaves that sub-element in elementAtPos and returns the step. elementAtPos
		/// stays null when the position is not positive.
		/// </summary>
		private ITestTableElement FindMainElement(long nPosition, out ITestTableElement elementAtPos)
		{
			elementAtPos = null;

			long elementPos = APEnvironment.LMPosition.GetElementPos(nPosition);
			if(elementPos <= 0)
				return null;

			elementAtPos = _parent.GetInstanceToRead().GetElement(elementPos);
			if(elementAtPos != null) {
				for(ITestTableElement element = elementAtPos; element != null; element = element.Parent) {
					if(element is ITestStep || element is ITestCaseOrGroup)
						return element;
				}
			}
			return null;
		}

		private ITestTableElement FindMainElementAndExpandNodes(long nPosition, out ITestTableElement elementAtPos)
		{

			// elementAtPos is passed straight through so that Select can still pick the column
			// from the original hit.
			ITestTableElement mainElement = FindMainElement(nPosition, out elementAtPos);
			
			if (mainElement != null) {
				// expand nodes along the found element
				List<long> tableElements = new List<long>();
				// Collects case and group ancestors from the innermost outward; the main element
				// itself is not expanded.
				for (ITestTableElement element = mainElement.Parent; element != null; element = element.Parent) {
					if (element is ITestCase)
						tableElements.Add(element.Position);
					else if (element is ITestCaseGroup)
						tableElements.Add(element.Position);
				}
				// Reversing makes expansion run from the outermost ancestor inward, so each node
				// is expanded after its parent.
				tableElements.Reverse();
				foreach(long elementPosInRoot in  tableElements) {
					ITreeTableNode item = Model.GetSubscribedNode(elementPosInRoot);
					if (item != null) {
						TreeTableViewNode viewNode = _treeTableView.GetViewNode(item);
						viewNode.Expand();
					}
				}
			}
			return mainElement;
		}
		#endregion

		#region Commands
		#region AddTestCaseGroup
		private void _tsbAddGroup_Click(object sender, EventArgs e)
		{
			// When UiHelper.TableView is null, this control takes focus before the command
			// executes. Every toolbar handler below repeats this step.
			if(UiHelper.TableView == null)
				Focus();
			CommandHelper.ExecuteCommand(AddTestCaseGroupCommand.CommandGuid);
		}
		#endregion

		#region AddTestCase
		private void _tsbAddCase_Click(object sender, EventArgs e)
		{
			if(UiHelper.TableView == null)
				Focus();
			CommandHelper.ExecuteCommand(AddTestCaseCommand.CommandGuid);
		}
		#endregion

		#region AddTestStep
		private void _tsbAddStep_Click(object sender, EventArgs e)
		{
			if(UiHelper.TableView == null)
				Focus();
			CommandHelper.ExecuteCommand(AddTestStepCommand.CommandGuid);
		}
		#endregion

		#region InsertTestCaseGroup
		private void _tsbInsertGroup_Click(object sender, EventArgs e)
		{
			if(UiHelper.TableView == null)
				Focus();
			CommandHelper.ExecuteCommand(InsertTestCaseGroupCommand.CommandGuid);
		}
		#endregion

		#region InsertTestCase
		private void _tsbInsertCase_Click(object sender, EventArgs e)
		{
			if(UiHelper.TableView == null)
				Focus();
			CommandHelper.ExecuteCommand(InsertTestCaseCommand.CommandGuid);
		}
		#endregion

		#region InsertTestStep
		private void _tsbInsertStep_Click(object sender, EventArgs e)
		{
			if(UiHelper.TableView == null)
				Focus();
			CommandHelper.ExecuteCommand(InsertTestStepCommand.CommandGuid);
		}
		#endregion

		#region RemoveElement
		private void _tsbRemove_Click(object sender, EventArgs e)
		{
			if(UiHelper.TableView == null)
				Focus();

			TableColumn column;
			AbstractNode node = GetSelectedNode(out column);
			// Only a whole row is removed. With a single cell focused the click does nothing,
			// which matches the enabling rule in UpdateToolBar.
			if(node != null && column == null)
			{
				DeleteNode(node);
			}
		}
		#endregion
		#endregion
		#endregion

		#region Access to model
		/// <summary>
		/// Null until an ObjectSet or Reloading event assigns a model, since InitializeComponent
		/// sets it to null. The as-cast also yields null for a model of another type.
		/// </summary>
		internal TableModel Model
		{
			get { return _treeTableView.Model as TableModel; }
			set { _treeTableView.Model = value; }
		}
		#endregion

		#region EditColumns
		private void _tsbEditColumns_Click(object sender, EventArgs e)
		{
			CommandHelper.ExecuteCommand(EditColumnsCommand.CommandGuid);
		}
		#endregion

		#region StepConfigurationMenu
		private void _treeTableView_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right) {
				// A right-click opens the frame's context menu at the click point, given in
				// tree-table client coordinates.
				APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, _treeTableView, new Point(e.X, e.Y));
			}
		}
		#endregion

		#region Access to selected nodes/values
		/// <summary>
		/// Convenience overload that drops the selection count.
		/// </summary>
		internal AbstractNode GetSelectedNode(out TableColumn columnIfSingleCell)
		{
			int selectedCount;
			return GetSelectedNode(out columnIfSingleCell, out selectedCount);
		}

		/// <summary>
		/// Returns a node only when exactly one row is selected; with zero or several rows, both
		/// the node and the column are null and only selectedCount tells them apart. The column is
		/// set only when a focused node exists and the columns collection reports the focused
		/// column as single-cell selectable for the selected node.
		/// </summary>
		internal AbstractNode GetSelectedNode(out TableColumn columnIfSingleCell, out int selectedCount)
		{
			AbstractNode node = null;
			columnIfSingleCell = null;

			SelectedTreeTableViewNodeCollection selectedNodes = _treeTableView.SelectedNodes;
			selectedCount = selectedNodes.Count;

			if(selectedCount == 1) {
				node = _treeTableView.GetModelNode(selectedNodes[0]) as AbstractNode;
				int focusedColumn;
				if(_treeTableView.GetFocusedNode(out focusedColumn) != null) {
					TableColumns columns = Model.Columns;
					if(columns.IsSingleCellSelectable(focusedColumn, node)) {
						columnIfSingleCell = columns[focusedColumn];
					}
				}
			}
			return node;
		}

		/// <summary>
		/// Returns the readable element behind the single selected node, or null when there is no
		/// single selection.
		/// </summary>
		private ITestTableElement GetElementOfSelectedNode(out TableColumn columnIfSingleCell)
		{
			AbstractNode selectedNode = GetSelectedNode(out columnIfSingleCell);
			if(selectedNode == null)
				return null;

			return selectedNode.ReadableElement;
		}
		#endregion

		#region Cut/Copy/Paste
		#region CanCopy
		/// <summary>
		/// Requires focus inside this control. A whole row is always copyable. A cell is copyable
		/// only on a step: Duration and Call always, Input, Condition and Expression only when the
		/// step actually holds a value for that column's variable or expression index. Every other
		/// column type returns false.
		/// </summary>
		internal bool CanCopy
		{
			get
			{
				if(!ContainsFocus)
					return false;
				TableColumn column;
				ITestTableElement step = GetElementOfSelectedNode(out column);
				if(step != null) {
					if(column == null)
						return true;

					ITestStep testStep = step as ITestStep;
					if(testStep != null) {
						switch(column.Type) {
							case ColumnType.Duration:
							case ColumnType.Call:
								return true;
							case ColumnType.Input:
								IAssignment assignment;
								testStep.Inputs.FindVariable(((VariableTableColumn)column).Variable, out assignment);
								return assignment != null;
							case ColumnType.Condition:
								ICheckVariable condition;
								testStep.Conditions.FindVariable(((VariableTableColumn)column).Variable, out condition);
								return condition != null;
							case ColumnType.Expression:
								ICheckExpression expression;
								testStep.Conditions.FindExpression(((ExpressionTableColumn)column).Index, out expression);
								return expression != null;
							default:
								break;
						}
					}
				}
				return false;
			}
		}
		#endregion

		#region CanPaste
		/// <summary>
		/// Requires focus and clipboard data. For element data, steps may land on step, case or
		/// virtual step nodes, while cases and groups may also land with nothing selected, meaning
		/// the table root. Cell values need a focused cell whose column type matches the element.
		/// Element data whose element is null fits only a Duration cell, mirroring Copy of a step
		/// without duration. Call data needs a Call cell on a step node.
		/// </summary>
		internal bool CanPaste
		{
			get
			{
				if(!ContainsFocus)
					return false;
				IDataObject data = Clipboard.GetDataObject();
				if(data == null)
					return false;

				TableColumn column;
				AbstractNode node = GetSelectedNode(out column);

				if(data.GetDataPresent("PELTELOR.ElreVia.TestTable.Element")) {
					ITestTableElement element = DataObjectHelper.FromDataObject(data).Element;
					if (element != null) {
						if(element is ITestStep)
							return node is TestStepNode || node is TestCaseNode || node is VirtualTestStepNode;
						if(element is ITestCase)
							return node == null || node is TestCaseOrGroupNode || node is VirtualTestCaseNode;
						if(element is ITestCaseGroup)
							return node == null || node is TestCaseOrGroupNode || node is VirtualTestCaseNode;

						if(node == null || column == null) {
							return false;
						}
						if(element is IAssignment && column.Type == ColumnType.Input)
							return true;
						if(element is ICheckVariable && column.Type == ColumnType.Condition)
							return true;
						if(element is ICheckExpression && column.Type == ColumnType.Expression)
							return true;
						if(element is ITestStepDuration && column.Type == ColumnType.Duration)
							return true;
					}
					else {
						if(node == null || column == null)
							return false;

						if(column.Type == ColumnType.Duration)
							return true;
					}
				}
				else if(data.GetDataPresent("PELTELOR.ElreVia.TestTable.Call")) {
					return node != null && node is TestStepNode && column != null && column.Type == ColumnType.Call;
				}

				return false;
			}
		}
		#endregion

		#region Copy, Paste
		/// <summary>
		/// A row copy serializes the whole element. A cell copy serializes only that cell's value:
		/// Call goes out in its own format as a single byte, and the other cells go through
		/// DataObjectHelper. The second argument to SetDataObject keeps the data on the clipboard
		/// after the application exits.
		/// </summary>
		internal bool Copy()
		{
			TableColumn column; 
			ITestTableElement element = GetElementOfSelectedNode(out column);
			if(element != null) {
				DataObject data;
				ITestTableObject testArea = _parent.GetInstanceToRead();
				if(column != null) {
					ITestStep testStep = element as ITestStep;
					if(testStep != null) {
						switch(column.Type) {
							case ColumnType.Call:
								// Encodes the flag as one byte, for example CallTestee true gives
								// {1}; Paste turns any non-zero first byte back into true.
								byte[] callValue = new byte[1] {(testStep.CallTestee ? (byte)1 : (byte)0)};
								data = new DataObject("PELTELOR.ElreVia.TestTable.Call", callValue);
								break;
							case ColumnType.Duration:
								data = DataObjectHelper.ToDataObject(testArea, testStep.Duration);
								break;
							case ColumnType.Input:
								IAssignment assignment;
								testStep.Inputs.FindVariable(((VariableTableColumn)column).Variable, out assignment);
								data = DataObjectHelper.ToDataObject(testArea, assignment);
								break;
							case ColumnType.Condition:
								ICheckVariable condition;
								testStep.Conditions.FindVariable(((VariableTableColumn)column).Variable, out condition);
								data = DataObjectHelper.ToDataObject(testArea, condition);
								break;
							case ColumnType.Expression:
								ICheckExpression expression;
								testStep.Conditions.FindExpression(((ExpressionTableColumn)column).Index, out expression);
								data = DataObjectHelper.ToDataObject(testArea, expression);
								break;
							default:
								return false;
						}
					}
					else
						return false;
				}
				else
					data = DataObjectHelper.ToDataObject(testArea, element);
				Clipboard.SetDataObject(data, true);
				return true;
			}
			return false;
		}

		internal void Paste()
		{
			IUndoableAction action = null;
			ITestTableElementDragData dragData = null;
			bool bForeignData = false;
			// Pasting needs a modifiable instance; if the editor returns none, nothing happens.
			ITestTableObject testArea = _parent.GetInstanceToModify();
			if(testArea != null) {
				IDataObject data = Clipboard.GetDataObject();
				if(data.GetDataPresent("PELTELOR.ElreVia.TestTable.Element")) {
					TableColumn column;
					AbstractNode selectedNode = GetSelectedNode(out column);

					dragData = DataObjectHelper.FromDataObject(data);
					ITestTableElement element = dragData.Element;
					if(element != null) {
						// Element data from another source, or whose position already exists in
						// this table, has its positions reset by the walker so the inserted copy
						// does not reuse positions of existing elements.
						bool bElementIsForeign = DataObjectHelper.IsForeignData(_parent, dragData);
						if(bElementIsForeign || testArea.ContainsElement(element.Position)) // Make element Copy. Mostly needed when inserting into same area.
						{
							ITestTableElementVisitor resetPosWalker = APEnvironment.CreateResetPositionWalker();
							element.Accept(resetPosWalker);
						}

						if(element is ITestStep) {
							// bForeignData is set only for steps, cases and groups, so pasting a
							// single cell value never imports columns or variable types.
							bForeignData = bElementIsForeign;
							if(selectedNode is TestStepNode) {
								// A selected step means insert before it. A virtual step node
								// appends to its parent, and a case node appends inside that case.
								// Any other selection leaves action null and the paste does
								// nothing.
								action = new InsertTestStepAction(_parent, selectedNode.Position, (ITestStep)element);
							} else if(selectedNode is VirtualTestStepNode) {
								long pos = CommandHelper.GetParentOfNode(selectedNode);
								action = new AddTestStepAction(_parent, pos, (ITestStep)element);
							} else if(selectedNode is TestCaseNode) {
								action = new AddTestStepAction(_parent, selectedNode.Position, (ITestStep)element);
							}
						} else if(element is ITestCase) {
							bForeignData = bElementIsForeign;
							if(selectedNode != null) {
								if(selectedNode is TestCaseOrGroupNode)
									action = new InsertTestCaseAction(_parent, selectedNode.Position, (ITestCase)element);
								else if(selectedNode is VirtualTestCaseNode) {
									long pos = CommandHelper.GetParentOfNode(selectedNode);
									action = new AddTestCaseAction(_parent, pos, (ITestCase)element);
								}
							} else
								action = new AddTestCaseAction(_parent, Model.Position, (ITestCase)element);
						} else if(element is ITestCaseGroup) {
							bForeignData = bElementIsForeign;
							if(selectedNode != null) {
								if(selectedNode is TestCaseOrGroupNode)
									action = new InsertTestCaseGroupAction(_parent, selectedNode.Position, (ITestCaseGroup)element);
								else if(selectedNode is VirtualTestCaseNode) {
									long pos = CommandHelper.GetParentOfNode(selectedNode);
									action = new AddTestCaseGroupAction(_parent, pos, (ITestCaseGroup)element);
								}
							} else
								action = new AddTestCaseGroupAction(_parent, Model.Position, (ITestCaseGroup)element);
						} else if(selectedNode != null && column != null) {
							if(element is IAssignment && column.Type == ColumnType.Input)
								action = new SetAssignmentAction(_parent, selectedNode.Position, ((VariableTableColumn)column).Variable, (IAssignment)element);
							else if(element is ICheckVariable && column.Type == ColumnType.Condition)
								action = new SetCheckVariableAction(_parent, selectedNode.Position, ((VariableTableColumn)column).Variable, (ICheckVariable)element);
							else if(element is ICheckExpression && column.Type == ColumnType.Expression)
								action = new SetCheckExpressionAction(_parent, selectedNode.Position, ((ExpressionTableColumn)column).Index, (ICheckExpression)element);
							else if(element is ITestStepDuration && column.Type == ColumnType.Duration)
								action = new SetDurationAction(_parent, selectedNode.Position, (ITestStepDuration)element);
						}
					}
					else {
						// Null element data can only clear a Duration cell.
						if(selectedNode != null && column != null && column.Type == ColumnType.Duration)
							action = new SetDurationAction(_parent, selectedNode.Position, null);
					}
				}
				else if(data.GetDataPresent("PELTELOR.ElreVia.TestTable.Call"))
				{
					TableColumn column; 
					AbstractNode selectedNode = GetSelectedNode(out column);
					if(selectedNode != null && selectedNode is TestStepNode && column != null && column.Type == ColumnType.Call) {
						byte[] callValue = data.GetData("PELTELOR.ElreVia.TestTable.Call") as byte[];
						// Any non-zero first byte means true.
						action = new SetCallAction(_parent, selectedNode.Position, callValue[0] == 0 ? false : true);
					}
				}


				if (action != null)
				{
					IUndoManager undoManager = _parent.UndoManager;
					// The compound action makes one undo step reverse both the imported columns
					// and variable types and the pasted element. The finally block closes the
					// compound action even if Redo throws.
					undoManager.BeginCompoundAction("Paste");
					try
					{
						// Variable types and columns are imported before the element is added, so
						// they exist by the time it arrives.
						if(bForeignData)
							AddColumnsAndVariableTypes(dragData);
						action.Redo();
						undoManager.AddAction(action);
					}
					finally
					{
						undoManager.EndCompoundAction();
					}
				}
			}
		}
		#endregion
		#endregion

		#region CanDelete/Delete
		/// <summary>
		/// Requires focus. A focused cell can be cleared in any column except Name. A whole row can
		/// be deleted for step, case and case-or-group nodes.
		/// </summary>
		public bool CanDelete
		{
			get
			{
				if(!ContainsFocus)
					return false;

				TableColumn tc;
				AbstractNode node = GetSelectedNode(out tc);
				if (node != null) {
					if (tc != null)
						return tc.Type != ColumnType.Name;
					return node is TestStepNode || node is TestCaseNode || node is TestCaseOrGroupNode;
				}
				return false;
			}
		}

		/// <summary>
		/// Clearing a cell sets Call to false and Input, Condition, Expression and Duration to
		/// null. A Name cell throws, which CanDelete excludes. Row deletion goes through
		/// DeleteNode.
		/// </summary>
		public void Delete()
		{
			TableColumn tc;
			AbstractNode node = GetSelectedNode(out tc);
			if (node != null) {
				if (tc != null) {
					ColumnType columnType = tc.Type;
					IUndoableAction action;
					switch (columnType) {
						case ColumnType.Call:
							action = new SetCallAction(_parent, node.Position, false);
							break;
						case ColumnType.Input:
							action = new SetAssignmentAction(_parent, node.Position, ((VariableTableColumn)tc).Variable, null);
							break;
						case ColumnType.Condition:
							action = new SetCheckVariableAction(_parent, node.Position, ((VariableTableColumn)tc).Variable, null);
							break;
						case ColumnType.Expression:
							action = new SetCheckExpressionAction(_parent, node.Position, ((ExpressionTableColumn)tc).Index, null);
							break;
						case ColumnType.Duration:
							action = new SetDurationAction(_parent, node.Position, null);
							break;
						default:
							throw new InvalidOperationException();
					}
					// A single action, so it is recorded directly without a compound wrapper.
					action.Redo();
					_parent.UndoManager.AddAction(action);
				}
				else {
					DeleteNode(node);
				}
			}
		}

		/// <summary>
		/// Runs the removal by position and then records it, so the undo manager receives an action
		/// that has already been applied.
		/// </summary>
		internal void DeleteNode(AbstractNode node)
		{
			RemoveElementAction action = new RemoveElementAction(_parent, node.Position);
			action.Redo();
			_parent.UndoManager.AddAction(action);
		}
		#endregion

		#region Brushes
		/// <summary>
		/// Cached in a static field shared by all instances and computed on first read; Color.Empty
		/// marks the value as not yet computed.
		/// </summary>
		private static Color s_activeSelectionColor = Color.Empty;
		internal static Color ActiveSelectionColor
		{
			get
			{
				if(s_activeSelectionColor == Color.Empty)
					s_activeSelectionColor = ControlsContrib.Common.ColorHelper.GetVSNetSelectionColor();
				return s_activeSelectionColor;
			}
		}

		private static Color s_inactiveSelectionColor = Color.Empty;
		internal static Color InactiveSelectionColor
		{
			get
			{
				// Blends the Control and Window system colors; computed lazily and cached like the
				// active color.
				if(s_inactiveSelectionColor == Color.Empty)
					s_inactiveSelectionColor = ControlsContrib.Common.ColorHelper.CalculateColor(SystemColors.Control, SystemColors.Window, 255);
				return s_inactiveSelectionColor;
			}
		}

		protected override void OnSystemColorsChanged(EventArgs e)
		{
			base.OnSystemColorsChanged(e);

			// Clearing both caches makes the next read recompute them from the new system colors.
			s_activeSelectionColor = Color.Empty;
			s_inactiveSelectionColor = Color.Empty;
		}
		#endregion

		#region Drag & Drop
		#region NodeDrag
		/// <summary>
		/// Only whole rows can be dragged, and a focused single cell blocks the drag. The source
		/// allows both copy and move.
		/// </summary>
		private void _treeTableView_NodeDrag(object sender, TreeTableViewDragEventArgs e)
		{
			TableColumn tc;
			ITestTableElement element = GetElementOfSelectedNode(out tc);
			if(element != null && tc == null)
			{
				DataObject data = DataObjectHelper.ToDataObject(_parent.GetInstanceToRead(), element);
				_treeTableView.DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
			}
		}
		#endregion

		#region DragOver
		private void _treeTableView_DragOver(object sender, DragEventArgs e)
		{
			// Starts at None, so any data that fails the checks below is refused.
			e.Effect = DragDropEffects.None;
			IDataObject data = e.Data;

			if(data != null && data.GetDataPresent("PELTELOR.ElreVia.TestTable.Element")) {
				ITestTableElementDragData dragData = DataObjectHelper.FromDataObject(data);
				bool bForeignData = DataObjectHelper.IsForeignData(_parent, dragData);
				// Bit 0x08 of KeyState is the Ctrl key; for example, KeyState 9 (left button plus
				// Ctrl) gives true.
				bool controlIsDown = ((e.KeyState & 0x08) == 0x08);
				bool isValidData = false;

				ITestTableElement element = dragData.Element;
				if(element != null) {
					AbstractNode node = GetNodeByPos(e.X, e.Y) as AbstractNode;
					if(element is ITestStep)
					{
						if(node != null)
						{
							// Dropping a step on its own row is allowed only as a copy (Ctrl or
							// foreign data); other step rows, case nodes and virtual step nodes
							// always accept it.
							if(node is TestStepNode)
								isValidData = (node.Position != element.Position) || bForeignData || controlIsDown;
							else if( node is TestCaseNode || node is VirtualTestStepNode )
								isValidData = true;
						}
					}
					else if(element is ITestCase)
					{
						if(node != null)
						{
							// Cases follow the same self-drop rule; empty space with no row under
							// the cursor also accepts them and adds them at the root.
							if(node is TestCaseNode)
								isValidData = node.Position != element.Position || bForeignData || controlIsDown;
							else if(node is TestCaseGroupNode || node is VirtualTestCaseNode)
								isValidData = true;
						}
						else
							isValidData = true;
					}
					else if(element is ITestCaseGroup)
					{
						if(node != null)
						{
							if(node is TestCaseGroupNode)
								isValidData = node.Position != element.Position || bForeignData || controlIsDown;
							// Groups accept case and virtual case nodes and empty space; a group
							// node needs the same self-drop rule as steps and cases.
							if(node is TestCaseNode || node is VirtualTestCaseNode)
								isValidData = true;
						}
						else
							isValidData = true;
					}

					if( isValidData )
					{
						// Foreign data or Ctrl gives Copy, otherwise Move. DragDrop relies on this
						// effect to choose between resetting positions and removing the source.
						if(controlIsDown || bForeignData)
							e.Effect = DragDropEffects.Copy;
						else
							e.Effect = DragDropEffects.Move;
					}
				}
			}
		}
		#endregion

		#region DragDrop
		/// <summary>
		/// Copy resets positions so the dropped element is new, and Move plans removal of the
		/// original; any other effect aborts. The target action is chosen as in Paste, and removal,
		/// column and variable-type import and insertion all share one compound undo step. Unlike
		/// Paste, the import here runs for every drop, foreign or not.
		/// </summary>
		private void _treeTableView_DragDrop(object sender, DragEventArgs e)
		{
			IUndoableAction altAction = null;
			IUndoableAction defAction = null;
			IDataObject data = e.Data;
			if(data != null && data.GetDataPresent("PELTELOR.ElreVia.TestTable.Element")) {
				ITestTableElementDragData dragData = DataObjectHelper.FromDataObject(data);
				ITestTableElement element = dragData.Element;
				if(element != null && _parent.GetInstanceToModify() != null) {
					if(e.Effect == DragDropEffects.Copy) {
						ITestTableElementVisitor resetPosWalker = APEnvironment.CreateResetPositionWalker();
						element.Accept(resetPosWalker);
					}	
					else if(e.Effect == DragDropEffects.Move) {
						// The removal is only created here. It runs later, and only if a target
						// action is found, so a drop on an unsupported node leaves the source
						// untouched.
						altAction = new RemoveElementAction(_parent, element.Position);
					}
					else {
						return;
					}
					AbstractNode node = GetNodeByPos(e.X, e.Y) as AbstractNode;
					if(element is ITestStep) {
						if(node is TestStepNode) {
							defAction = new InsertTestStepAction(_parent, node.Position, (ITestStep)element);
						} else if(node is VirtualTestStepNode) {
							long pos = CommandHelper.GetParentOfNode(node);
							defAction = new AddTestStepAction(_parent, pos, (ITestStep)element);
						} else if(node is TestCaseNode) {
							defAction = new AddTestStepAction(_parent, node.Position, (ITestStep)element);
						}
					} else if(element is ITestCase) {
						if(node == null)
							defAction = new AddTestCaseAction(_parent, Model.Position, (ITestCase)element);
						else if(node is TestCaseOrGroupNode)
							defAction = new InsertTestCaseAction(_parent, node.Position, (ITestCase)element);
						else if(node is VirtualTestCaseNode) {
							long pos = CommandHelper.GetParentOfNode(node);
							defAction = new AddTestCaseAction(_parent, pos, (ITestCase)element);
						}
					} else if(element is ITestCaseGroup) {
						if(node == null)
							defAction = new AddTestCaseGroupAction(_parent, Model.Position, (ITestCaseGroup)element);
						else if(node is TestCaseOrGroupNode)
							defAction = new InsertTestCaseGroupAction(_parent, node.Position, (ITestCaseGroup)element);
						else if(node is VirtualTestCaseNode) {
							long pos = CommandHelper.GetParentOfNode(node);
							defAction = new AddTestCaseGroupAction(_parent, pos, (ITestCaseGroup)element);
						}
					}
					if(defAction != null) {
						IUndoManager undoManager = _parent.UndoManager;
						undoManager.BeginCompoundAction("Drag & Drop");
						try {
							// The source is removed before the insert runs.
							if(altAction != null) {
								altAction.Redo();
								undoManager.AddAction(altAction);
							}
							AddColumnsAndVariableTypes(dragData);
							defAction.Redo();
							_parent.UndoManager.AddAction(defAction);
						} finally {
							undoManager.EndCompoundAction();
						}
					}
				}
			}
		}

		/// <summary>
		/// Drag event coordinates are in screen space and are converted to tree-table client space.
		/// Returns null when no row lies under the point, which callers treat as the table root.
		/// </summary>
		private ITreeTableNode GetNodeByPos(int x, int y)
		{
			Point p = _treeTableView.PointToClient(new Point(x, y));
			TreeTableViewNode item = _treeTableView.GetNodeAt(p.X, p.Y);
			return item == null ? null : _treeTableView.GetModelNode(item);
		}
		#endregion

		#region Helpers
		/// <summary>
		/// Each variable type in the drag data that this table's mapping does not yet contain is
		/// added with its own undoable action. Then the columns are adjusted for the element,
		/// inside BeginUpdate and EndUpdate to batch the redraw. Callers provide the compound
		/// action that groups these steps; with no modifiable instance, nothing happens.
		/// </summary>
		private void AddColumnsAndVariableTypes(ITestTableElementDragData dragData)
		{
			ITestTableObject testArea = _parent.GetInstanceToModify();
			if(testArea != null) {
				IUndoManager undoManager = _parent.UndoManager;
				IVariableTypeMapping mapping = testArea.VariableTypeMapping;
				foreach(IVariableType varType in dragData.VariableMapping) {
					if(!mapping.Contains(varType.Variable)) {
						AddVariableTypeAction action = new AddVariableTypeAction(_parent, varType);
						action.Redo();
						undoManager.AddAction(action);
					}
				}

				_treeTableView.BeginUpdate();
				TableColumnsUpdater.Update(Model, dragData.Element, undoManager);
				_treeTableView.EndUpdate();
			}
		}
		#endregion
		#endregion

		#region Notifications
		/// <summary>
		/// The parent is expanded before the model adds the step, so the new child is visible.
		/// </summary>
		internal void AddTestStep(long nParentPos, ITestStep testStep)
		{
			ExpandNode(nParentPos);
			Model.AddTestStep(nParentPos, testStep);
		}

		/// <summary>
		/// Expands both the parent and the new case node.
		/// </summary>
		internal void AddTestCase(long nParentPos, ITestCase testCase)
		{
			ExpandNode(nParentPos);
			TestCaseNode testCaseNode = Model.AddTestCase(nParentPos, testCase);
			ExpandNode(testCaseNode);
		}

		internal void AddTestCaseGroup(long nParentPos, ITestCaseGroup group)
		{
			ExpandNode(nParentPos);
			TestCaseGroupNode groupNode = Model.AddTestCaseGroup(nParentPos, group);
			ExpandNode(groupNode);
		}

		/// <summary>
		/// Insertion does not expand the parent.
		/// </summary>
		internal void InsertTestStep(long nParentPos, int nIndex, ITestStep testStep)
		{
			Model.InsertTestStep(nParentPos, nIndex, testStep);
		}

		internal void InsertTestCase(long nParentPos, int nIndex, ITestCase testCase)
		{
			// The newly inserted case node is expanded.
			TestCaseNode testCaseNode = Model.InsertTestCase(nParentPos, nIndex, testCase);
			ExpandNode(testCaseNode);
		}

		internal void InsertTestCaseGroup(long nParentPos, int nIndex, ITestCaseGroup group)
		{
			TestCaseGroupNode groupNode = Model.InsertTestCaseGroup(nParentPos, nIndex, group);
			ExpandNode(groupNode);
		}

		internal void RemoveElement(long nPosition)
		{
			Model.RemoveElement(nPosition);
		}

		internal void UpdateElement(long nPosition)
		{
			Model.UpdateElement(nPosition);
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Does nothing when no node is subscribed for the position.
		/// </summary>
		private void ExpandNode(long nPos)
		{
			AbstractNode node = Model.GetSubscribedNode(nPos);
			if (node != null)
				ExpandNode(node);
		}

		/// <summary>
		/// Does nothing when the model node has no view node.
		/// </summary>
		private void ExpandNode(AbstractNode node)
		{
			TreeTableViewNode viewNode = _treeTableView.GetViewNode(node);
			if(viewNode != null) {
				viewNode.Expand();
			}
		}
		#endregion

		#region Disposing
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes designer-created components only on explicit disposal, not during
			// finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TestTableTableView));
			this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._tsbAddGroup = new System.Windows.Forms.ToolStripButton();
			this._tsbAddCase = new System.Windows.Forms.ToolStripButton();
			this._tsbAddStep = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this._tsbInsertGroup = new System.Windows.Forms.ToolStripButton();
			this._tsbInsertCase = new System.Windows.Forms.ToolStripButton();
			this._tsbInsertStep = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this._tsbRemove = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this._tsbEditColumns = new System.Windows.Forms.ToolStripButton();
			this._toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _treeTableView
			// 
			this._treeTableView.AllowColumnReorder = false;
			this._treeTableView.AllowDrop = true;
			this._treeTableView.AutoRestoreSelection = false;
			this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.DoNotShrinkColumnsAutomatically = true;
			this._treeTableView.ForceFocusOnClick = false;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._treeTableView.ImmediateEdit = true;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = true;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = true;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.NoSearchStrings = false;
			this._treeTableView.OnlyWhenFocused = false;
			this._treeTableView.OpenEditOnDblClk = true;
			this._treeTableView.ReadOnly = false;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = true;
			this._treeTableView.ShowPlusMinus = true;
			this._treeTableView.ShowRootLines = true;
			this._treeTableView.ToggleOnDblClk = false;
			this._treeTableView.SelectionChanged += new System.EventHandler(this._treeTableView_SelectionChanged);
			this._treeTableView.NodeDrag += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewDragEventHandler(this._treeTableView_NodeDrag);
			this._treeTableView.DragDrop += new System.Windows.Forms.DragEventHandler(this._treeTableView_DragDrop);
			this._treeTableView.DragOver += new System.Windows.Forms.DragEventHandler(this._treeTableView_DragOver);
			this._treeTableView.MouseUp += new System.Windows.Forms.MouseEventHandler(this._treeTableView_MouseUp);
			// 
			// _toolStrip
			// 
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsbAddGroup,
            this._tsbAddCase,
            this._tsbAddStep,
            this.toolStripSeparator1,
            this._tsbInsertGroup,
            this._tsbInsertCase,
            this._tsbInsertStep,
            this.toolStripSeparator2,
            this._tsbRemove,
            this.toolStripSeparator3,
            this._tsbEditColumns});
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.Name = "_toolStrip";
			// 
			// _tsbAddGroup
			// 
			this._tsbAddGroup.Image = global::PELTELOR.ElreVia.TestTableEditor.Properties.Resources.AddPng;
			resources.ApplyResources(this._tsbAddGroup, "_tsbAddGroup");
			this._tsbAddGroup.Name = "_tsbAddGroup";
			this._tsbAddGroup.Click += new System.EventHandler(this._tsbAddGroup_Click);
			// 
			// _tsbAddCase
			// 
			this._tsbAddCase.Image = global::PELTELOR.ElreVia.TestTableEditor.Properties.Resources.AddPng;
			resources.ApplyResources(this._tsbAddCase, "_tsbAddCase");
			this._tsbAddCase.Name = "_tsbAddCase";
			this._tsbAddCase.Click += new System.EventHandler(this._tsbAddCase_Click);
			// 
			// _tsbAddStep
			// 
			this._tsbAddStep.Image = global::PELTELOR.ElreVia.TestTableEditor.Properties.Resources.AddPng;
			resources.ApplyResources(this._tsbAddStep, "_tsbAddStep");
			this._tsbAddStep.Name = "_tsbAddStep";
			this._tsbAddStep.Click += new System.EventHandler(this._tsbAddStep_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// _tsbInsertGroup
			// 
			this._tsbInsertGroup.Image = global::PELTELOR.ElreVia.TestTableEditor.Properties.Resources.InsertPng;
			resources.ApplyResources(this._tsbInsertGroup, "_tsbInsertGroup");
			this._tsbInsertGroup.Name = "_tsbInsertGroup";
			this._tsbInsertGroup.Click += new System.EventHandler(this._tsbInsertGroup_Click);
			// 
			// _tsbInsertCase
			// 
			this._tsbInsertCase.Image = global::PELTELOR.ElreVia.TestTableEditor.Properties.Resources.InsertPng;
			resources.ApplyResources(this._tsbInsertCase, "_tsbInsertCase");
			this._tsbInsertCase.Name = "_tsbInsertCase";
			this._tsbInsertCase.Click += new System.EventHandler(this._tsbInsertCase_Click);
			// 
			// _tsbInsertStep
			// 
			this._tsbInsertStep.Image = global::PELTELOR.ElreVia.TestTableEditor.Properties.Resources.InsertPng;
			resources.ApplyResources(this._tsbInsertStep, "_tsbInsertStep");
			this._tsbInsertStep.Name = "_tsbInsertStep";
			this._tsbInsertStep.Click += new System.EventHandler(this._tsbInsertStep_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// _tsbRemove
			// 
			this._tsbRemove.Image = global::PELTELOR.ElreVia.TestTableEditor.Properties.Resources.EditDeletePng;
			resources.ApplyResources(this._tsbRemove, "_tsbRemove");
			this._tsbRemove.Name = "_tsbRemove";
			this._tsbRemove.Click += new System.EventHandler(this._tsbRemove_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// _tsbEditColumns
			// 
			this._tsbEditColumns.Image = global::PELTELOR.ElreVia.TestTableEditor.Properties.Resources.TableColumnsPng;
			resources.ApplyResources(this._tsbEditColumns, "_tsbEditColumns");
			this._tsbEditColumns.Name = "_tsbEditColumns";
			this._tsbEditColumns.Click += new System.EventHandler(this._tsbEditColumns_Click);
			// 
			// TestTableTableView
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._treeTableView);
			this.Controls.Add(this._toolStrip);
			resources.ApplyResources(this, "$this");
			this.Name = "TestTableTableView";
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region private members

		/// <summary>
		/// The tree-table that shows the model; its designer-wired events drive selection, drag and
		/// drop, and the context menu.
		/// </summary>
		private TreeTableView _treeTableView;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Toolbar holding the add, insert, remove and edit-columns buttons; UpdateToolBar sets
		/// their enabled state.
		/// </summary>
		private ToolStrip _toolStrip;
		private ToolStripButton _tsbAddStep;
		private ToolStripButton _tsbAddCase;
		private ToolStripButton _tsbAddGroup;
		private ToolStripButton _tsbRemove;
		private ToolStripButton _tsbInsertGroup;
		private ToolStripButton _tsbInsertCase;
		private ToolStripButton _tsbInsertStep;
		private ToolStripButton _tsbEditColumns;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripSeparator toolStripSeparator3;

		#endregion

	}
}

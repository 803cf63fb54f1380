using System.Collections.Generic;
using PELTELOR.ElreVia.TestTableObject;
using PELTELOR.ElreVia.Core.Objects;
using System;
using PELTELOR.ElreVia.TestTableEditor.TableView;

namespace PELTELOR.ElreVia.TestTableEditor
{
	/// <summary>
	/// Walks through the table tree and fills the table columns.
	/// </summary>
	internal class TableColumnsUpdater : AbstractTableWalker
	{
		private int _exprIndex;
		/// <summary>
		/// Sets drop duplicates, so a variable used in several steps yields a single column.
		/// </summary>
		private HashSet<string> _assigns = new HashSet<string>();
		private HashSet<string> _checkVars = new HashSet<string>();
		/// <summary>
		/// Starts at -1 so that a table without expressions adds no expression columns and locks
		/// none of them.
		/// </summary>
		private int _maxExprIndex = -1;

		/// <summary>
		/// Initializes a new instance of the TableColumnsUpdater class.
		/// </summary>
		public TableColumnsUpdater()
		{
			// Those parts of the table are left out of the walk; only steps, checks and
			// assignments feed the columns.
			GlobalProperties = false;
			ConditionDurations = false;
			VariableTypeMapping = false;
		}

		/// <summary>
		/// Updates the specified table model.
		/// </summary>
		/// <param name="model">The model.</param>
		/// <param name="element">The element.</param>
		/// <param name="undoMgr">The undo manager.</param>
		public static void Update(TableModel model, ITestTableElement element, IUndoManager undoMgr)
		{
			TableColumnsUpdater updater = new TableColumnsUpdater();
			element.Accept(updater);
			TableColumns columns = model.Columns;
			foreach (string v in updater.Assignments) {
				if (!columns.ContainsInput(v)) {
					AddColumnAction action = new AddColumnAction(model, new VariableTableColumn(ColumnType.Input, v, false));
					// The column is added now through Redo and only then registered, so the undo
					// manager receives an action that is already applied.
					action.Redo();
					undoMgr.AddAction(action);
				}
			}
			foreach (string v in updater.CheckVars) {
				if (!columns.ContainsCondition(v)) {
					AddColumnAction action = new AddColumnAction(model, new VariableTableColumn(ColumnType.Condition, v, false));
					action.Redo();
					undoMgr.AddAction(action);
				}
			}
			// Expression columns 0 through the highest index are all ensured, even when a lower
			// index appears in no step; with a maximum of 2, columns 0, 1 and 2 are added if
			// absent.
			for (int i = 0; i <= updater.MaxExpressionIndex; i++) {
				if (!columns.ContainsExpression(i)) {
					AddColumnAction action = new AddColumnAction(model, new ExpressionTableColumn(i, false));
					action.Redo();
					undoMgr.AddAction(action);
				}
			}
		}
		
		/// <summary>
		/// Updates the locking.
		/// </summary>
		/// <param name="columns">The columns.</param>
		/// <param name="tableObject">The table object.</param>
		public static void UpdateLocking(TableColumns columns, ITestTableObject tableObject)
		{
			TableColumnsUpdater updater = new TableColumnsUpdater();
			tableObject.Accept(updater);
			ICollection<string> assigns = updater.Assignments;
			ICollection<string> checkVars = updater.CheckVars;
			int maxExpr = updater.MaxExpressionIndex;
			foreach (TableColumn col in columns) {
				switch (col.Type) {
					case ColumnType.Input:
						// Locking is recomputed for every column, so a column whose variable is no
						// longer assigned or checked becomes unlocked again.
						col.Locked = assigns.Contains(((VariableTableColumn)col).Variable);
						break;
					case ColumnType.Condition:
						col.Locked = checkVars.Contains(((VariableTableColumn)col).Variable);
						break;
					case ColumnType.Expression:
						// An expression column stays locked while any step uses its index or a
						// higher one.
						col.Locked = ((ExpressionTableColumn)col).Index <= maxExpr;
						break;
				}
			}
		}
		
		/// <summary>
		/// Gets the assignments.
		/// </summary>
		/// <value>The assignments.</value>
		public ICollection<string> Assignments
		{
			get { return _assigns; }
		}

		/// <summary>
		/// Gets the check vars.
		/// </summary>
		/// <value>The check vars.</value>
		public ICollection<string> CheckVars
		{
			get { return _checkVars; }
		}

		/// <summary>
		/// Gets the index of the max expression.
		/// </summary>
		/// <value>The index of the max expression.</value>
		public int MaxExpressionIndex
		{
			get { return _maxExprIndex; }
		}

		/// <summary>
		/// Visits the specified edge.
		/// </summary>
		/// <param name="edge">The edge.</param>
		public override void Visit(ICheckEdge edge)
		{
			// Checks with no variable are skipped, so no column with an empty name is requested.
			if (!string.IsNullOrEmpty(edge.Variable)) {
				_checkVars.Add(edge.Variable);
			}
		}

		/// <summary>
		/// Visits the specified expression.
		/// </summary>
		/// <param name="expression">The expression.</param>
		public override void Visit(ICheckExpression expression)
		{
			// Counts up from the -1 set by Visit(ITestStep), so the first expression in a step
			// gets index 0.
			_exprIndex++;
		}

		/// <summary>
		/// Visits the specified linear.
		/// </summary>
		/// <param name="linear">The linear.</param>
		public override void Visit(ICheckLinear linear)
		{
			if (!string.IsNullOrEmpty(linear.Variable)) {
				_checkVars.Add(linear.Variable);
			}
		}

		/// <summary>
		/// Visits the specified value.
		/// </summary>
		/// <param name="value">The value.</param>
		public override void Visit(ICheckValue value)
		{
			if (!string.IsNullOrEmpty(value.Variable)) {
				_checkVars.Add(value.Variable);
			}
		}

		/// <summary>
		/// Visits the specified timespan.
		/// </summary>
		/// <param name="timespan">The timespan.</param>
		public override void Visit(ITimeSpanTestStepDuration timespan)
		{
		}

		/// <summary>
		/// Visits the specified ramp.
		/// </summary>
		/// <param name="ramp">The ramp.</param>
		public override void Visit(ICheckRamp ramp)
		{
			if (!string.IsNullOrEmpty(ramp.Variable)) {
				_checkVars.Add(ramp.Variable);
			}
		}

		/// <summary>
		/// Visits the specified type.
		/// </summary>
		/// <param name="type">The type.</param>
		public override void Visit(IVariableType type)
		{
		}

		/// <summary>
		/// Visits the specified range.
		/// </summary>
		/// <param name="range">The range.</param>
		public override void Visit(ICheckRange range)
		{
			if (!string.IsNullOrEmpty(range.Variable)) {
				_checkVars.Add(range.Variable);
			}
		}

		/// <summary>
		/// Visits the specified assign.
		/// </summary>
		/// <param name="assign">The assign.</param>
		public override void Visit(IAssignment assign)
		{
			if (!string.IsNullOrEmpty(assign.Variable)) {
				_assigns.Add(assign.Variable);
			}
		}

		/// <summary>
		/// Visits the specified repeat.
		/// </summary>
		/// <param name="repeat">The repeat.</param>
		public override void Visit(IRepeatCountTestStepDuration repeat)
		{
		}

		/// <summary>
		/// Visits the else.
		/// </summary>
		/// <param name="accept">The accept.</param>
		public override void VisitElse(ITestTableElementAcceptor accept)
		{
		}

		/// <summary>
		/// Visits the specified step.
		/// </summary>
		/// <param name="step">The step.</param>
		public override void Visit(ITestStep step)
		{
			// The step resets the counter to -1 so each ICheckExpression visited within it raises
			// it by one; a step with three expressions ends at 2, the highest column index it
			// needs. A step with none leaves -1 and does not raise the maximum.
			_exprIndex = -1;
			base.Visit(step);
			_maxExprIndex = Math.Max(_maxExprIndex, _exprIndex);
		}
	}
}

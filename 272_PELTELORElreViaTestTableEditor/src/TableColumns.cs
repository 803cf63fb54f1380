/*
 * Keeps an ordered, observable list of editor columns, and reports each change made through Add,
 * Insert, RemoveAt, Remove, the indexer or Clear to subscribers, with the column and its position.
 * Add and Insert reject a column equal to one already held. ScanTable walks a test table's groups
 * and cases to append missing input, condition and expression columns, writing to the inner list
 * directly so no events fire. SaveToOptions stores the columns as a semicolon-joined string of
 * four fields each, and LoadFromOptions reorders and renames existing columns to match that saved
 * sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor {
	internal class TableColumns : IList<TableColumn> {

		List<TableColumn> _columns;

		public event EventHandler<ColumnEventArgs> ColumnAdded;
		public event EventHandler<ColumnEventArgs> ColumnInserted;
		public event EventHandler<ColumnEventArgs> ColumnRemoved;
		public event EventHandler ColumnsCleared;

		public TableColumns() {
			_columns = new List<TableColumn>();
		}

		public TableColumns(int capacity) {
			_columns = new List<TableColumn>(capacity);
		}

		#region IList<TableColumn>

		public int IndexOf(TableColumn item) {
			return _columns.IndexOf(item);
		}

		public void Insert(int index, TableColumn item) {
			// The duplicate check uses TableColumn.Equals, so a different instance with the same
			// type, name and key counts as already present.
			if (this.Contains(item))
				throw new InvalidOperationException(Strings.ColumnAlreadyExists);
			_columns.Insert(index, item);
			if (ColumnInserted != null)
				ColumnInserted(this, new ColumnEventArgs(item, index));
		}

		public void RemoveAt(int index) {
			TableColumn item = _columns[index];
			_columns.RemoveAt(index);
			if (ColumnRemoved != null)
				ColumnRemoved(this, new ColumnEventArgs(item, index));
		}

		public TableColumn this[int index] {
			get { return _columns[index]; }
			set {
				TableColumn oldValue = _columns[index];
				// Assigning the same instance does nothing; any other value is reported as a
				// removal followed by an insertion at the same index.
				if (object.ReferenceEquals(oldValue, value))
					return;
				_columns.RemoveAt(index);
				if (ColumnRemoved != null)
					ColumnRemoved(this, new ColumnEventArgs(oldValue, index));
				_columns.Insert(index, value);
				if (ColumnInserted != null)
					ColumnInserted(this, new ColumnEventArgs(value, index));
			}
		}

		#endregion

		#region ICollection<TableColumn>

		public void Add(TableColumn item) {
			if (this.Contains(item))
				throw new InvalidOperationException(Strings.ColumnAlreadyExists);
			_columns.Add(item);
			if (ColumnAdded != null)
				ColumnAdded(this, new ColumnEventArgs(item, _columns.Count - 1));
		}

		public void Clear() {
			_columns.Clear();
			if (ColumnsCleared != null)
				ColumnsCleared(this, EventArgs.Empty);
		}

		public bool Contains(TableColumn item) {
			return _columns.Contains(item);
		}

		public void CopyTo(TableColumn[] array, int arrayIndex) {
			_columns.CopyTo(array, arrayIndex);
		}

		public int Count {
			get { return _columns.Count; }
		}

		public bool IsReadOnly {
			get { return false; }
		}

		/// <summary>
		/// The lookup goes through Equals, so the first equal column is removed, and the event
		/// carries the argument rather than the stored instance.
		/// </summary>
		public bool Remove(TableColumn item) {
			int index = _columns.IndexOf(item);
			if (index < 0)
				return false;
			_columns.RemoveAt(index);
			if (ColumnRemoved != null)
				ColumnRemoved(this, new ColumnEventArgs(item, index));
			return true;
		}

		#endregion

		#region IEnumerable<TableColumn>

		public IEnumerator<TableColumn> GetEnumerator() {
			return _columns.GetEnumerator();
		}


		#endregion

		#region IEnumerable

		IEnumerator IEnumerable.GetEnumerator() {
			return _columns.GetEnumerator();
		}

		#endregion

		bool ContainsVariable(ColumnType type, string stVariable) {
			foreach (TableColumn column in _columns) {
				// Columns of the requested type are cast to VariableTableColumn, so every Input or
				// Condition column must be one.
				if ((column.Type == type) && (((VariableTableColumn)column).Variable == stVariable))
					return true;
			}
			return false;
		}

		public bool ContainsInput(string stVariable) {
			return ContainsVariable(ColumnType.Input, stVariable);
		}

		public bool ContainsCondition(string stVariable) {
			return ContainsVariable(ColumnType.Condition, stVariable);
		}

		public bool ContainsExpression(int nIndex) {
			// nIndex counts expression columns in list order, not their stored Index: with
			// expression columns at positions 2 and 5, nIndex 1 matches the one at 5.
			int nExpressionIndex = 0;
			foreach (TableColumn column in _columns) {
				if (column.Type == ColumnType.Expression) {
					if (nIndex == nExpressionIndex)
						return true;
					nExpressionIndex++;
				}
			}
			return false;
		}

		public int IndexOf(ColumnType type) {
			for (int i = 0; i < _columns.Count; i++) {
				if (_columns[i].Type == type)
					return i;
			}
			return -1;
		}

		int IndexOfVariable(ColumnType type, string stVariable) {
			for (int i = 0; i < _columns.Count; i++) {
				VariableTableColumn vtc = _columns[i] as VariableTableColumn;
				if ((vtc != null) && (vtc.Type == type) && (vtc.Variable == stVariable))
					return i;
			}
			return -1;
		}

		public int IndexOfInput(string stVariable) {
			return IndexOfVariable(ColumnType.Input, stVariable);
		}

		public int IndexOfCondition(string stVariable) {
			return IndexOfVariable(ColumnType.Condition, stVariable);
		}

		public int IndexOfExpression(int nIndex) {
			int nExpressionIndex = 0;
			for (int i = 0; i < _columns.Count; i++) {
				if (_columns[i].Type == ColumnType.Expression) {
					if (nIndex == nExpressionIndex)
						return i;
					nExpressionIndex++;
				}
			}
			return -1;
		}

		public void ScanTable(ITestTableObject tableObject) {
			Scan(tableObject);
		}

		void Scan(ITestCaseOrGroupContainer container) {
			foreach (ITestCaseOrGroup ctg in container) {
				ITestCaseGroup group = ctg as ITestCaseGroup;
				ITestCase Case = ctg as ITestCase;
				if (group != null)
					Scan(group);
				else if (Case != null) {
					foreach (ITestStep step in Case.Teststeps) {
						foreach (IAssignment assignment in step.Inputs) {
							if (!ContainsInput(assignment.Variable))
								_columns.Add(new VariableTableColumn(ColumnType.Input, assignment.Variable, true));
						}
                        // The counter restarts for every step, so the nth expression check of each
                        // step maps to the same column; a step with two expression checks yields
                        // indices 0 and 1.
                        int nConditionIndex = 0;
						foreach (ICheck check in step.Conditions) {
							ICheckVariable chVar = check as ICheckVariable;
							if (chVar != null) {
								if (!ContainsCondition(chVar.Variable))
									_columns.Add(new VariableTableColumn(ColumnType.Condition, chVar.Variable, true));
							}
							else if ((check as ICheckExpression) != null) {
								if (!ContainsExpression(nConditionIndex))
									_columns.Add(new ExpressionTableColumn(Strings.Expression, nConditionIndex, true));
								nConditionIndex++;
							}
						}
					}
				}
			}
		}

		public void SaveToOptions(Guid guidObject) {
			// Four fields per column: type, name, key and lock flag; a locked input column named x
			// on variable x becomes Input;x;x;True.
			string[] aColumns = new string[_columns.Count * 4];
			int nColumn = 0;
			foreach (TableColumn column in _columns) {
				aColumns[nColumn++] = column.Type.ToString();
				aColumns[nColumn++] = column.Name;
				switch (column.Type) {
					case ColumnType.Name:
					case ColumnType.Duration:
					case ColumnType.Call:
						// Columns without a key store an empty third field.
						aColumns[nColumn++] = "";
						break;
					case ColumnType.Input:
					case ColumnType.Condition:
						aColumns[nColumn++] = ((VariableTableColumn)column).Variable;
						break;
					case ColumnType.Expression:
						aColumns[nColumn++] = ((ExpressionTableColumn)column).Index.ToString();
						break;
					default:
						throw new InvalidOperationException(Strings.UnknownColumnType);
				}
				aColumns[nColumn++] = column.Locked.ToString();
			}
			OptionsHelper.SetTableColumns(guidObject, string.Join(";", aColumns));
		}

		public void LoadFromOptions(Guid guidObject) {
			string stColumns = OptionsHelper.GetTableColumns(guidObject);
			// With nothing stored, the current order is kept unchanged.
			if (string.IsNullOrEmpty(stColumns))
				return;
			string[] aColumns = stColumns.Split(';');
			// Only the Count of this list is used: it is the number of saved entries handled so
			// far and the target position for the next one, so saved columns end up at the front
			// in saved order.
			List<TableColumn> _savedStates = new List<TableColumn>();
			for (int i = 0; i < aColumns.Length; i += 4) {
				ColumnType type = (ColumnType)Enum.Parse(typeof(ColumnType), aColumns[i]);
				string stName = aColumns[i + 1];
				bool.Parse(aColumns[i + 3]);
				int nIndex;
				switch (type) {
					case ColumnType.Name:
					case ColumnType.Description:
					case ColumnType.Duration:
					case ColumnType.Call:
						// Uses the first column of that type, or -1 when none exists, in which
						// case nothing is added.
						nIndex = IndexOf(type); // use existing column
						break;
					case ColumnType.Input:
					case ColumnType.Condition:
						string stVariable = aColumns[i + 2];
						nIndex = IndexOfVariable(type, stVariable);
						if (nIndex < 0) { // new column
							// The new column is unlocked and added through Insert, so
							// ColumnInserted fires; nIndex stays negative, so the move below is
							// skipped.
							Insert(_savedStates.Count, new VariableTableColumn(type, stVariable, false));
						}
						break;
					case ColumnType.Expression:
						int nExpressionIndex = int.Parse(aColumns[i + 2]);
						nIndex = IndexOfExpression(nExpressionIndex);
						if (nIndex < 0) // new column
							Insert(_savedStates.Count, new ExpressionTableColumn(stName, nExpressionIndex, false));
						break;
					default:
						throw new InvalidOperationException(Strings.UnknownColumnType);
				}
				if (nIndex >= 0) { // existing column
					// The found column is moved to the next saved slot: with [Name, Duration,
					// Call, Input a] and Input a saved first, it moves from 3 to 0. Removing it
					// first lets Insert's duplicate check pass, and both steps raise their events.
					TableColumn column = _columns[nIndex];
					RemoveAt(nIndex);
					this.Insert(_savedStates.Count, column);
					if (column.Name != stName)
						column.Name = stName;
				}
				_savedStates.Add(null);
			}
		}

		public bool IsSingleCellSelectable(int nColumnIndex, PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node) {
			if ((nColumnIndex < 0) || (nColumnIndex >= _columns.Count))
				throw new ArgumentOutOfRangeException();
			// Only cells of test step rows are selectable singly, and never in the Name column.
			return (node is TableView.TestStepNode) && (_columns[nColumnIndex].Type != ColumnType.Name);
		}

		/// <summary>Create a list of column with the minimal set of columns required for a new table.</summary>
		/// <returns>List with the minimal set of columns: Name, Duration and Call.</returns>
		public static TableColumns CreateWithFixedColumns() {
			// The capacity of 3 matches the three fixed columns added next.
			TableColumns columns = new TableColumns(3);
			columns.AddFixedColumns();
			return columns;
		}

		/// <summary>Adds the minmal coulmsn requried for a new table: Name, Duration and Call.</summary>
		public void AddFixedColumns() {
			// Added through Add, so ColumnAdded fires; calling this on a list that already holds
			// these columns throws on the duplicate check.
			this.Add(new FixedTableColumn(ColumnType.Name, Strings.Name));
			this.Add(new FixedTableColumn(ColumnType.Duration, Strings.Duration));
			this.Add(new FixedTableColumn(ColumnType.Call, Strings.Call));
		}

	}

	internal class ColumnEventArgs : EventArgs {

		/// <summary>
		/// Index is the column's position at the time of the event, which for removals is where it
		/// used to be.
		/// </summary>
		public readonly TableColumn Column;
		public readonly int Index;

		public ColumnEventArgs(TableColumn column, int index) {
			this.Column = column;
			this.Index = index;
		}

	}

}

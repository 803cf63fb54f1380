/*
 * Models the columns of a test table editor: an abstract base holds type, display name, lock and
 * visibility flags, and subclasses add a variable key, an expression index or a fixed lock. The
 * Name and Visible setters raise Changed so listeners can react. Equality is by type and name, and
 * each subclass adds its own key; TableColumns uses this equality to reject duplicate columns.
 */
using System;

namespace PELTELOR.ElreVia.TestTableEditor {
	internal abstract class TableColumn {

		internal bool _locked;
		internal ColumnType _type;
		internal string _name;
		internal bool _visible;

		public TableColumn(ColumnType type, string stName, bool bLocked) {
			_type = type;
			_name = stName;
			_locked = bLocked;
			_visible = true;
		}

		public bool Locked {
			get { return _locked; }
			set {
				// Setting Locked on any other column type is ignored, so fixed columns keep the
				// true they were built with.
				if ((_type == ColumnType.Input) || (_type == ColumnType.Condition) || (_type == ColumnType.Expression))
					_locked = value;
			}
		}

		public ColumnType Type {
			get { return _type; }
		}

		public string Name {
			get { return _name; }
			set {
				// Null is rejected because GetHashCode hashes _name and would fail after such a
				// rename.
				if (value == null)
					throw new ArgumentNullException();
				_name = value;
				if (Changed != null)
					Changed(this, EventArgs.Empty);
			}
		}

		public bool Visible {
			get { return _visible; }
			set {
				_visible = value;
				if (Changed != null)
					Changed(this, EventArgs.Empty);
			}
		}

		public event EventHandler Changed;

		public override bool Equals(object obj) {
			// For TableColumn itself this is the inherited reference check, so the same instance
			// is always equal.
			if (base.Equals(obj))
				return true;
			TableColumn column = obj as TableColumn;
			// Name is mutable, so renaming a column changes both its equality and its hash code.
			return (column != null) && (_type == column._type) && (_name == column._name);
		}

		public override int GetHashCode() {
			return _name.GetHashCode() + _type.GetHashCode();
		}

	}

	internal class VariableTableColumn : TableColumn {

		internal string _variable;

        public VariableTableColumn(ColumnType type, string stVariable, bool bLocked)
            : base(type, stVariable, bLocked) {
			// The variable also serves as the initial name, but a later rename through Name leaves
			// Variable unchanged.
			_variable = stVariable;
		}

        public string Variable {
			get { return _variable; }
            set { _variable = value; }
		}

        public override bool Equals(object obj) {
			// A match needs equal type and name from the base plus the same variable.
			if (base.Equals(obj)) {
				VariableTableColumn column = obj as VariableTableColumn;
                return (column != null) && (_variable == column._variable);
			}
			return false;
		}

		public override int GetHashCode() {
			return base.GetHashCode() + _variable.GetHashCode();
		}

	}

	internal class ExpressionTableColumn : TableColumn {

		/// <summary>
		/// Position of the expression among a step's expression checks, as counted by
		/// TableColumns.Scan.
		/// </summary>
		int _index;

		public ExpressionTableColumn(int nIndex, bool bLocked)
			: base(ColumnType.Expression, Strings.Expression, bLocked) {
			_index = nIndex;
		}

		public ExpressionTableColumn(string stName, int nIndex, bool bLocked)
			: base(ColumnType.Expression, stName, bLocked) {
			_index = nIndex;
		}

		public int Index {
			get { return _index; }
		}

		public override bool Equals(object obj) {
			if (base.Equals(obj)) {
				ExpressionTableColumn column = obj as ExpressionTableColumn;
				return (column != null) && (_index == column._index);
			}
			return false;
		}

		public override int GetHashCode() {
			return base.GetHashCode() + _index.GetHashCode();
		}

	}

	internal class FixedTableColumn : TableColumn {

		/// <summary>
		/// Fixed columns are always created locked.
		/// </summary>
		public FixedTableColumn(ColumnType type, string stName)
			: base(type, stName, true) {
		}

	}

}

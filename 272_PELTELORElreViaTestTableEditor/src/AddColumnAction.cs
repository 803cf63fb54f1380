/*
 * Undoable command that adds its column to the table model on Redo and removes that same column on
 * Undo; both return null.
 */
using PELTELOR.ElreVia.TestTableEditor.TableView;

namespace PELTELOR.ElreVia.TestTableEditor
{
	class AddColumnAction : ColumnAction
	{
		public AddColumnAction(TableModel model, TableColumn column)
			: base(model, column)
		{ }

		public override object Redo()
		{
			this._model.AddColumn(this._column);
			return null;
		}

		public override object Undo()
		{
			this._model.RemoveColumn(this._column);
			return null;
		}
	}
}

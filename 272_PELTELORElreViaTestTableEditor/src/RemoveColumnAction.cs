/*
 * Inverse of the add-column command: Redo removes the held column from the model, and Undo adds
 * that same column back.
 */
using PELTELOR.ElreVia.TestTableEditor.TableView;

namespace PELTELOR.ElreVia.TestTableEditor
{
	class RemoveColumnAction : ColumnAction
	{
		public RemoveColumnAction(TableModel model, TableColumn column)
			: base(model, column)
		{ }

		public override object Redo()
		{
			this._model.RemoveColumn(this._column);
			return null;
		}

		public override object Undo()
		{
			// The same column object removed in Redo is restored here.
			this._model.AddColumn(this._column);
			return null;
		}
	}
}

/*
 * Abstract base for undoable column edits on a table view model, holding the TableModel and
 * TableColumn that subclasses change in Redo and Undo.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestTableObject;
using PELTELOR.ElreVia.TestTableEditor.TableView;

namespace PELTELOR.ElreVia.TestTableEditor
{
    internal abstract class ColumnAction : IUndoableAction
    {
        protected TableModel _model;
        protected TableColumn _column;

        public abstract object Redo();
        public abstract object Undo();

        public ColumnAction(TableModel model, TableColumn column)
        {
            _model = model;
            _column = column;
        }

        public string Description
        {
            get { return ""; }
        }

        /// <summary>
        /// Returning false keeps each column action a separate undo step.
        /// </summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }
    }
}

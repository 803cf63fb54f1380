#region Using directives

using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestTableObject;

#endregion

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
	#region ColumnEditDialog

	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_cmd_edit_columns.htm")]
	partial class ColumnsEditDialog : Form
	{
		// = Fields ==================================================================

		/// <summary>
		/// Enthält die Zuordnung des Dialogs zu dem TestTableEditor
		/// </summary>
		private readonly TestTableEditor _editor;

		/// <summary>
		/// Enthält die Spalten der Tabelle, mit denen die Übersicht initialisiert wird.
		/// </summary>
		private readonly TableColumns _columns;

		// = Methods =================================================================

		// - constructors/destructor -----------------------------------------------

		/// <summary>
		/// ColumnsEditDialog-Konstruktor 
		/// </summary>
		public ColumnsEditDialog()
		{
			// This constructor leaves _editor and _columns null, and OnLoad passes them to the
			// model as they are.
			this.InitializeComponent();
		}

		/// <summary>
		/// ColumnsEditDialog-Konstruktor 
		/// </summary>
		/// <param name="editor">testTableEditor parameter</param>
		/// <param name="columns">Enthält die Spalten der Tabelle.</param>
		public ColumnsEditDialog(TestTableEditor editor, TableColumns columns)
		{
			this.InitializeComponent();
			// The editor and columns are only stored here and are used when OnLoad builds the
			// model.
			_editor = editor;
			_columns = columns;
		}
		// - dialog -------------------------------------------------------------

		/// <summary>
		/// Setzt das TreeTableModel für die columns-Übersicht (initialisiert die Übersicht mit den Eingangsdaten/aktuellen Spalten) 
		/// und aktualisiert die Buttons
		/// </summary>
		/// <param name="e">eventarguments</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The model is created here rather than in the constructor, so Save and every button
			// handler depend on OnLoad having run. Until then Model is still the null set by the
			// designer.
			_ttvColumns.Model = new ColumnsModel(_editor, _columns);
			// Sets the initial button states from the fresh model, since the user has not yet
			// changed the selection.
			this.UpdateButtonStates();
		}

		/// <summary>
		/// Speichert die in der Übersicht bearbeiteten Spalten in die übergebenen TableColumns
		/// </summary>
		/// <param name="columns">Ziel-TableColumns</param>
		/// <param name="typeMapping">Variablentypen-Mapping-Objekt</param>
		public void Save(TableColumns columns, IVariableTypeMapping typeMapping)
		{
			(_ttvColumns.Model as ColumnsModel).Save(columns, typeMapping);
		}

		/// <summary>
		/// Fügt eine leere Spalte am Ende der Tabelle ein
		/// </summary>
		/// <param name="sender">initiating object of this event</param>
		/// <param name="e">event parameter</param>
		private void _bAddColumn_Click(object sender, EventArgs e)
		{
			(_ttvColumns.Model as ColumnsModel).AddEmptyColumn();
		}

		/// <summary>
		/// Löscht die selektierten Columns
		/// </summary>
		/// <param name="sender">initiating object of this event</param>
		/// <param name="e">event parameter</param>
		private void _bRemoveColumn_Click(object sender, EventArgs e)
		{
			ColumnsModel colModel = _ttvColumns.Model as ColumnsModel;
			// Each selected view node is mapped back to its model node before removal, because the
			// model works on model nodes, not view nodes.
			foreach (TreeTableViewNode tttn in _ttvColumns.SelectedNodes)
			{
				ColumnNode tn = _ttvColumns.GetModelNode(tttn) as ColumnNode;
				colModel.RemoveColumn(tn);
			}
		}

		/// <summary>
		/// Fügt an der Position des selektierten Elements eine leere Spalte ein.
		/// </summary>
		/// <param name="sender">initiating object of this event</param>
		/// <param name="e">event parameter</param>
		private void _bInsertColumn_Click(object sender, EventArgs e)
		{
			SelectedTreeTableViewNodeCollection selected = _ttvColumns.SelectedNodes;
			// Insert, Up, Down, First and Last act only when exactly one node is selected. Its
			// view index is passed to the model as the column position.
			if (selected.Count == 1)
			{
				(_ttvColumns.Model as ColumnsModel).InsertEmptyColumn(selected[0].Index);
			}
		}

		/// <summary>
		/// Verschiebt die selektierte Column in der Tabelle eine Stelle weiter nach oben
		/// </summary>
		/// <param name="sender">initiating object of this event</param>
		/// <param name="e">event parameter</param>
		private void _bUp_Click(object sender, EventArgs e)
		{
			SelectedTreeTableViewNodeCollection selected = _ttvColumns.SelectedNodes;
			if (selected.Count == 1)
			{
				// The model returns the moved node, or null if nothing was moved. Only a non-null
				// result changes the selection.
				ITreeTableNode ntn = (_ttvColumns.Model as ColumnsModel).MoveUpColumn(selected[0].Index);
				if (ntn != null)
				{
					// Clears the selection and selects only the moved column, so the selection
					// follows the column and repeated clicks keep moving it.
					TreeTableViewNode tttn = _ttvColumns.GetViewNode(ntn);
					_ttvColumns.DeselectAll();
					tttn.Selected = true;
				}
			}
		}

		/// <summary>
		/// Verschiebt die selektierte Column in der Tabelle eine Stelle weiter nach unten
		/// </summary>
		/// <param name="sender">Element, von dem das Ereignis ausgelöst wurde</param>
		/// <param name="e">Ereignis</param>
		private void _bDown_Click(object sender, EventArgs e)
		{
			SelectedTreeTableViewNodeCollection selected = _ttvColumns.SelectedNodes;
			if (selected.Count == 1)
			{
				ITreeTableNode ntn = (_ttvColumns.Model as ColumnsModel).MoveDownColumn(selected[0].Index);
				if (ntn != null)
				{
					TreeTableViewNode tttn = _ttvColumns.GetViewNode(ntn);
					_ttvColumns.DeselectAll();
					tttn.Selected = true;
				}
			}
		}

		/// <summary>
		/// Verschiebt die selektierte Column in der Tabelle ganz an den Anfang
		/// </summary>
		/// <param name="sender">Element, von dem das Ereignis ausgelöst wurde</param>
		/// <param name="e">Ereignis</param>
		private void _bFirst_Click(object sender, EventArgs e)
		{
			SelectedTreeTableViewNodeCollection selected = _ttvColumns.SelectedNodes;
			if (selected.Count == 1)
			{
				ITreeTableNode ntn = (_ttvColumns.Model as ColumnsModel).MoveFirstColumn(selected[0].Index);
				if (ntn != null)
				{
					TreeTableViewNode tttn = _ttvColumns.GetViewNode(ntn);
					_ttvColumns.DeselectAll();
					tttn.Selected = true;
				}
			}
		}

		/// <summary>
		/// Verschiebt die selektierte Column in der Tabelle ganz nach hinten
		/// </summary>
		/// <param name="sender">Element, von dem das Ereignis ausgelöst wurde</param>
		/// <param name="e">Ereignis</param>
		private void _bLast_Click(object sender, EventArgs e)
		{
			SelectedTreeTableViewNodeCollection selected = _ttvColumns.SelectedNodes;
			if (selected.Count == 1)
			{
				ITreeTableNode ntn = (_ttvColumns.Model as ColumnsModel).MoveLastColumn(selected[0].Index);
				if (ntn != null)
				{
					TreeTableViewNode tttn = _ttvColumns.GetViewNode(ntn);
					_ttvColumns.DeselectAll();
					tttn.Selected = true;
				}
			}
		}

		/// <summary>
		/// Aktualisiert die Buttons bei Änderung der Selektion.
		/// </summary>
		/// <param name="sender">Element, von dem das Ereignis ausgelöst wurde</param>
		/// <param name="e">Ereignis</param>
		private void _ttvColumns_SelectionChanged(object sender, EventArgs e)
		{
			this.UpdateButtonStates();
		}

		/// <summary>
		/// Aktualisiert die Move-, Insert- und Remove-Buttons:
		/// Ist genau ein Knoten selektiert, sind Move Up, Move Down und Insert enabled,
		/// Move First nur, wenn nicht die erste Spalte selektiert ist, Move Last nur,
		/// wenn nicht die letzte Spalte selektiert ist, und Remove nur, wenn die
		/// selektierte Spalte nicht 'Locked' ist.
		/// Bei keiner bzw mehrfacher Selektion sind diese Buttons disabled.
		/// Der Add-Button bleibt unverändert.
		/// </summary>
		private void UpdateButtonStates()
		{
			SelectedTreeTableViewNodeCollection selected = _ttvColumns.SelectedNodes;
			if (selected.Count == 1)
			{
				_bUp.Enabled = true;
				_bDown.Enabled = true;
				_bInsertColumn.Enabled = true;
				TreeTableViewNode schl = selected[0];
				// Only First and Last are checked against the ends. Up and Down stay enabled at an
				// edge and rely on the model returning null there.
				_bFirst.Enabled = schl.Index != 0;
				// For example, with 5 columns (indices 0 to 4), Last is disabled when index 4 is
				// selected.
				_bLast.Enabled = schl.Index < (_ttvColumns.Nodes.Count-1);
				ColumnNode cn = _ttvColumns.GetModelNode(schl) as ColumnNode;
				// Locked columns cannot be removed. The cast assumes every model node is a
				// ColumnNode.
				_bRemoveColumn.Enabled = !cn.Locked;
			}
			else
			{
				// With zero or several columns selected, all move, insert and remove buttons are
				// disabled. Add is never changed here.
				_bUp.Enabled = false;
				_bDown.Enabled = false;
				_bInsertColumn.Enabled = false;
				_bRemoveColumn.Enabled = false;
				_bFirst.Enabled = false;
				_bLast.Enabled = false;
			}
		}
	}
	#endregion
}

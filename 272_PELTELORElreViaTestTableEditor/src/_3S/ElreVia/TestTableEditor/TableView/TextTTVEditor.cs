/*
 * Provides the editors the table view uses for cells, each created on first access through its
 * Singleton property and then shared. The two text-box editors carry the cell-data object in the
 * control's Tag from BeginEdit to AcceptEdit, write the typed text into it and return that same
 * object to the node's SetValue. The duration and check editors instead open their own controls on
 * a clone of the cell data and return the control's Data. That way the node's cached cell is not
 * changed while the control is open.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
	internal class TextTTVEditor : TextBoxTreeTableViewEditor
	{
		private static TextTTVEditor s_singleton;
		public static TextTTVEditor Singleton
		{
			get
			{
				if (s_singleton == null)
				{
					s_singleton = new TextTTVEditor();
				}
				return s_singleton;
			}
		}

		/// <summary>
		/// Lets the base class create the text box. Only ImageValueCellData cells get a Tag, which
		/// is how AcceptEdit knows whether to return the cell object or fall back to the base
		/// result.
		/// </summary>
		public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			var control = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
			var data = node.CellValues[nColumnIndex] as ImageValueCellData;
			if (data != null)
			{
				control.Tag = data;
			}
			return control;
		}

		public override object AcceptEdit(TreeTableViewNode node, Control control)
		{
			var data = control.Tag as ImageValueCellData;
			if (data != null)
			{
				var textBox = control as TextBox;
				// Returns the same cell object with the new text in Value. The node's SetValue
				// then reads that Value.
				data.Value = textBox.Text;
				return data;
			}
			else
			{
				return base.AcceptEdit(node, control);
			}
		}

		/// <summary>
		/// The placeholder test comes first, so a placeholder cell always starts with empty text
		/// even if it would also match the next test.
		/// </summary>
		protected override string ConvertToString(object value)
		{
			if (value is PlaceholderCellData)
			{
				return "";
			}
			else if (value is ImageValueCellData)
			{
				return (value as ImageValueCellData).Value;
			}
			else
			{
				return base.ConvertToString(value);
			}
		}
	}




	internal class InputTTVEditor : TextBoxTreeTableViewEditor
	{
		private static InputTTVEditor s_singleton;
		public static InputTTVEditor Singleton
		{
			get
			{
				if (s_singleton == null)
				{
					s_singleton = new InputTTVEditor();
				}
				return s_singleton;
			}
		}

		/// <summary>
		/// Opens a text box only for InputCellData cells. Returning null for any other value means
		/// no editor is shown.
		/// </summary>
		public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			var data = node.CellValues[nColumnIndex] as InputCellData;
			if (data != null)
			{
				var control = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
				control.Tag = data;
				return control;
			}
			return null;
		}

		/// <summary>
		/// Returns null when the Tag holds no input cell, for example a control not made by
		/// BeginEdit above.
		/// </summary>
		public override object AcceptEdit(TreeTableViewNode node, Control control)
		{
			var data = control.Tag as InputCellData;
			if (data != null)
			{
				var textBox = control as TextBox;
				data.Value = textBox.Text;
				return data;
			}
			else
			{
				return null;
			}
		}

		protected override string ConvertToString(object value)
		{
			if (value is InputCellData)
			{
				return (value as InputCellData).Value;
			}
			else
			{
				return base.ConvertToString(value);
			}
		}

	}



	internal class DurationTTVEditor : ITreeTableViewEditor
	{
		private static DurationTTVEditor s_singleton;
		public static DurationTTVEditor Singleton
		{
			get
			{
				if (s_singleton == null)
				{
					s_singleton = new DurationTTVEditor();
				}
				return s_singleton;
			}
		}


		#region ITreeTableViewEditor Members
		/// <summary>
		/// Walks up the parent chain of the view's control to find the TestTableEditor, which
		/// DurationEditControl needs. Throws if the node has no view or no such editor is found.
		/// </summary>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			Control control = (Control)node.View;
			if (control == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}

			TestTableEditor editor = null;
			for (var c = control.Parent; c != null; c = c.Parent)
			{
				if (c is TestTableEditor)
				{
					editor = (c as TestTableEditor);
					break;
				}
			}
			if (editor == null)
			{
				throw new ArgumentException("TestTableEditor was not found.");
			}

			var cellData = node.CellValues[nColumnIndex] as DurationCellData;
			// The control edits a copy, so the node's cached duration cell keeps its old values
			// until SetValue handles the returned data.
			cellData = cellData.Clone() as DurationCellData;

			var durationEdit = new DurationEditControl(editor, cellData);
			durationEdit.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellEditor);
			return durationEdit;
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			var durationEdit = control as DurationEditControl;
			DurationCellData cellData = (DurationCellData)durationEdit.Data;
			return cellData;
		}

		/// <summary>
		/// Returns false for every cell.
		/// </summary>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
		#endregion
	}





	internal class CheckTTVEditor : ITreeTableViewEditor
	{
		private static CheckTTVEditor s_singleton;
		public static CheckTTVEditor Singleton
		{
			get
			{
				if (s_singleton == null)
				{
					s_singleton = new CheckTTVEditor();
				}
				return s_singleton;
			}
		}


		#region ITreeTableViewEditor Members
		/// <summary>
		/// Works like the duration editor but needs no TestTableEditor. It passes the view control
		/// to CheckEditControl and edits a clone of the check cell.
		/// </summary>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			if (node.View == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}

			var cellData = node.CellValues[nColumnIndex] as CheckCellData;
			cellData = cellData.Clone() as CheckCellData;
			
			var checkEdit = new CheckEditControl(node.View as Control, cellData);
			checkEdit.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellEditor);
			return checkEdit;
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			var checkEdit = control as CheckEditControl;
			return checkEdit.Data; //CheckCellData
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
		#endregion
	}
}

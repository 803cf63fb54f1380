/*
 * Cell editor for a tree table view that edits a variable either by typing in a single-line IEC
 * text editor or by picking from an input assistant opened with an ellipsis button. BeginEdit
 * builds a panel the size of the cell, holding the editor and the button. It stores the editor in
 * both controls' Tag. AcceptEdit and the two event handlers find the editor again through that
 * Tag, so the shared instance keeps no per-edit state.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Core.Utility;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
	class VariableEditor : ITreeTableViewEditor
	{
		private static readonly VariableEditor s_singleton = new VariableEditor();
		public static VariableEditor Singleton { get { return s_singleton; } }

		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			TreeTableView view = node.View;
			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");
			// A cell value that is not a string becomes null here and is shown as empty text
			// below.
			string stText = node.CellValues[nColumnIndex] as string;

			Panel pnl = new Panel();
			pnl.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Everything);
			// Focus given to the returned panel is passed on to the text editor inside it.
			pnl.GotFocus += OnPanelGotFocus;

			Button btnEllipsis = new Button();
			btnEllipsis.FlatStyle = FlatStyle.Standard;
			btnEllipsis.Text = "...";
			btnEllipsis.Size = new System.Drawing.Size(24, pnl.Bounds.Height);
			// The button is 24 pixels wide and as tall as the cell, pinned to the right edge. For
			// a 200-pixel cell it sits at x 176, and the editor gets the left 176 pixels.
			btnEllipsis.Location = new Point(pnl.Bounds.Width - btnEllipsis.Size.Width, 0);
			btnEllipsis.Font = view.Font;
			btnEllipsis.Click += OnButtonClick;

			ISingleLineIECTextEditor tb = ComponentManager.Singleton.CreateInstance<ISingleLineIECTextEditor>(Guids.SingleLineIECTextEditor);
			tb.InputAssistantCategories = EditorHelpers.VariableInputAssistantCategories;
			tb.BackColor = view.BackColor;
			tb.Bounds = new Rectangle(0, 0, pnl.Bounds.Width - btnEllipsis.Bounds.Width, pnl.Bounds.Height);
			tb.Font = view.Font;
			tb.ForeColor = view.ForeColor;
			// When editing starts from a typed character, that character replaces the text and the
			// caret goes after it. Otherwise the current value is shown fully selected so typing
			// overwrites it.
			tb.Text = ((cImmediate == 0) ? ((stText != null) ? stText : string.Empty) : cImmediate.ToString());
			tb.SetIntelliSenseItemsCallback(EditorHelpers.FullPathVariableEditorIntelliSenseItemsCallback);
			if (cImmediate == '\0')
				tb.SelectAll();
			else
				tb.Select(1, 0);

			pnl.Tag = tb;
			btnEllipsis.Tag = tb;
			pnl.Controls.Add(tb.Control);
			pnl.Controls.Add(btnEllipsis);
			return pnl;
		}
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			// Only the panel built by BeginEdit carries the editor in its Tag. Any other control
			// gives null.
			ISingleLineIECTextEditor tb = control.Tag as ISingleLineIECTextEditor;
			if (tb != null)
			{
				string stText = tb.Text.Trim();
				return stText;
			}
			else
				return null;
		}
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			// A single click never starts editing with this editor.
			return false;
		}
		private void OnButtonClick(object sender, EventArgs e)
		{
			ISingleLineIECTextEditor tb = (sender as Control).Tag as ISingleLineIECTextEditor;
			if (tb == null)
				return;
			// The input assistant needs the primary project's handle, so without a primary project
			// the click does nothing.
			if (PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject == null)
				return;
			IInputAssistantService svcInputAssistant = ComponentManager.Singleton.CreateInstance<IInputAssistantService>(Guids.InputAssistantService);
			string stVariable = svcInputAssistant.Invoke(
				EditorHelpers.VariableInputAssistantCategories,
				null, null, null, null, null,
				PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle,
				Guid.Empty,
				sender as Control);
			// A null result keeps the current text. Focus goes back to the editor either way.
			if (stVariable != null)
				tb.Text = stVariable;
			tb.Control.Focus();
		}
		private void OnPanelGotFocus(object sender, EventArgs e)
		{
			ISingleLineIECTextEditor tb = (sender as Control).Tag as ISingleLineIECTextEditor;
			if (tb != null)
				tb.Control.Focus();
		}
	}
}

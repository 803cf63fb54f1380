/*
 * Cell editor for the H-function column. While editing, it shows the functions as read-only text
 * next to a "..." button inside a panel. The button ends the cell edit, opens a dialog on the
 * current functions and, on OK, writes the new list into the model node through SetValue.
 * AcceptEdit only hands back the panel's text. A single shared instance is exposed by a static
 * property.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities; // this build: Pair


namespace PELTELOR.ElreVia.CNCEditor {
    /// <summary>
    /// Represents an editor for a cell in a TreeTableView control which shows the H functions in a read-only TextBox and opens an editor dialog by a button.
    /// </summary>
    internal class HFunTreeTableViewEditor : ITreeTableViewEditor {
        public static HFunTreeTableViewEditor HFunEditor { get { return s_editor; } }
        public HFunTreeTableViewEditor() {
        }


        /// <summary>
        /// See <see cref="ITreeTableViewEditor.BeginEdit"/>.
        /// </summary>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete) {
            if (node == null) {
                throw new ArgumentNullException("node");
            }
            TreeTableView view = node.View;
            if (view == null) {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // remember extraordinary information (other than bounds) if necessary

            NodeIndexCellData d = new NodeIndexCellData(node, nColumnIndex);
            object                        val = node.CellValues[nColumnIndex];
            // The cell value must be a Pair of element and geo info, or the cast throws.
            Pair<IGeoElem, IGeoInfo> hfuns = (Pair<IGeoElem, IGeoInfo>) val;
            HorizontalAlignment align = view.Columns[nColumnIndex].TextAlign;

            // determine bounds

            System.Drawing.Rectangle        bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
            Panel p    = new Panel();
            // Button width is three times the font size in points, e.g. 8 pt gives 24 pixels. It
            // is taken from the right of the cell, and the text box gets the remaining width.
            int           h      = (int) (view.Font.SizeInPoints*3);
            bounds.Height += 2;
            p.Bounds = bounds;
            Button b     = new Button();
            b.FlatStyle  = FlatStyle.Standard;
            b.Text       = "...";
            b.Size       = new System.Drawing.Size(h, bounds.Height);
            b.Location   = new System.Drawing.Point(bounds.Width-h, 0);
            b.Font       = view.Font;
            // The Tag carries node and column, so the shared click handler knows which cell to
            // edit.
            b.Tag        = d;
            b.Click      += OnButtonClick;
            bounds.Width  -= h;


            // initialize textbox control, start edit

            TextBox txt = new TextBox();
            txt.ReadOnly = true;
            txt.Text = HFunRenderer.ToStr(hfuns.first);
            // Text box position is relative to the panel, so it starts at its top-left corner.
            bounds.Location = new System.Drawing.Point(0,0);
            txt.Bounds = bounds;
            // Added first so it is Controls[0], which AcceptEdit reads.
            p.Controls.Add(txt);
            p.Controls.Add(b);
            return p;
        }

        private void OnButtonClick(object sender,  EventArgs e) {
            Button b = sender as Button;
            NodeIndexCellData d = b.Tag as NodeIndexCellData;
            if (d != null) {
                object  val       = d.Node.CellValues[d.ColumnIndex];
                Pair<IGeoElem, IGeoInfo> hfuns = (Pair<IGeoElem, IGeoInfo>) val;

                IGeoElem  ge =    hfuns.first; 
                IGeoInfo  gi =    hfuns.second;
                
                // The dialog starts from the element's current H functions and the geo info's
                // LENGTH.
                using (HFunEditor dlg = new HFunEditor(ge.Params.HFuns, gi.LENGTH)) {
                    TreeTableView view = d.Node.View;
                    if (view == null) {
                        throw new ArgumentException("The node is not associated with a view.");
                    }
                    ITreeTableNode modelNode = view.GetModelNode(d.Node);
                    if (modelNode == null) {
                        throw new ArgumentException("The node is not associated to a model node.");
                    }
                    // The cell edit is ended before the dialog opens. The dialog result then
                    // reaches the model directly through SetValue, not through AcceptEdit.
                    d.Node.EndEdit(d.ColumnIndex, true);
                    if (dlg.ShowDialog(view) == DialogResult.OK) {
                        // The dialog's functions are copied into a new list before being stored.
                        modelNode.SetValue(d.ColumnIndex, new List<HFun>(dlg.GetHFuns()));
                    }
                }
            }
        }
        /// <summary>
        /// See <see cref="ITreeTableViewEditor.AcceptEdit"/>.
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, Control control) {
            // Returns the text box text, or null if the panel's first control is not a TextBox.
            TextBox txt = control.Controls[0] as TextBox;
            return (txt != null) ? txt.Text : null;
        }
        /// <summary>
        /// Returns false, because this editor doesn't implement one-click-editing.
        /// </summary>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) {
            return false;
        }
        #region Private static members


        private static HFunTreeTableViewEditor s_editor = new HFunTreeTableViewEditor();

        #endregion
    }
}

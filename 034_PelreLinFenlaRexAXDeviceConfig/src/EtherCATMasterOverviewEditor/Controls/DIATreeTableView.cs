/*
 * Extends the tree table so that the headers of check box columns draw a check glyph, and clicking
 * such a header hands the whole column to an editor. The control gets the base control's private
 * ListView, switches it to owner draw and hooks header drawing and column clicks. A column counts
 * as a check box column for drawing and clicks when its editor is a W. For width and after-edit
 * handling, its renderer must also be a T. Each header draw records its bounds, which
 * RaiseDrawColumnHeader reuses to repaint a single header. The parameterless constructor hooks
 * only AfterEdit, so header drawing starts once SetEditor is called.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls
{
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;
    using PELTELOR.ElreVia.Controls.Controls;
    using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Interfaces;
    using PelreLin.FenlaRex.CommonUtilities;

    public class DIATreeTableView<T, W> : TreeTableView
        where T : ITreeTableViewRenderer
        where W : ITreeTableViewEditor
    {
        #region Private members
        /// <summary>
        /// Left margin in pixels between the header edge and the check glyph.
        /// </summary>
        private const int DEFAULT_OFFSET = 2;
        /// <summary>
        /// Extra pixels added to a check box column after auto-sizing, leaving room for the glyph
        /// beside the caption.
        /// </summary>
        private const int DEFAULT_CBX_EXTERNAL_WIDTH = 20;
        private IContainer components;
        #endregion

        #region Fields
        /// <summary>
        /// Last drawn header rectangle per column index. Only OnDrawColumnHeader fills it, so a
        /// header that was never drawn cannot be repainted on demand.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<int, System.Drawing.Rectangle> _boundsDict = new System.Collections.Generic.Dictionary<int, System.Drawing.Rectangle>();
        #endregion

        #region Constructors
        public DIATreeTableView(IDIATreeTableViewEditor editor)
        {
            this.Editor = editor;
            this.InitializeComponent();

            // Gets the base class's private list view by its field name "_listView" through a
            // reflection helper; the header hooks below all depend on it.
            this.ListView = this.GetBaseTypePrivateFieldValue("_listView") as System.Windows.Forms.ListView;
            this.ListView.OwnerDraw = true;
            this.ListView.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(this.OnDrawColumnHeader);
            this.ListView.HeaderStyle = ColumnHeaderStyle.Clickable;
            this.ListView.ColumnClick += new ColumnClickEventHandler(this.OnColumnClick);
            
            this.AfterEdit += new TreeTableViewEditEventHandler(this.OnAfterEdit);
            this.MouseDown += new MouseEventHandler(this.DIATreeTableView_MouseDown);
        }

        public DIATreeTableView()
        {
            this.InitializeComponent();

            ListView = this.GetBaseTypePrivateFieldValue("_listView") as System.Windows.Forms.ListView;
            AfterEdit += new TreeTableViewEditEventHandler(this.OnAfterEdit);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Needed after the parameterless constructor: it turns on owner draw and hooks header
        /// drawing and column clicks, which the other constructor wires up itself.
        /// </summary>
        public void SetEditor(IDIATreeTableViewEditor editor)
        {
            this.Editor = editor;
            this.ListView.OwnerDraw = true;
            this.ListView.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(this.OnDrawColumnHeader);
            this.ListView.HeaderStyle = ColumnHeaderStyle.Clickable;
            this.ListView.ColumnClick += new ColumnClickEventHandler(this.OnColumnClick);
        }
        #endregion

        #region Properties
        private System.Windows.Forms.ListView ListView { get; }
        private IDIATreeTableViewEditor Editor { get; set; }
        #endregion

        /// <summary>
        /// Both checks must pass, editor of type W and renderer of type T; a null model gives
        /// false.
        /// </summary>
        public bool IsCheckBoxColumn(ITreeTableModel model, int columnIndex)
        {
            if (model == null)
            {
                return false;
            }

            if (!(model.GetColumnEditor(columnIndex) is W))
            {
                return false;
            }

            if (!(model.GetColumnRenderer(columnIndex) is T))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Repaints one header outside a paint event. It needs a model, an editor and bounds
        /// recorded by an earlier draw, and otherwise does nothing. The check state is asked afresh
        /// from the editor by column index. The normal draw path then runs with a Graphics created
        /// for this control, which is disposed afterwards.
        /// </summary>
        public void RaiseDrawColumnHeader(ITreeTableModel model, int columnIndex)
        {
            if (model == null || this.Editor == null)
            {
                return;
            }

            if (this._boundsDict == null || !this._boundsDict.ContainsKey(columnIndex))
            {
                return;
            }

            using (var graphics = this.CreateGraphics())
            {
                var bounds = this._boundsDict[columnIndex];
                var header = this.Columns[columnIndex];
                var checkState = this.Editor.GetCbxCheckState(this, columnIndex);
                var args = new DIADrawListViewColumnHeaderEventArgs(
                    graphics, 
                    bounds, 
                    columnIndex, 
                    header, 
                    ListViewItemStates.Default, 
                    this.ForeColor, 
                    this.BackColor, 
                    this.Font, 
                    checkState);

                this.OnDrawColumnHeader(this, args);
            }
        }

        /// <summary>
        /// Auto-sizes every column, then widens check box columns by DEFAULT_CBX_EXTERNAL_WIDTH;
        /// for example, a column sized to 80 becomes 100.
        /// </summary>
        public void AdjustColumnWidthEx(ITreeTableModel model, bool bConsiderHeaderText)
        {
            if (model == null)
            {
                return;
            }
            
            for (int colIndex = 0; colIndex < this.Columns.Count; colIndex++)
            {
                this.AdjustColumnWidth(colIndex, true);

                if (this.IsCheckBoxColumn(model, colIndex))
                {
                    this.Columns2[colIndex].Width += DEFAULT_CBX_EXTERNAL_WIDTH;
                }
            }
        }

        /// <summary>
        /// Acts only on editable columns whose editor is a W. Any open cell edit is ended first
        /// through the base's private EndEdit, called with false. The editor then changes the
        /// column, and the header is repainted to show the new state.
        /// </summary>
        private void OnColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (this.Model == null || this.Editor == null)
            {
                return;
            }

            if (!(this.Model.GetColumnEditor(e.Column) is W))
            {
                return;
            }

            if (!this.Model.IsColumnEditable(e.Column))
            {
                return;
            }

            this.InvokeBaseNonUniquePrivateMethod("EndEdit", new object[] { false });
            this.Editor.OnCbxColumnClick(this, e.Column);

            this.RaiseDrawColumnHeader(this.Model, e.Column);
        }

        /// <summary>
        /// Columns whose editor is not a W fall back to default header drawing. For W columns the
        /// glyph and column name are drawn 2 pixels from the left edge and centred vertically. A
        /// 24-pixel header with a 13-pixel glyph puts the glyph 5 pixels down, since (24 - 13) / 2
        /// rounds down. A hidden CheckBox control is then kept in step with the drawn state.
        /// </summary>
        private void OnDrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            if (this.Model == null || this.Editor == null)
            {
                return;
            }

            var editor = this.Model.GetColumnEditor(e.ColumnIndex);
            var name = this.Model.GetColumnName(e.ColumnIndex);
            var bounds = e.Bounds;

            if (!(editor is W))
            {
                e.DrawDefault = true;
                return;
            }

            // Stored before drawing so that RaiseDrawColumnHeader can reuse these bounds later.
            this.UpdateBoundsDict(e.ColumnIndex, e.Bounds);

            var checkState = this.Editor.GetCbxCheckState(this, e);
            var checkBoxSize = CheckBoxRenderer.GetGlyphSize(e.Graphics, checkState);           
            var location = new System.Drawing.Point(bounds.Left + DIATreeTableView<T, W>.DEFAULT_OFFSET, bounds.Top + (bounds.Height - checkBoxSize.Height) / 2);

            CheckBoxRenderer.DrawCheckBox(e.Graphics, location, bounds, name, e.Font, false, checkState);

            var cbx = this.AddOrGetCheckBox(e, name);
            if (cbx != null)
            {
                this.UpdateCheckBoxState(cbx, checkState);
            }
        }

        /// <summary>
        /// The column name doubles as the control's key. A name not yet among the child controls
        /// gets a new box. Otherwise the first match from a recursive search is returned, or null
        /// if that match is not a CheckBox.
        /// </summary>
        private CheckBox AddOrGetCheckBox(DrawListViewColumnHeaderEventArgs e, string colName)
        {
            if (!this.Controls.ContainsKey(colName))
            {
                return this.AddCheckBox(e, colName);
            }

            var array = this.Controls.Find(colName, true);
            if (!array.Any())
            {
                return null;
            }
            
            return array[0] as CheckBox;
        }

        /// <summary>
        /// The box is placed at the header's corner, sized to its preferred size within the header
        /// bounds, given transparent colours and sent behind the other controls. Its Tag holds the
        /// column index. Layout is suspended while it is added.
        /// </summary>
        private CheckBox AddCheckBox(DrawListViewColumnHeaderEventArgs e, string colName)
        {
            this.SuspendLayout();

            var cbx = new CheckBox();
            cbx.Name = colName;
            cbx.Text = colName;
            cbx.Tag = e.ColumnIndex;
            cbx.BackColor = System.Drawing.Color.Transparent;
            cbx.ForeColor = System.Drawing.Color.Transparent;
            cbx.UseVisualStyleBackColor = true;
            cbx.SetBounds(e.Bounds.X, e.Bounds.Y, cbx.GetPreferredSize(new System.Drawing.Size(e.Bounds.Width, e.Bounds.Height)).Width, cbx.GetPreferredSize(new System.Drawing.Size(e.Bounds.Width, e.Bounds.Height)).Height);

            this.Controls.Add(cbx);
            cbx.SendToBack();

            this.ResumeLayout();
            return cbx;
        }

        /// <summary>
        /// Maps the drawn glyph state onto the control: normal states enable it, disabled states
        /// disable it, and mixed states become Indeterminate. Hot and pressed states leave the
        /// control as it was.
        /// </summary>
        private void UpdateCheckBoxState(CheckBox cbx, CheckBoxState checkState)
        {
            switch (checkState)
            {
                case CheckBoxState.CheckedNormal:
                    cbx.CheckState = CheckState.Checked;
                    cbx.Enabled = true;
                    break;
                case CheckBoxState.CheckedDisabled:
                    cbx.CheckState = CheckState.Checked;
                    cbx.Enabled = false;
                    break;
                case CheckBoxState.UncheckedNormal:
                    cbx.CheckState = CheckState.Unchecked;
                    cbx.Enabled = true;
                    break;
                case CheckBoxState.UncheckedDisabled:
                    cbx.CheckState = CheckState.Unchecked;
                    cbx.Enabled = false;
                    break;
                case CheckBoxState.MixedNormal:
                    cbx.CheckState = CheckState.Indeterminate;
                    cbx.Enabled = true;
                    break;
                case CheckBoxState.MixedDisabled:
                    cbx.CheckState = CheckState.Indeterminate;
                    cbx.Enabled = false;
                    break;
                case CheckBoxState.UncheckedHot:
                case CheckBoxState.UncheckedPressed:
                case CheckBoxState.CheckedHot:
                case CheckBoxState.CheckedPressed:
                    break;
            }
        }

        /// <summary>
        /// After a cell edit in a check box column, the header is repainted so that it shows the
        /// check state the editor now reports for that column.
        /// </summary>
        private void OnAfterEdit(object sender, TreeTableViewEditEventArgs e)
        {
            if (this.Model == null) return;

            if (!this.IsCheckBoxColumn(this.Model, e.ColumnIndex))
            {
                return;
            }

            this.RaiseDrawColumnHeader(this.Model, e.ColumnIndex);
        }

        private void UpdateBoundsDict(int columnIndex, System.Drawing.Rectangle bounds)
        {
            if (this._boundsDict.ContainsKey(columnIndex))
            {
                this._boundsDict[columnIndex] = bounds;  
            }
            else
            {
                this._boundsDict.Add(columnIndex, bounds);
            }
        }

        /// <summary>
        /// Takes focus, then passes the cursor position, converted to client coordinates, to the
        /// base's private HookLButtonDown method by reflection. Only the constructor that takes an
        /// editor hooks this handler.
        /// </summary>
        private void DIATreeTableView_MouseDown(object sender, MouseEventArgs e)
        {
            this.Focus();
            this.InvokeBasePrivateMethod("HookLButtonDown", new object[] { this.PointToClient(MousePosition) });
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }

}

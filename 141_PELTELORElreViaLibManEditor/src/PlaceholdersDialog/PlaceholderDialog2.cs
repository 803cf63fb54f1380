/*
 * Shows a dialog listing placeholders in a tree table and forwards user actions to a
 * PlaceholderController created for this form. The form implements IPlaceholderModelListener,
 * through which the table model is set, the update button enabled and the library manager object
 * fetched. Initialize must be called with a LibManControl before use, since GetLibManObject reads
 * Control. When OK is clicked, the controller applies the changes and supplies both the changed
 * placeholder names and the dialog result.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor.PlaceholdersDialog
{
    public class PlaceholderDialog2 : Form, IPlaceholderModelListener
    {
        #region Private Fields

        /// <summary>
        /// Listener for the view events.
        /// </summary>
        private readonly IPlaceholderViewListener _viewListener;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private TreeTableView _treeTableView;
        private System.Windows.Forms.ToolStrip _toolStrip;
        private System.Windows.Forms.ToolStripButton _btnUpdateToNewest;

        #endregion

        #region Properties

        /// <summary>
        /// Object that will contains the changes done in the placeholders dialog.
        /// </summary>
        private LibManControl Control
        {
            get;
            set;
        }

        /// <summary>
        /// Placeholders that were changed.
        /// </summary>
        internal IEnumerable<string> ChangedPlaceholders
        {
            get;
            private set;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="PlaceholderDialog2"/>
        /// </summary>
        public PlaceholderDialog2()
        {
            this.InitializeComponent();
            // This runs after InitializeComponent, so the controls already exist when the
            // controller is given this form.
            this._viewListener = new PlaceholderController(this);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the dialog with <paramref name="control"/>.
        /// </summary>
        /// <param name="control">Parent control.</param>
        internal void Initialize(LibManControl control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            // Control is assigned before the controller is initialized because GetLibManObject
            // depends on it.
            this.Control = control;
            // store redirections of library manager dependencies, optional dependencies and placeholders
            var oLibManObject = control.GetLibManObject(false) as ILibManObject5;
            // The assertion only acts in debug builds. In a release build a null passes on to the
            // controller.
            System.Diagnostics.Debug.Assert(oLibManObject != null);
            this._viewListener.Initialize(oLibManObject);
        }

        private void OnUpdateButtonClick(object sender, EventArgs e)
        {
            try
            {
                // The finally block restores the cursor even if the update throws.
                this.Cursor = Cursors.WaitCursor;
                this._viewListener.UpdateUnresolvedUnboundPlaceholder();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <seealso cref="TreeTableModelEventHandler"/>
        private void OnModelChanged(object sender, TreeTableModelEventArgs e)
        {
            // Columns are re-fitted on every model change so the text stays visible.
            UpdateColumnWidths();
        }

        /// <summary>
        /// Event handler for the ok button.
        /// </summary>
        /// <param name="sender">Ok button.</param>
        /// <param name="e">Not used.</param>
        private void OnOkButtonClick(object sender, EventArgs e)
        {
            DialogResult dialogResult;
            // WinForms sets the button's OK result before raising Click. The assignment below
            // therefore replaces it, letting the controller decide the outcome.
            this.ChangedPlaceholders = this._viewListener.ApplyChanges (out dialogResult);
            this.DialogResult = dialogResult;
        }

        private void OnTreeTableViewMouseDown(object sender, MouseEventArgs e)
        {
            // Mouse down prepares the context menu and mouse up shows it, so both handlers are
            // needed.
            ContextMenuBuilder.Instance.PrepareShowContextMenu(this._treeTableView, e);
        }

        private void OnTreeTableViewMouseUp(object sender, MouseEventArgs e)
        {
            ContextMenuBuilder.Instance.ShowContextMenu(this, this._treeTableView, e);
        }

        #endregion

        #region Interface IPlaceholderModelListener Members

        private void UpdateColumnWidths()
        {
            // Every column, from last to first, is resized to fit its content.
            for (int i = this._treeTableView.Columns.Count - 1; i >= 0; i--)
            {
                this._treeTableView.AdjustColumnWidth(i, true);
            }
        }

        /// <seealso cref="IPlaceholderModelListener.SetTableModel"/>
        public void SetTableModel(PlaceholderModel2 tableModel)
        {
            // The dialog subscribes to each model passed in, so later changes re-fit the columns.
            tableModel.Changed += new TreeTableModelEventHandler(this.OnModelChanged);

            this._treeTableView.Model = tableModel;
            // The first row is selected and focused only when the table has rows.
            if (this._treeTableView.Nodes.Count > 0)
            {
                this._treeTableView.Nodes[0].Selected = true;
                this._treeTableView.Nodes[0].Focus(0);
            }

            UpdateColumnWidths();
        }

        public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
        {
            // Only the Update position is handled. Other positions are ignored.
            if (EEditorPosition.Update == eEditorPosition)
                this._btnUpdateToNewest.Enabled = bEnable;
        }

        public ILibManObject5 GetLibManObject(bool bToModify)
        {
            // The result is null if Control's object does not implement ILibManObject5. Calling
            // this before Initialize fails because Control is still unset.
            return Control.GetLibManObject(bToModify) as ILibManObject5;
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose, not from the
            // finalizer path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout, wiring OK and Cancel as the form's accept and cancel buttons and
        /// attaching the click and mouse handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlaceholderDialog2));
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._treeTableView = new TreeTableView();
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._btnUpdateToNewest = new System.Windows.Forms.ToolStripButton();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = false;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = false;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = true;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = false;
            this._treeTableView.ShowPlusMinus = false;
            this._treeTableView.ShowRootLines = false;
            this._treeTableView.ToggleOnDblClk = false;
            this._treeTableView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnTreeTableViewMouseDown);
            this._treeTableView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnTreeTableViewMouseUp);
            // 
            // _toolStrip
            // 
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btnUpdateToNewest});
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.Name = "_toolStrip";
            // 
            // _btnUpdateToNewest
            // 
            resources.ApplyResources(this._btnUpdateToNewest, "_btnUpdateToNewest");
            this._btnUpdateToNewest.Name = "_btnUpdateToNewest";
            this._btnUpdateToNewest.Click += new System.EventHandler(this.OnUpdateButtonClick);
            // 
            // PlaceholderDialog2
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._toolStrip);
            this.Controls.Add(this._treeTableView);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PlaceholderDialog2";
            this.ShowInTaskbar = false;
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

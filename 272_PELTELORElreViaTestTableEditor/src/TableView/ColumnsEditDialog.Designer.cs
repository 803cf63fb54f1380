namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
	partial class ColumnsEditDialog
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnsEditDialog));
			this._tlpMain = new System.Windows.Forms.TableLayoutPanel();
			this._flpMoveButtons = new System.Windows.Forms.FlowLayoutPanel();
			this._bFirst = new System.Windows.Forms.Button();
			this._bUp = new System.Windows.Forms.Button();
			this._bDown = new System.Windows.Forms.Button();
			this._bLast = new System.Windows.Forms.Button();
			this._flpOkCancel = new System.Windows.Forms.FlowLayoutPanel();
			this._bCancel = new System.Windows.Forms.Button();
			this._bOk = new System.Windows.Forms.Button();
			this._flpAddInsertRemove = new System.Windows.Forms.FlowLayoutPanel();
			this._bAddColumn = new System.Windows.Forms.Button();
			this._bInsertColumn = new System.Windows.Forms.Button();
			this._bRemoveColumn = new System.Windows.Forms.Button();
			this._ttvColumns = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._tlpMain.SuspendLayout();
			this._flpMoveButtons.SuspendLayout();
			this._flpOkCancel.SuspendLayout();
			this._flpAddInsertRemove.SuspendLayout();
			this.SuspendLayout();
			// 
			// _tlpMain
			// 
			resources.ApplyResources(this._tlpMain, "_tlpMain");
			this._tlpMain.Controls.Add(this._flpMoveButtons, 0, 0);
			this._tlpMain.Controls.Add(this._flpOkCancel, 0, 3);
			this._tlpMain.Controls.Add(this._flpAddInsertRemove, 1, 1);
			this._tlpMain.Controls.Add(this._ttvColumns, 1, 0);
			this._tlpMain.Name = "_tlpMain";
			// 
			// _flpMoveButtons
			// 
			resources.ApplyResources(this._flpMoveButtons, "_flpMoveButtons");
			this._flpMoveButtons.Controls.Add(this._bFirst);
			this._flpMoveButtons.Controls.Add(this._bUp);
			this._flpMoveButtons.Controls.Add(this._bDown);
			this._flpMoveButtons.Controls.Add(this._bLast);
			this._flpMoveButtons.Name = "_flpMoveButtons";
			// 
			// _bFirst
			// 
			resources.ApplyResources(this._bFirst, "_bFirst");
			this._bFirst.Name = "_bFirst";
			this._bFirst.UseVisualStyleBackColor = true;
			this._bFirst.Click += new System.EventHandler(this._bFirst_Click);
			// 
			// _bUp
			// 
			resources.ApplyResources(this._bUp, "_bUp");
			this._bUp.Name = "_bUp";
			this._bUp.UseVisualStyleBackColor = true;
			this._bUp.Click += new System.EventHandler(this._bUp_Click);
			// 
			// _bDown
			// 
			resources.ApplyResources(this._bDown, "_bDown");
			this._bDown.Name = "_bDown";
			this._bDown.UseVisualStyleBackColor = true;
			this._bDown.Click += new System.EventHandler(this._bDown_Click);
			// 
			// _bLast
			// 
			resources.ApplyResources(this._bLast, "_bLast");
			this._bLast.Name = "_bLast";
			this._bLast.UseVisualStyleBackColor = true;
			this._bLast.Click += new System.EventHandler(this._bLast_Click);
			// 
			// _flpOkCancel
			// 
			resources.ApplyResources(this._flpOkCancel, "_flpOkCancel");
			this._tlpMain.SetColumnSpan(this._flpOkCancel, 2);
			this._flpOkCancel.Controls.Add(this._bCancel);
			this._flpOkCancel.Controls.Add(this._bOk);
			this._flpOkCancel.Name = "_flpOkCancel";
			// 
			// _bCancel
			// 
			resources.ApplyResources(this._bCancel, "_bCancel");
			this._bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._bCancel.Name = "_bCancel";
			this._bCancel.UseVisualStyleBackColor = true;
			// 
			// _bOk
			// 
			resources.ApplyResources(this._bOk, "_bOk");
			this._bOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._bOk.Name = "_bOk";
			this._bOk.UseVisualStyleBackColor = true;
			// 
			// _flpAddInsertRemove
			// 
			resources.ApplyResources(this._flpAddInsertRemove, "_flpAddInsertRemove");
			this._flpAddInsertRemove.Controls.Add(this._bAddColumn);
			this._flpAddInsertRemove.Controls.Add(this._bInsertColumn);
			this._flpAddInsertRemove.Controls.Add(this._bRemoveColumn);
			this._flpAddInsertRemove.Name = "_flpAddInsertRemove";
			// 
			// _bAddColumn
			// 
			resources.ApplyResources(this._bAddColumn, "_bAddColumn");
			this._bAddColumn.Name = "_bAddColumn";
			this._bAddColumn.UseVisualStyleBackColor = true;
			this._bAddColumn.Click += new System.EventHandler(this._bAddColumn_Click);
			// 
			// _bInsertColumn
			// 
			resources.ApplyResources(this._bInsertColumn, "_bInsertColumn");
			this._bInsertColumn.Name = "_bInsertColumn";
			this._bInsertColumn.UseVisualStyleBackColor = true;
			this._bInsertColumn.Click += new System.EventHandler(this._bInsertColumn_Click);
			// 
			// _bRemoveColumn
			// 
			resources.ApplyResources(this._bRemoveColumn, "_bRemoveColumn");
			this._bRemoveColumn.Name = "_bRemoveColumn";
			this._bRemoveColumn.UseVisualStyleBackColor = true;
			this._bRemoveColumn.Click += new System.EventHandler(this._bRemoveColumn_Click);
			// 
			// _ttvColumns
			// 
			this._ttvColumns.AllowColumnReorder = false;
			this._ttvColumns.AutoRestoreSelection = false;
			resources.ApplyResources(this._ttvColumns, "_ttvColumns");
			this._ttvColumns.BackColor = System.Drawing.SystemColors.Window;
			this._ttvColumns.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvColumns.DoNotShrinkColumnsAutomatically = false;
			this._ttvColumns.ForceFocusOnClick = false;
			this._ttvColumns.GridLines = false;
			this._ttvColumns.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._ttvColumns.ImmediateEdit = true;
			this._ttvColumns.Indent = 20;
			this._ttvColumns.KeepColumnWidthsAdjusted = true;
			this._ttvColumns.Model = null;
			this._ttvColumns.MultiSelect = true;
			this._ttvColumns.Name = "_ttvColumns";
			this._ttvColumns.NoSearchStrings = false;
			this._ttvColumns.OnlyWhenFocused = false;
			this._ttvColumns.OpenEditOnDblClk = true;
			this._ttvColumns.ReadOnly = false;
			this._ttvColumns.Scrollable = true;
			this._ttvColumns.ShowLines = false;
			this._ttvColumns.ShowPlusMinus = false;
			this._ttvColumns.ShowRootLines = false;
			this._ttvColumns.ToggleOnDblClk = false;
			this._ttvColumns.SelectionChanged += new System.EventHandler(this._ttvColumns_SelectionChanged);
			// 
			// ColumnsEditDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._tlpMain);
			this.Name = "ColumnsEditDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this._tlpMain.ResumeLayout(false);
			this._tlpMain.PerformLayout();
			this._flpMoveButtons.ResumeLayout(false);
			this._flpMoveButtons.PerformLayout();
			this._flpOkCancel.ResumeLayout(false);
			this._flpOkCancel.PerformLayout();
			this._flpAddInsertRemove.ResumeLayout(false);
			this._flpAddInsertRemove.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel _tlpMain;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvColumns;
		private System.Windows.Forms.FlowLayoutPanel _flpMoveButtons;
		private System.Windows.Forms.Button _bFirst;
		private System.Windows.Forms.Button _bUp;
		private System.Windows.Forms.Button _bDown;
		private System.Windows.Forms.Button _bLast;
		private System.Windows.Forms.FlowLayoutPanel _flpOkCancel;
		private System.Windows.Forms.Button _bCancel;
		private System.Windows.Forms.Button _bOk;
		private System.Windows.Forms.FlowLayoutPanel _flpAddInsertRemove;
		private System.Windows.Forms.Button _bAddColumn;
		private System.Windows.Forms.Button _bInsertColumn;
		private System.Windows.Forms.Button _bRemoveColumn;

	}
}

namespace PELTELOR.ElreVia.TMMonitoring
{
    partial class CompareVariableList
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._delayTextBox = new System.Windows.Forms.TextBox();
            this._compareVariableListModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this._addButton = new System.Windows.Forms.Button();
            this._removeButton = new System.Windows.Forms.Button();
            this._variablesTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            ((System.ComponentModel.ISupportInitialize)(this._compareVariableListModelBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // _delayTextBox
            // 
            this._delayTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._delayTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._compareVariableListModelBindingSource, "CompareDelay", true));
            this._delayTextBox.Location = new System.Drawing.Point(81, 7);
            this._delayTextBox.Name = "_delayTextBox";
            this._delayTextBox.Size = new System.Drawing.Size(104, 20);
            this._delayTextBox.TabIndex = 3;
            // 
            // _compareVariableListModelBindingSource
            // 
            this._compareVariableListModelBindingSource.DataSource = typeof(PELTELOR.ElreVia.TMMonitoring.CompareVariableListModel);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Delay (ms)";
            // 
            // _addButton
            // 
            this._addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._addButton.Location = new System.Drawing.Point(6, 128);
            this._addButton.Name = "_addButton";
            this._addButton.Size = new System.Drawing.Size(75, 23);
            this._addButton.TabIndex = 8;
            this._addButton.Text = "Add";
            this._addButton.UseVisualStyleBackColor = true;
            this._addButton.Click += new System.EventHandler(this._addButton_Click);
            // 
            // _removeButton
            // 
            this._removeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._removeButton.Location = new System.Drawing.Point(88, 128);
            this._removeButton.Name = "_removeButton";
            this._removeButton.Size = new System.Drawing.Size(75, 23);
            this._removeButton.TabIndex = 10;
            this._removeButton.Text = "Remove";
            this._removeButton.UseVisualStyleBackColor = true;
            this._removeButton.Click += new System.EventHandler(this._removeButton_Click);
            // 
            // _variablesTreeTableView
            // 
            this._variablesTreeTableView.AllowColumnReorder = false;
            this._variablesTreeTableView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._variablesTreeTableView.AutoRestoreSelection = false;
            this._variablesTreeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._variablesTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._variablesTreeTableView.DoNotShrinkColumnsAutomatically = false;
            this._variablesTreeTableView.ForceFocusOnClick = false;
            this._variablesTreeTableView.GridLines = false;
            this._variablesTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._variablesTreeTableView.HideSelection = false;
            this._variablesTreeTableView.ImmediateEdit = true;
            this._variablesTreeTableView.Indent = 0;
            this._variablesTreeTableView.KeepColumnWidthsAdjusted = true;
            this._variablesTreeTableView.Location = new System.Drawing.Point(6, 33);
            this._variablesTreeTableView.Model = null;
            this._variablesTreeTableView.MultiSelect = true;
            this._variablesTreeTableView.Name = "_variablesTreeTableView";
            this._variablesTreeTableView.NoSearchStrings = false;
            this._variablesTreeTableView.OpenEditOnDblClk = true;
            this._variablesTreeTableView.ReadOnly = false;
            this._variablesTreeTableView.Scrollable = true;
            this._variablesTreeTableView.ShowLines = false;
            this._variablesTreeTableView.ShowPlusMinus = false;
            this._variablesTreeTableView.ShowRootLines = false;
            this._variablesTreeTableView.Size = new System.Drawing.Size(179, 89);
            this._variablesTreeTableView.TabIndex = 6;
            this._variablesTreeTableView.ToggleOnDblClk = false;
            this._variablesTreeTableView.SelectionChanged += new System.EventHandler(this._variablesTreeTableView_SelectionChanged);
            // 
            // CompareVariableList
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoSize = true;
            this.Controls.Add(this._variablesTreeTableView);
            this.Controls.Add(this._removeButton);
            this.Controls.Add(this._addButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._delayTextBox);
            this.Name = "CompareVariableList";
            this.Size = new System.Drawing.Size(188, 154);
            ((System.ComponentModel.ISupportInitialize)(this._compareVariableListModelBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox _delayTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button _addButton;
        private System.Windows.Forms.Button _removeButton;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _variablesTreeTableView;
        private System.Windows.Forms.BindingSource _compareVariableListModelBindingSource;
    }
}

namespace PELTELOR.ElreVia.TestDriverMonitoring.ConfigPages
{
    partial class CompareVariableListPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompareVariableListPage));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._removeButton = new System.Windows.Forms.Button();
            this._timeoutLabel = new System.Windows.Forms.Label();
            this._variablesTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._timeoutTextBox = new System.Windows.Forms.TextBox();
            this._delayBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._delayBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._timeoutLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._variablesTreeTableView, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._timeoutTextBox, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.tableLayoutPanel1.SetColumnSpan(this.flowLayoutPanel1, 2);
            this.flowLayoutPanel1.Controls.Add(this._removeButton);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // _removeButton
            // 
            resources.ApplyResources(this._removeButton, "_removeButton");
            this._removeButton.Name = "_removeButton";
            this._removeButton.UseVisualStyleBackColor = true;
            this._removeButton.Click += new System.EventHandler(this._removeButton_Click);
            // 
            // _timeoutLabel
            // 
            resources.ApplyResources(this._timeoutLabel, "_timeoutLabel");
            this._timeoutLabel.Name = "_timeoutLabel";
            // 
            // _variablesTreeTableView
            // 
            resources.ApplyResources(this._variablesTreeTableView, "_variablesTreeTableView");
            this._variablesTreeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._variablesTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tableLayoutPanel1.SetColumnSpan(this._variablesTreeTableView, 2);
            this._variablesTreeTableView.DoNotShrinkColumnsAutomatically = false;
            this._variablesTreeTableView.ForceFocusOnClick = false;
            this._variablesTreeTableView.GridLines = false;
            this._variablesTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._variablesTreeTableView.HideSelection = true;
            this._variablesTreeTableView.ImmediateEdit = true;
            this._variablesTreeTableView.Indent = 20;
            this._variablesTreeTableView.KeepColumnWidthsAdjusted = true;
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
            this._variablesTreeTableView.ToggleOnDblClk = false;
            this._variablesTreeTableView.AfterEditAccepted += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._variablesTreeTableView_AfterEditAccepted);
            this._variablesTreeTableView.SelectionChanged += new System.EventHandler(this._variablesTreeTableView_SelectionChanged);
            this._variablesTreeTableView.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _timeoutTextBox
            // 
            resources.ApplyResources(this._timeoutTextBox, "_timeoutTextBox");
            this._timeoutTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._delayBindingSource, "CompareTimeout", true));
            this._timeoutTextBox.Name = "_timeoutTextBox";
            this._timeoutTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _delayBindingSource
            // 
            this._delayBindingSource.DataSource = typeof(CompareVariableListModel);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // CompareVariableListPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "CompareVariableListPage";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._delayBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label _timeoutLabel;
        private System.Windows.Forms.TextBox _timeoutTextBox;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _variablesTreeTableView;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button _removeButton;
        private System.Windows.Forms.BindingSource _delayBindingSource;
        private System.Windows.Forms.ErrorProvider _errorProvider;
    }
}

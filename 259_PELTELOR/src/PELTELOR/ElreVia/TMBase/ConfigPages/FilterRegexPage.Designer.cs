namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    partial class FilterRegexPage
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.radioButtonFirstMatch = new System.Windows.Forms.RadioButton();
            this.radioButtonAllMatches = new System.Windows.Forms.RadioButton();
            this.radioButtonCheckMatch = new System.Windows.Forms.RadioButton();
            this.radioButtonReplace = new System.Windows.Forms.RadioButton();
            this.textBoxReplace = new System.Windows.Forms.TextBox();
            this.filterRegexModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.optionsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.textBoxSeparator = new System.Windows.Forms.TextBox();
            this.radioButtonMapNamedGroups = new System.Windows.Forms.RadioButton();
            this.labelOutputVariable = new System.Windows.Forms.Label();
            this.textBoxOutputVariable = new System.Windows.Forms.TextBox();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.synEdControlInput = new PELTELOR.ElreVia.Controls.Controls.SynEdControl();
            this.labelInputString = new System.Windows.Forms.Label();
            this.synEdControlRegex = new PELTELOR.ElreVia.Controls.Controls.SynEdControl();
            this.labelRegex = new System.Windows.Forms.Label();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.filterRegexModelBindingSource)).BeginInit();
            this.groupBoxOptions.SuspendLayout();
            this.optionsTableLayoutPanel.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioButtonFirstMatch
            // 
            this.radioButtonFirstMatch.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radioButtonFirstMatch.AutoSize = true;
            this.optionsTableLayoutPanel.SetColumnSpan(this.radioButtonFirstMatch, 2);
            this.radioButtonFirstMatch.Location = new System.Drawing.Point(3, 26);
            this.radioButtonFirstMatch.Name = "radioButtonFirstMatch";
            this.radioButtonFirstMatch.Size = new System.Drawing.Size(96, 17);
            this.radioButtonFirstMatch.TabIndex = 1;
            this.radioButtonFirstMatch.Text = "Find first match";
            this.radioButtonFirstMatch.UseVisualStyleBackColor = true;
            // 
            // radioButtonAllMatches
            // 
            this.radioButtonAllMatches.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radioButtonAllMatches.AutoSize = true;
            this.radioButtonAllMatches.Location = new System.Drawing.Point(3, 73);
            this.radioButtonAllMatches.Name = "radioButtonAllMatches";
            this.radioButtonAllMatches.Size = new System.Drawing.Size(198, 17);
            this.radioButtonAllMatches.TabIndex = 3;
            this.radioButtonAllMatches.Text = "Find all matches, separate results by:";
            this.radioButtonAllMatches.UseVisualStyleBackColor = true;
            // 
            // radioButtonCheckMatch
            // 
            this.radioButtonCheckMatch.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radioButtonCheckMatch.AutoSize = true;
            this.radioButtonCheckMatch.Checked = true;
            this.optionsTableLayoutPanel.SetColumnSpan(this.radioButtonCheckMatch, 2);
            this.radioButtonCheckMatch.Location = new System.Drawing.Point(3, 3);
            this.radioButtonCheckMatch.Name = "radioButtonCheckMatch";
            this.radioButtonCheckMatch.Size = new System.Drawing.Size(103, 17);
            this.radioButtonCheckMatch.TabIndex = 0;
            this.radioButtonCheckMatch.TabStop = true;
            this.radioButtonCheckMatch.Text = "Check for match";
            this.radioButtonCheckMatch.UseVisualStyleBackColor = true;
            // 
            // radioButtonReplace
            // 
            this.radioButtonReplace.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radioButtonReplace.AutoSize = true;
            this.radioButtonReplace.Location = new System.Drawing.Point(3, 99);
            this.radioButtonReplace.Name = "radioButtonReplace";
            this.radioButtonReplace.Size = new System.Drawing.Size(133, 17);
            this.radioButtonReplace.TabIndex = 5;
            this.radioButtonReplace.Text = "Replace matches with:";
            this.radioButtonReplace.UseVisualStyleBackColor = true;
            this.radioButtonReplace.CheckedChanged += new System.EventHandler(this.radioButtons_CheckedChanged);
            // 
            // textBoxReplace
            // 
            this.textBoxReplace.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxReplace.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.filterRegexModelBindingSource, "Replacement", true));
            this.textBoxReplace.Enabled = false;
            this.textBoxReplace.Location = new System.Drawing.Point(207, 98);
            this.textBoxReplace.Name = "textBoxReplace";
            this.textBoxReplace.Size = new System.Drawing.Size(83, 20);
            this.textBoxReplace.TabIndex = 6;
            // 
            // filterRegexModelBindingSource
            // 
            this.filterRegexModelBindingSource.DataSource = typeof(FilterRegexModel);
            // 
            // groupBoxOptions
            // 
            this.groupBoxOptions.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.groupBoxOptions, 3);
            this.groupBoxOptions.Controls.Add(this.optionsTableLayoutPanel);
            this.groupBoxOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxOptions.Location = new System.Drawing.Point(3, 147);
            this.groupBoxOptions.Name = "groupBoxOptions";
            this.groupBoxOptions.Size = new System.Drawing.Size(299, 140);
            this.groupBoxOptions.TabIndex = 6;
            this.groupBoxOptions.TabStop = false;
            this.groupBoxOptions.Text = "Options";
            this.groupBoxOptions.TabIndexChanged += new System.EventHandler(this.radioButtons_CheckedChanged);
            // 
            // optionsTableLayoutPanel
            // 
            this.optionsTableLayoutPanel.AutoSize = true;
            this.optionsTableLayoutPanel.ColumnCount = 2;
            this.optionsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.optionsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.optionsTableLayoutPanel.Controls.Add(this.radioButtonCheckMatch, 0, 0);
            this.optionsTableLayoutPanel.Controls.Add(this.textBoxReplace, 1, 4);
            this.optionsTableLayoutPanel.Controls.Add(this.textBoxSeparator, 1, 3);
            this.optionsTableLayoutPanel.Controls.Add(this.radioButtonReplace, 0, 4);
            this.optionsTableLayoutPanel.Controls.Add(this.radioButtonMapNamedGroups, 0, 2);
            this.optionsTableLayoutPanel.Controls.Add(this.radioButtonFirstMatch, 0, 1);
            this.optionsTableLayoutPanel.Controls.Add(this.radioButtonAllMatches, 0, 3);
            this.optionsTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.optionsTableLayoutPanel.Location = new System.Drawing.Point(3, 16);
            this.optionsTableLayoutPanel.Name = "optionsTableLayoutPanel";
            this.optionsTableLayoutPanel.RowCount = 5;
            this.optionsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.optionsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.optionsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.optionsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.optionsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.optionsTableLayoutPanel.Size = new System.Drawing.Size(293, 121);
            this.optionsTableLayoutPanel.TabIndex = 7;
            // 
            // textBoxSeparator
            // 
            this.textBoxSeparator.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxSeparator.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.filterRegexModelBindingSource, "Separator", true));
            this.textBoxSeparator.Enabled = false;
            this.textBoxSeparator.Location = new System.Drawing.Point(207, 72);
            this.textBoxSeparator.Name = "textBoxSeparator";
            this.textBoxSeparator.Size = new System.Drawing.Size(83, 20);
            this.textBoxSeparator.TabIndex = 4;
            // 
            // radioButtonMapNamedGroups
            // 
            this.radioButtonMapNamedGroups.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radioButtonMapNamedGroups.AutoSize = true;
            this.optionsTableLayoutPanel.SetColumnSpan(this.radioButtonMapNamedGroups, 2);
            this.radioButtonMapNamedGroups.Location = new System.Drawing.Point(3, 49);
            this.radioButtonMapNamedGroups.Name = "radioButtonMapNamedGroups";
            this.radioButtonMapNamedGroups.Size = new System.Drawing.Size(206, 17);
            this.radioButtonMapNamedGroups.TabIndex = 2;
            this.radioButtonMapNamedGroups.Text = "Map named groups to output variables";
            this.radioButtonMapNamedGroups.UseVisualStyleBackColor = true;
            // 
            // labelOutputVariable
            // 
            this.labelOutputVariable.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelOutputVariable.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.labelOutputVariable, 2);
            this.labelOutputVariable.Location = new System.Drawing.Point(3, 124);
            this.labelOutputVariable.Name = "labelOutputVariable";
            this.labelOutputVariable.Size = new System.Drawing.Size(114, 13);
            this.labelOutputVariable.TabIndex = 4;
            this.labelOutputVariable.Text = "Output Variable Name:";
            // 
            // textBoxOutputVariable
            // 
            this.textBoxOutputVariable.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxOutputVariable.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.filterRegexModelBindingSource, "OutputVariable", true));
            this.textBoxOutputVariable.Location = new System.Drawing.Point(123, 121);
            this.textBoxOutputVariable.Name = "textBoxOutputVariable";
            this.textBoxOutputVariable.Size = new System.Drawing.Size(179, 20);
            this.textBoxOutputVariable.TabIndex = 5;
            // 
            // synEdControlInput
            // 
            this.synEdControlInput.AcceptsEnter = true;
            this.synEdControlInput.AcceptsEscape = true;
            this.synEdControlInput.AcceptsTab = true;
            this.synEdControlInput.CaretPosition = 0;
            this.tableLayoutPanel.SetColumnSpan(this.synEdControlInput, 3);
            this.synEdControlInput.ControlReturnForNewline = false;
            this.synEdControlInput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.synEdControlInput.FirstLine = 0;
            this.synEdControlInput.HorizontalOffset = 0;
            this.synEdControlInput.Location = new System.Drawing.Point(3, 16);
            this.synEdControlInput.MultiSelect = false;
            this.synEdControlInput.Name = "synEdControlInput";
            this.synEdControlInput.Overwrite = false;
            this.synEdControlInput.PaintReadOnlyState = true;
            this.synEdControlInput.SelectedText = null;
            this.synEdControlInput.Selection = new PELTELOR.ElreVia.Controls.Controls.Selection[0];
            this.synEdControlInput.SingleLine = false;
            this.synEdControlInput.Size = new System.Drawing.Size(299, 40);
            this.synEdControlInput.TabIndex = 13;
            // 
            // labelInputString
            // 
            this.labelInputString.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelInputString.AutoSize = true;
            this.labelInputString.Location = new System.Drawing.Point(3, 0);
            this.labelInputString.Name = "labelInputString";
            this.labelInputString.Size = new System.Drawing.Size(61, 13);
            this.labelInputString.TabIndex = 12;
            this.labelInputString.Text = "Input String";
            // 
            // synEdControlRegex
            // 
            this.synEdControlRegex.AcceptsEnter = true;
            this.synEdControlRegex.AcceptsEscape = true;
            this.synEdControlRegex.AcceptsTab = true;
            this.synEdControlRegex.CaretPosition = 0;
            this.tableLayoutPanel.SetColumnSpan(this.synEdControlRegex, 3);
            this.synEdControlRegex.ControlReturnForNewline = false;
            this.synEdControlRegex.Dock = System.Windows.Forms.DockStyle.Fill;
            this.synEdControlRegex.FirstLine = 0;
            this.synEdControlRegex.HorizontalOffset = 0;
            this.synEdControlRegex.Location = new System.Drawing.Point(3, 75);
            this.synEdControlRegex.MultiSelect = false;
            this.synEdControlRegex.Name = "synEdControlRegex";
            this.synEdControlRegex.Overwrite = false;
            this.synEdControlRegex.PaintReadOnlyState = true;
            this.synEdControlRegex.SelectedText = null;
            this.synEdControlRegex.Selection = new PELTELOR.ElreVia.Controls.Controls.Selection[0];
            this.synEdControlRegex.SingleLine = false;
            this.synEdControlRegex.Size = new System.Drawing.Size(299, 40);
            this.synEdControlRegex.TabIndex = 11;
            // 
            // labelRegex
            // 
            this.labelRegex.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelRegex.AutoSize = true;
            this.labelRegex.Location = new System.Drawing.Point(3, 59);
            this.labelRegex.Name = "labelRegex";
            this.labelRegex.Size = new System.Drawing.Size(98, 13);
            this.labelRegex.TabIndex = 10;
            this.labelRegex.Text = "Regular Expression";
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 3;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.synEdControlRegex, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.synEdControlInput, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.labelRegex, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.groupBoxOptions, 0, 5);
            this.tableLayoutPanel.Controls.Add(this.labelInputString, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.labelOutputVariable, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.textBoxOutputVariable, 2, 4);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 6;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(305, 290);
            this.tableLayoutPanel.TabIndex = 13;
            // 
            // FilterRegexPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "FilterRegexPage";
            this.Size = new System.Drawing.Size(305, 290);
            ((System.ComponentModel.ISupportInitialize)(this.filterRegexModelBindingSource)).EndInit();
            this.groupBoxOptions.ResumeLayout(false);
            this.groupBoxOptions.PerformLayout();
            this.optionsTableLayoutPanel.ResumeLayout(false);
            this.optionsTableLayoutPanel.PerformLayout();
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.RadioButton radioButtonFirstMatch;
        private System.Windows.Forms.RadioButton radioButtonAllMatches;
        private System.Windows.Forms.RadioButton radioButtonCheckMatch;
        private System.Windows.Forms.RadioButton radioButtonReplace;
        private System.Windows.Forms.TextBox textBoxReplace;
        private System.Windows.Forms.GroupBox groupBoxOptions;
        private System.Windows.Forms.Label labelOutputVariable;
        private System.Windows.Forms.TextBox textBoxOutputVariable;
        private System.Windows.Forms.TextBox textBoxSeparator;
        private System.Windows.Forms.RadioButton radioButtonMapNamedGroups;
        private System.Windows.Forms.BindingSource filterRegexModelBindingSource;
        private System.Windows.Forms.FontDialog fontDialog1;
        private PELTELOR.ElreVia.Controls.Controls.SynEdControl synEdControlInput;
        private System.Windows.Forms.Label labelInputString;
        private PELTELOR.ElreVia.Controls.Controls.SynEdControl synEdControlRegex;
        private System.Windows.Forms.Label labelRegex;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel optionsTableLayoutPanel;
    }
}

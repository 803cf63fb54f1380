namespace PELTELOR.ElreVia.TestDriverMonitoring.ConfigPages
{
    partial class CompareVariablePage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompareVariablePage));
            this._mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._variableLabel = new System.Windows.Forms.Label();
            this._timeoutLabel = new System.Windows.Forms.Label();
            this._compareTypeLabel = new System.Windows.Forms.Label();
            this._valueOrStartRangeLabel = new System.Windows.Forms.Label();
            this._endRangeLabel = new System.Windows.Forms.Label();
            this._timeoutTextBox = new System.Windows.Forms.TextBox();
            this._compareTypeComboBox = new System.Windows.Forms.ComboBox();
            this._valueOrStartRangeTextBox = new System.Windows.Forms.TextBox();
            this._endRangeTextBox = new System.Windows.Forms.TextBox();
            this._variableEditorPanel = new System.Windows.Forms.Panel();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._helpPanel = new System.Windows.Forms.Panel();
            this._helpLlabel = new System.Windows.Forms.Label();
            this._mainTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._helpPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _mainTableLayoutPanel
            // 
            resources.ApplyResources(this._mainTableLayoutPanel, "_mainTableLayoutPanel");
            this._mainTableLayoutPanel.Controls.Add(this._variableLabel, 0, 0);
            this._mainTableLayoutPanel.Controls.Add(this._timeoutLabel, 0, 1);
            this._mainTableLayoutPanel.Controls.Add(this._compareTypeLabel, 0, 2);
            this._mainTableLayoutPanel.Controls.Add(this._valueOrStartRangeLabel, 0, 3);
            this._mainTableLayoutPanel.Controls.Add(this._endRangeLabel, 0, 4);
            this._mainTableLayoutPanel.Controls.Add(this._timeoutTextBox, 1, 1);
            this._mainTableLayoutPanel.Controls.Add(this._compareTypeComboBox, 1, 2);
            this._mainTableLayoutPanel.Controls.Add(this._valueOrStartRangeTextBox, 1, 3);
            this._mainTableLayoutPanel.Controls.Add(this._endRangeTextBox, 1, 4);
            this._mainTableLayoutPanel.Controls.Add(this._variableEditorPanel, 1, 0);
            this._mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
            // 
            // _variableLabel
            // 
            resources.ApplyResources(this._variableLabel, "_variableLabel");
            this._variableLabel.Name = "_variableLabel";
            // 
            // _timeoutLabel
            // 
            resources.ApplyResources(this._timeoutLabel, "_timeoutLabel");
            this._timeoutLabel.Name = "_timeoutLabel";
            // 
            // _compareTypeLabel
            // 
            resources.ApplyResources(this._compareTypeLabel, "_compareTypeLabel");
            this._compareTypeLabel.Name = "_compareTypeLabel";
            // 
            // _valueOrStartRangeLabel
            // 
            resources.ApplyResources(this._valueOrStartRangeLabel, "_valueOrStartRangeLabel");
            this._valueOrStartRangeLabel.Name = "_valueOrStartRangeLabel";
            // 
            // _endRangeLabel
            // 
            resources.ApplyResources(this._endRangeLabel, "_endRangeLabel");
            this._endRangeLabel.Name = "_endRangeLabel";
            // 
            // _timeoutTextBox
            // 
            resources.ApplyResources(this._timeoutTextBox, "_timeoutTextBox");
            this._timeoutTextBox.Name = "_timeoutTextBox";
            this._timeoutTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _compareTypeComboBox
            // 
            resources.ApplyResources(this._compareTypeComboBox, "_compareTypeComboBox");
            this._compareTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._compareTypeComboBox.FormattingEnabled = true;
            this._compareTypeComboBox.Items.AddRange(new object[] {
            resources.GetString("_compareTypeComboBox.Items"),
            resources.GetString("_compareTypeComboBox.Items1"),
            resources.GetString("_compareTypeComboBox.Items2"),
            resources.GetString("_compareTypeComboBox.Items3"),
            resources.GetString("_compareTypeComboBox.Items4"),
            resources.GetString("_compareTypeComboBox.Items5"),
            resources.GetString("_compareTypeComboBox.Items6")});
            this._compareTypeComboBox.Name = "_compareTypeComboBox";
            this._compareTypeComboBox.SelectedIndexChanged += new System.EventHandler(this._compareTypeComboBox_SelectedIndexChanged);
            this._compareTypeComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _valueOrStartRangeTextBox
            // 
            resources.ApplyResources(this._valueOrStartRangeTextBox, "_valueOrStartRangeTextBox");
            this._valueOrStartRangeTextBox.Name = "_valueOrStartRangeTextBox";
            this._valueOrStartRangeTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _endRangeTextBox
            // 
            resources.ApplyResources(this._endRangeTextBox, "_endRangeTextBox");
            this._endRangeTextBox.Name = "_endRangeTextBox";
            this._endRangeTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _variableEditorPanel
            // 
            resources.ApplyResources(this._variableEditorPanel, "_variableEditorPanel");
            this._variableEditorPanel.Name = "_variableEditorPanel";
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // _helpPanel
            // 
            resources.ApplyResources(this._helpPanel, "_helpPanel");
            this._helpPanel.Controls.Add(this._helpLlabel);
            this._helpPanel.Name = "_helpPanel";
            // 
            // _helpLlabel
            // 
            resources.ApplyResources(this._helpLlabel, "_helpLlabel");
            this._helpLlabel.Name = "_helpLlabel";
            // 
            // CompareVariablePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._helpPanel);
            this.Controls.Add(this._mainTableLayoutPanel);
            this.Name = "CompareVariablePage";
            this._mainTableLayoutPanel.ResumeLayout(false);
            this._mainTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._helpPanel.ResumeLayout(false);
            this._helpPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel _mainTableLayoutPanel;
        private System.Windows.Forms.Label _variableLabel;
        private System.Windows.Forms.Label _timeoutLabel;
        private System.Windows.Forms.Label _compareTypeLabel;
        private System.Windows.Forms.Label _valueOrStartRangeLabel;
        private System.Windows.Forms.Label _endRangeLabel;
        private System.Windows.Forms.TextBox _timeoutTextBox;
        private System.Windows.Forms.ComboBox _compareTypeComboBox;
        private System.Windows.Forms.TextBox _valueOrStartRangeTextBox;
        private System.Windows.Forms.TextBox _endRangeTextBox;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.Panel _helpPanel;
        private System.Windows.Forms.Label _helpLlabel;
        private System.Windows.Forms.Panel _variableEditorPanel;
    }
}

namespace PELTELOR.ElreVia.TestDriverSystem.ConfigPages
{
    partial class ExecuteExternalCommandPage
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExecuteExternalCommandPage));
            this._commandGroupBox = new System.Windows.Forms.GroupBox();
            this._commandTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._cmdExecutableLabel = new System.Windows.Forms.Label();
            this._cmdArgumentsLabel = new System.Windows.Forms.Label();
            this._cmdWorkDirLabel = new System.Windows.Forms.Label();
            this._cmdOnlyStartCheckBox = new System.Windows.Forms.CheckBox();
            this._cmdSaveProcessLabel = new System.Windows.Forms.Label();
            this._cmdExecutableTextBox = new System.Windows.Forms.TextBox();
            this._cmdArgumentsTextBox = new System.Windows.Forms.TextBox();
            this._cmdWorkDirTextBox = new System.Windows.Forms.TextBox();
            this._cmdSaveProcessTextBox = new System.Windows.Forms.TextBox();
            this._checkPreviousTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._checkPreviousCheckBox = new System.Windows.Forms.CheckBox();
            this._checkPreviousTextBox = new System.Windows.Forms.TextBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._checkPreviousPanel = new System.Windows.Forms.Panel();
            this._helpLabel = new System.Windows.Forms.Label();
            this._resultGroupBox = new System.Windows.Forms.GroupBox();
            this._resultTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._resultWaitForExitLabel = new System.Windows.Forms.Label();
            this._resultExitCodeLabel = new System.Windows.Forms.Label();
            this._resultSaveStdoutToLabel = new System.Windows.Forms.Label();
            this._resultWaitForExitInfoLabel = new System.Windows.Forms.Label();
            this._resultExitCodeInfoLabel = new System.Windows.Forms.Label();
            this._resultSaveStdoutToInfoLabel = new System.Windows.Forms.Label();
            this._resultWaitForExitTextBox = new System.Windows.Forms.TextBox();
            this._resultExitCodeTextBox = new System.Windows.Forms.TextBox();
            this._resultSaveStdoutToTextBox = new System.Windows.Forms.TextBox();
            this._resultConformsLabel = new System.Windows.Forms.Label();
            this._resultConformsTextBox = new System.Windows.Forms.TextBox();
            this._resultFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._checkResultFromStdoutCheckBox = new System.Windows.Forms.CheckBox();
            this._resultContainModeCheckBox = new System.Windows.Forms.CheckBox();
            this._commandGroupBox.SuspendLayout();
            this._commandTableLayoutPanel.SuspendLayout();
            this._checkPreviousTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._checkPreviousPanel.SuspendLayout();
            this._resultGroupBox.SuspendLayout();
            this._resultTableLayoutPanel.SuspendLayout();
            this._resultFlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _commandGroupBox
            // 
            resources.ApplyResources(this._commandGroupBox, "_commandGroupBox");
            this._commandGroupBox.Controls.Add(this._commandTableLayoutPanel);
            this._commandGroupBox.Name = "_commandGroupBox";
            this._commandGroupBox.TabStop = false;
            // 
            // _commandTableLayoutPanel
            // 
            resources.ApplyResources(this._commandTableLayoutPanel, "_commandTableLayoutPanel");
            this._commandTableLayoutPanel.Controls.Add(this._cmdExecutableLabel, 0, 0);
            this._commandTableLayoutPanel.Controls.Add(this._cmdArgumentsLabel, 0, 1);
            this._commandTableLayoutPanel.Controls.Add(this._cmdWorkDirLabel, 0, 2);
            this._commandTableLayoutPanel.Controls.Add(this._cmdOnlyStartCheckBox, 0, 3);
            this._commandTableLayoutPanel.Controls.Add(this._cmdSaveProcessLabel, 1, 3);
            this._commandTableLayoutPanel.Controls.Add(this._cmdExecutableTextBox, 1, 0);
            this._commandTableLayoutPanel.Controls.Add(this._cmdArgumentsTextBox, 1, 1);
            this._commandTableLayoutPanel.Controls.Add(this._cmdWorkDirTextBox, 1, 2);
            this._commandTableLayoutPanel.Controls.Add(this._cmdSaveProcessTextBox, 2, 3);
            this._commandTableLayoutPanel.Name = "_commandTableLayoutPanel";
            // 
            // _cmdExecutableLabel
            // 
            resources.ApplyResources(this._cmdExecutableLabel, "_cmdExecutableLabel");
            this._cmdExecutableLabel.Name = "_cmdExecutableLabel";
            // 
            // _cmdArgumentsLabel
            // 
            resources.ApplyResources(this._cmdArgumentsLabel, "_cmdArgumentsLabel");
            this._cmdArgumentsLabel.Name = "_cmdArgumentsLabel";
            // 
            // _cmdWorkDirLabel
            // 
            resources.ApplyResources(this._cmdWorkDirLabel, "_cmdWorkDirLabel");
            this._cmdWorkDirLabel.Name = "_cmdWorkDirLabel";
            // 
            // _cmdOnlyStartCheckBox
            // 
            resources.ApplyResources(this._cmdOnlyStartCheckBox, "_cmdOnlyStartCheckBox");
            this._cmdOnlyStartCheckBox.Name = "_cmdOnlyStartCheckBox";
            this._cmdOnlyStartCheckBox.UseVisualStyleBackColor = true;
            this._cmdOnlyStartCheckBox.CheckedChanged += new System.EventHandler(this._cmdOnlyStartCheckBox_CheckedChanged);
            this._cmdOnlyStartCheckBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _cmdSaveProcessLabel
            // 
            resources.ApplyResources(this._cmdSaveProcessLabel, "_cmdSaveProcessLabel");
            this._cmdSaveProcessLabel.Name = "_cmdSaveProcessLabel";
            // 
            // _cmdExecutableTextBox
            // 
            resources.ApplyResources(this._cmdExecutableTextBox, "_cmdExecutableTextBox");
            this._commandTableLayoutPanel.SetColumnSpan(this._cmdExecutableTextBox, 2);
            this._cmdExecutableTextBox.Name = "_cmdExecutableTextBox";
            this._cmdExecutableTextBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _cmdArgumentsTextBox
            // 
            resources.ApplyResources(this._cmdArgumentsTextBox, "_cmdArgumentsTextBox");
            this._commandTableLayoutPanel.SetColumnSpan(this._cmdArgumentsTextBox, 2);
            this._cmdArgumentsTextBox.Name = "_cmdArgumentsTextBox";
            this._cmdArgumentsTextBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _cmdWorkDirTextBox
            // 
            resources.ApplyResources(this._cmdWorkDirTextBox, "_cmdWorkDirTextBox");
            this._commandTableLayoutPanel.SetColumnSpan(this._cmdWorkDirTextBox, 2);
            this._cmdWorkDirTextBox.Name = "_cmdWorkDirTextBox";
            this._cmdWorkDirTextBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _cmdSaveProcessTextBox
            // 
            resources.ApplyResources(this._cmdSaveProcessTextBox, "_cmdSaveProcessTextBox");
            this._cmdSaveProcessTextBox.Name = "_cmdSaveProcessTextBox";
            this._cmdSaveProcessTextBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _checkPreviousTableLayoutPanel
            // 
            resources.ApplyResources(this._checkPreviousTableLayoutPanel, "_checkPreviousTableLayoutPanel");
            this._checkPreviousTableLayoutPanel.Controls.Add(this._checkPreviousCheckBox, 0, 0);
            this._checkPreviousTableLayoutPanel.Controls.Add(this._checkPreviousTextBox, 1, 0);
            this._checkPreviousTableLayoutPanel.Name = "_checkPreviousTableLayoutPanel";
            // 
            // _checkPreviousCheckBox
            // 
            resources.ApplyResources(this._checkPreviousCheckBox, "_checkPreviousCheckBox");
            this._checkPreviousCheckBox.Name = "_checkPreviousCheckBox";
            this._checkPreviousCheckBox.UseVisualStyleBackColor = true;
            this._checkPreviousCheckBox.CheckedChanged += new System.EventHandler(this._checkPreviousCheckBox_CheckedChanged);
            this._checkPreviousCheckBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _checkPreviousTextBox
            // 
            resources.ApplyResources(this._checkPreviousTextBox, "_checkPreviousTextBox");
            this._checkPreviousTextBox.Name = "_checkPreviousTextBox";
            this._checkPreviousTextBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // _checkPreviousPanel
            // 
            resources.ApplyResources(this._checkPreviousPanel, "_checkPreviousPanel");
            this._checkPreviousPanel.Controls.Add(this._checkPreviousTableLayoutPanel);
            this._checkPreviousPanel.Name = "_checkPreviousPanel";
            // 
            // _helpLabel
            // 
            resources.ApplyResources(this._helpLabel, "_helpLabel");
            this._helpLabel.Name = "_helpLabel";
            // 
            // _resultGroupBox
            // 
            resources.ApplyResources(this._resultGroupBox, "_resultGroupBox");
            this._resultGroupBox.Controls.Add(this._resultTableLayoutPanel);
            this._resultGroupBox.Name = "_resultGroupBox";
            this._resultGroupBox.TabStop = false;
            // 
            // _resultTableLayoutPanel
            // 
            resources.ApplyResources(this._resultTableLayoutPanel, "_resultTableLayoutPanel");
            this._resultTableLayoutPanel.Controls.Add(this._resultWaitForExitLabel, 0, 0);
            this._resultTableLayoutPanel.Controls.Add(this._resultExitCodeLabel, 0, 1);
            this._resultTableLayoutPanel.Controls.Add(this._resultSaveStdoutToLabel, 0, 2);
            this._resultTableLayoutPanel.Controls.Add(this._resultWaitForExitInfoLabel, 2, 0);
            this._resultTableLayoutPanel.Controls.Add(this._resultExitCodeInfoLabel, 2, 1);
            this._resultTableLayoutPanel.Controls.Add(this._resultSaveStdoutToInfoLabel, 2, 2);
            this._resultTableLayoutPanel.Controls.Add(this._resultWaitForExitTextBox, 1, 0);
            this._resultTableLayoutPanel.Controls.Add(this._resultExitCodeTextBox, 1, 1);
            this._resultTableLayoutPanel.Controls.Add(this._resultSaveStdoutToTextBox, 1, 2);
            this._resultTableLayoutPanel.Controls.Add(this._resultConformsLabel, 0, 4);
            this._resultTableLayoutPanel.Controls.Add(this._resultConformsTextBox, 1, 4);
            this._resultTableLayoutPanel.Controls.Add(this._resultFlowLayoutPanel, 0, 3);
            this._resultTableLayoutPanel.Name = "_resultTableLayoutPanel";
            // 
            // _resultWaitForExitLabel
            // 
            resources.ApplyResources(this._resultWaitForExitLabel, "_resultWaitForExitLabel");
            this._resultWaitForExitLabel.Name = "_resultWaitForExitLabel";
            // 
            // _resultExitCodeLabel
            // 
            resources.ApplyResources(this._resultExitCodeLabel, "_resultExitCodeLabel");
            this._resultExitCodeLabel.Name = "_resultExitCodeLabel";
            // 
            // _resultSaveStdoutToLabel
            // 
            resources.ApplyResources(this._resultSaveStdoutToLabel, "_resultSaveStdoutToLabel");
            this._resultSaveStdoutToLabel.Name = "_resultSaveStdoutToLabel";
            // 
            // _resultWaitForExitInfoLabel
            // 
            resources.ApplyResources(this._resultWaitForExitInfoLabel, "_resultWaitForExitInfoLabel");
            this._resultWaitForExitInfoLabel.Name = "_resultWaitForExitInfoLabel";
            // 
            // _resultExitCodeInfoLabel
            // 
            resources.ApplyResources(this._resultExitCodeInfoLabel, "_resultExitCodeInfoLabel");
            this._resultExitCodeInfoLabel.Name = "_resultExitCodeInfoLabel";
            // 
            // _resultSaveStdoutToInfoLabel
            // 
            resources.ApplyResources(this._resultSaveStdoutToInfoLabel, "_resultSaveStdoutToInfoLabel");
            this._resultSaveStdoutToInfoLabel.Name = "_resultSaveStdoutToInfoLabel";
            // 
            // _resultWaitForExitTextBox
            // 
            resources.ApplyResources(this._resultWaitForExitTextBox, "_resultWaitForExitTextBox");
            this._resultWaitForExitTextBox.Name = "_resultWaitForExitTextBox";
            this._resultWaitForExitTextBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _resultExitCodeTextBox
            // 
            resources.ApplyResources(this._resultExitCodeTextBox, "_resultExitCodeTextBox");
            this._resultExitCodeTextBox.Name = "_resultExitCodeTextBox";
            this._resultExitCodeTextBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _resultSaveStdoutToTextBox
            // 
            resources.ApplyResources(this._resultSaveStdoutToTextBox, "_resultSaveStdoutToTextBox");
            this._resultSaveStdoutToTextBox.Name = "_resultSaveStdoutToTextBox";
            this._resultSaveStdoutToTextBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _resultConformsLabel
            // 
            resources.ApplyResources(this._resultConformsLabel, "_resultConformsLabel");
            this._resultConformsLabel.Name = "_resultConformsLabel";
            // 
            // _resultConformsTextBox
            // 
            this._resultTableLayoutPanel.SetColumnSpan(this._resultConformsTextBox, 2);
            resources.ApplyResources(this._resultConformsTextBox, "_resultConformsTextBox");
            this._resultConformsTextBox.Name = "_resultConformsTextBox";
            this._resultConformsTextBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _resultFlowLayoutPanel
            // 
            resources.ApplyResources(this._resultFlowLayoutPanel, "_resultFlowLayoutPanel");
            this._resultTableLayoutPanel.SetColumnSpan(this._resultFlowLayoutPanel, 2);
            this._resultFlowLayoutPanel.Controls.Add(this._checkResultFromStdoutCheckBox);
            this._resultFlowLayoutPanel.Controls.Add(this._resultContainModeCheckBox);
            this._resultFlowLayoutPanel.Name = "_resultFlowLayoutPanel";
            // 
            // _checkResultFromStdoutCheckBox
            // 
            resources.ApplyResources(this._checkResultFromStdoutCheckBox, "_checkResultFromStdoutCheckBox");
            this._checkResultFromStdoutCheckBox.Name = "_checkResultFromStdoutCheckBox";
            this._checkResultFromStdoutCheckBox.UseVisualStyleBackColor = true;
            this._checkResultFromStdoutCheckBox.CheckedChanged += new System.EventHandler(this._checkResultFromStdoutCheckBox_CheckedChanged);
            this._checkResultFromStdoutCheckBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _resultContainModeCheckBox
            // 
            resources.ApplyResources(this._resultContainModeCheckBox, "_resultContainModeCheckBox");
            this._resultContainModeCheckBox.Name = "_resultContainModeCheckBox";
            this._resultContainModeCheckBox.UseVisualStyleBackColor = true;
            this._resultContainModeCheckBox.CheckedChanged += new System.EventHandler(this._resultContainModeCheckBox_CheckedChanged);
            this._resultContainModeCheckBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // ExecuteExternalCommandPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._helpLabel);
            this.Controls.Add(this._resultGroupBox);
            this.Controls.Add(this._checkPreviousPanel);
            this.Controls.Add(this._commandGroupBox);
            this.Name = "ExecuteExternalCommandPage";
            this._commandGroupBox.ResumeLayout(false);
            this._commandGroupBox.PerformLayout();
            this._commandTableLayoutPanel.ResumeLayout(false);
            this._commandTableLayoutPanel.PerformLayout();
            this._checkPreviousTableLayoutPanel.ResumeLayout(false);
            this._checkPreviousTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._checkPreviousPanel.ResumeLayout(false);
            this._checkPreviousPanel.PerformLayout();
            this._resultGroupBox.ResumeLayout(false);
            this._resultGroupBox.PerformLayout();
            this._resultTableLayoutPanel.ResumeLayout(false);
            this._resultTableLayoutPanel.PerformLayout();
            this._resultFlowLayoutPanel.ResumeLayout(false);
            this._resultFlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.GroupBox _commandGroupBox;
        private System.Windows.Forms.TableLayoutPanel _checkPreviousTableLayoutPanel;
        private System.Windows.Forms.CheckBox _checkPreviousCheckBox;
        private System.Windows.Forms.TextBox _checkPreviousTextBox;
        private System.Windows.Forms.TableLayoutPanel _commandTableLayoutPanel;
        private System.Windows.Forms.Label _cmdExecutableLabel;
        private System.Windows.Forms.Label _cmdArgumentsLabel;
        private System.Windows.Forms.Label _cmdWorkDirLabel;
        private System.Windows.Forms.CheckBox _cmdOnlyStartCheckBox;
        private System.Windows.Forms.Label _cmdSaveProcessLabel;
        private System.Windows.Forms.TextBox _cmdExecutableTextBox;
        private System.Windows.Forms.TextBox _cmdArgumentsTextBox;
        private System.Windows.Forms.TextBox _cmdWorkDirTextBox;
        private System.Windows.Forms.TextBox _cmdSaveProcessTextBox;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.Label _helpLabel;
        private System.Windows.Forms.GroupBox _resultGroupBox;
        private System.Windows.Forms.TableLayoutPanel _resultTableLayoutPanel;
        private System.Windows.Forms.Label _resultWaitForExitLabel;
        private System.Windows.Forms.Label _resultExitCodeLabel;
        private System.Windows.Forms.Label _resultSaveStdoutToLabel;
        private System.Windows.Forms.Label _resultWaitForExitInfoLabel;
        private System.Windows.Forms.Label _resultExitCodeInfoLabel;
        private System.Windows.Forms.Label _resultSaveStdoutToInfoLabel;
        private System.Windows.Forms.TextBox _resultWaitForExitTextBox;
        private System.Windows.Forms.TextBox _resultExitCodeTextBox;
        private System.Windows.Forms.TextBox _resultSaveStdoutToTextBox;
        private System.Windows.Forms.Label _resultConformsLabel;
        private System.Windows.Forms.TextBox _resultConformsTextBox;
        private System.Windows.Forms.FlowLayoutPanel _resultFlowLayoutPanel;
        private System.Windows.Forms.CheckBox _checkResultFromStdoutCheckBox;
        private System.Windows.Forms.CheckBox _resultContainModeCheckBox;
        private System.Windows.Forms.Panel _checkPreviousPanel;
    }
}

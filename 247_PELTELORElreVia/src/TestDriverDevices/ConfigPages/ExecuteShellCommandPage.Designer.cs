namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    partial class ExecuteShellCommandPage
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

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExecuteShellCommandPage));
            this._mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._deviceNameLabel = new System.Windows.Forms.Label();
            this._commandLabel = new System.Windows.Forms.Label();
            this._timeoutLabel = new System.Windows.Forms.Label();
            this._commandTextBox = new System.Windows.Forms.TextBox();
            this._timeoutTextBox = new System.Windows.Forms.TextBox();
            this._resultGroupBox = new System.Windows.Forms.GroupBox();
            this._resultTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._expectedResultTextBox = new System.Windows.Forms.TextBox();
            this._saveResultTextBox = new System.Windows.Forms.TextBox();
            this._saveResultLabel = new System.Windows.Forms.Label();
            this._infoLabel = new System.Windows.Forms.Label();
            this._resultDoNotCheckRadioButton = new System.Windows.Forms.RadioButton();
            this._resultMatchStringRadioButton = new System.Windows.Forms.RadioButton();
            this._resultMatchRegexRadioButton = new System.Windows.Forms.RadioButton();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._mainTableLayoutPanel.SuspendLayout();
            this._resultGroupBox.SuspendLayout();
            this._resultTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _mainTableLayoutPanel
            // 
            resources.ApplyResources(this._mainTableLayoutPanel, "_mainTableLayoutPanel");
            this._mainTableLayoutPanel.Controls.Add(this._deviceNameLabel, 0, 0);
            this._mainTableLayoutPanel.Controls.Add(this._commandLabel, 0, 1);
            this._mainTableLayoutPanel.Controls.Add(this._timeoutLabel, 0, 2);
            this._mainTableLayoutPanel.Controls.Add(this._commandTextBox, 1, 1);
            this._mainTableLayoutPanel.Controls.Add(this._timeoutTextBox, 1, 2);
            this._mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
            // 
            // _deviceNameLabel
            // 
            resources.ApplyResources(this._deviceNameLabel, "_deviceNameLabel");
            this._deviceNameLabel.Name = "_deviceNameLabel";
            // 
            // _commandLabel
            // 
            resources.ApplyResources(this._commandLabel, "_commandLabel");
            this._commandLabel.Name = "_commandLabel";
            // 
            // _timeoutLabel
            // 
            resources.ApplyResources(this._timeoutLabel, "_timeoutLabel");
            this._timeoutLabel.Name = "_timeoutLabel";
            // 
            // _commandTextBox
            // 
            resources.ApplyResources(this._commandTextBox, "_commandTextBox");
            this._commandTextBox.Name = "_commandTextBox";
            this._commandTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _timeoutTextBox
            // 
            resources.ApplyResources(this._timeoutTextBox, "_timeoutTextBox");
            this._timeoutTextBox.Name = "_timeoutTextBox";
            this._timeoutTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _resultGroupBox
            // 
            this._resultGroupBox.Controls.Add(this._resultTableLayoutPanel);
            resources.ApplyResources(this._resultGroupBox, "_resultGroupBox");
            this._resultGroupBox.Name = "_resultGroupBox";
            this._resultGroupBox.TabStop = false;
            // 
            // _resultTableLayoutPanel
            // 
            resources.ApplyResources(this._resultTableLayoutPanel, "_resultTableLayoutPanel");
            this._resultTableLayoutPanel.Controls.Add(this._expectedResultTextBox, 0, 3);
            this._resultTableLayoutPanel.Controls.Add(this._saveResultTextBox, 1, 4);
            this._resultTableLayoutPanel.Controls.Add(this._saveResultLabel, 0, 4);
            this._resultTableLayoutPanel.Controls.Add(this._infoLabel, 0, 5);
            this._resultTableLayoutPanel.Controls.Add(this._resultDoNotCheckRadioButton, 0, 0);
            this._resultTableLayoutPanel.Controls.Add(this._resultMatchStringRadioButton, 0, 1);
            this._resultTableLayoutPanel.Controls.Add(this._resultMatchRegexRadioButton, 0, 2);
            this._resultTableLayoutPanel.Name = "_resultTableLayoutPanel";
            // 
            // _expectedResultTextBox
            // 
            this._resultTableLayoutPanel.SetColumnSpan(this._expectedResultTextBox, 2);
            resources.ApplyResources(this._expectedResultTextBox, "_expectedResultTextBox");
            this._expectedResultTextBox.Name = "_expectedResultTextBox";
            this._expectedResultTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _saveResultTextBox
            // 
            resources.ApplyResources(this._saveResultTextBox, "_saveResultTextBox");
            this._saveResultTextBox.Name = "_saveResultTextBox";
            this._saveResultTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _saveResultLabel
            // 
            resources.ApplyResources(this._saveResultLabel, "_saveResultLabel");
            this._saveResultLabel.Name = "_saveResultLabel";
            // 
            // _infoLabel
            // 
            resources.ApplyResources(this._infoLabel, "_infoLabel");
            this._resultTableLayoutPanel.SetColumnSpan(this._infoLabel, 2);
            this._infoLabel.Name = "_infoLabel";
            // 
            // _resultDoNotCheckRadioButton
            // 
            resources.ApplyResources(this._resultDoNotCheckRadioButton, "_resultDoNotCheckRadioButton");
            this._resultTableLayoutPanel.SetColumnSpan(this._resultDoNotCheckRadioButton, 2);
            this._resultDoNotCheckRadioButton.Name = "_resultDoNotCheckRadioButton";
            this._resultDoNotCheckRadioButton.TabStop = true;
            this._resultDoNotCheckRadioButton.UseVisualStyleBackColor = true;
            this._resultDoNotCheckRadioButton.CheckedChanged += new System.EventHandler(this.ResultRadioButtons_CheckedChanged);
            this._resultDoNotCheckRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _resultMatchStringRadioButton
            // 
            resources.ApplyResources(this._resultMatchStringRadioButton, "_resultMatchStringRadioButton");
            this._resultTableLayoutPanel.SetColumnSpan(this._resultMatchStringRadioButton, 2);
            this._resultMatchStringRadioButton.Name = "_resultMatchStringRadioButton";
            this._resultMatchStringRadioButton.TabStop = true;
            this._resultMatchStringRadioButton.UseVisualStyleBackColor = true;
            this._resultMatchStringRadioButton.CheckedChanged += new System.EventHandler(this.ResultRadioButtons_CheckedChanged);
            this._resultMatchStringRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _resultMatchRegexRadioButton
            // 
            resources.ApplyResources(this._resultMatchRegexRadioButton, "_resultMatchRegexRadioButton");
            this._resultTableLayoutPanel.SetColumnSpan(this._resultMatchRegexRadioButton, 2);
            this._resultMatchRegexRadioButton.Name = "_resultMatchRegexRadioButton";
            this._resultMatchRegexRadioButton.TabStop = true;
            this._resultMatchRegexRadioButton.UseVisualStyleBackColor = true;
            this._resultMatchRegexRadioButton.CheckedChanged += new System.EventHandler(this.ResultRadioButtons_CheckedChanged);
            this._resultMatchRegexRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // ExecuteShellCommandPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._resultGroupBox);
            this.Controls.Add(this._mainTableLayoutPanel);
            this.Name = "ExecuteShellCommandPage";
            this._mainTableLayoutPanel.ResumeLayout(false);
            this._mainTableLayoutPanel.PerformLayout();
            this._resultGroupBox.ResumeLayout(false);
            this._resultTableLayoutPanel.ResumeLayout(false);
            this._resultTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion //Vom Komponenten-Designer generierter Code

        private System.Windows.Forms.TableLayoutPanel _mainTableLayoutPanel;
        private System.Windows.Forms.Label _deviceNameLabel;
        private System.Windows.Forms.Label _commandLabel;
        private System.Windows.Forms.Label _timeoutLabel;
        private System.Windows.Forms.TextBox _commandTextBox;
        private System.Windows.Forms.TextBox _timeoutTextBox;
        private System.Windows.Forms.GroupBox _resultGroupBox;
        private System.Windows.Forms.TableLayoutPanel _resultTableLayoutPanel;
        private System.Windows.Forms.TextBox _expectedResultTextBox;
        private System.Windows.Forms.TextBox _saveResultTextBox;
        private System.Windows.Forms.Label _saveResultLabel;
        private System.Windows.Forms.Label _infoLabel;
        private System.Windows.Forms.RadioButton _resultDoNotCheckRadioButton;
        private System.Windows.Forms.RadioButton _resultMatchStringRadioButton;
        private System.Windows.Forms.RadioButton _resultMatchRegexRadioButton;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ToolTip _toolTip;
    }
}

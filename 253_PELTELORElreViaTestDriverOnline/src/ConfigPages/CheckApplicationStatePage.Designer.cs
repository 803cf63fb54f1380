using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDriverOnline.ConfigPages
{
    partial class CheckApplicationStatePage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckApplicationStatePage));
            this._tableLayoutPanel = new TableLayoutPanel();
            this._applicationLabel = new System.Windows.Forms.Label();
            this._delayLabel = new System.Windows.Forms.Label();
            this._timeoutLabel = new System.Windows.Forms.Label();
            this._delayTextBox = new System.Windows.Forms.TextBox();
            this._timeoutTextBox = new System.Windows.Forms.TextBox();
            this._applicationComboBox = new System.Windows.Forms.ComboBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._applicationStateGroupBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._appStateRunRadioButton = new System.Windows.Forms.RadioButton();
            this._appStateStopRadioButton = new System.Windows.Forms.RadioButton();
            this._appStateHaltOnBPRadioButton = new System.Windows.Forms.RadioButton();
            this._appStateDebugStepRadioButton = new System.Windows.Forms.RadioButton();
            this._appStateSingleCycleRadioButton = new System.Windows.Forms.RadioButton();
            this._appStateExceptionCheckBox = new System.Windows.Forms.CheckBox();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._applicationStateGroupBox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(this._applicationLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._delayLabel, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._timeoutLabel, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._delayTextBox, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._timeoutTextBox, 1, 2);
            this._tableLayoutPanel.Controls.Add(this._applicationComboBox, 1, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _applicationLabel
            // 
            resources.ApplyResources(this._applicationLabel, "_applicationLabel");
            this._applicationLabel.Name = "_applicationLabel";
            // 
            // _delayLabel
            // 
            resources.ApplyResources(this._delayLabel, "_delayLabel");
            this._delayLabel.Name = "_delayLabel";
            // 
            // _timeoutLabel
            // 
            resources.ApplyResources(this._timeoutLabel, "_timeoutLabel");
            this._timeoutLabel.Name = "_timeoutLabel";
            // 
            // _delayTextBox
            // 
            resources.ApplyResources(this._delayTextBox, "_delayTextBox");
            this._delayTextBox.Name = "_delayTextBox";
            this._delayTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _timeoutTextBox
            // 
            resources.ApplyResources(this._timeoutTextBox, "_timeoutTextBox");
            this._timeoutTextBox.Name = "_timeoutTextBox";
            this._timeoutTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _applicationComboBox
            // 
            resources.ApplyResources(this._applicationComboBox, "_applicationComboBox");
            this._applicationComboBox.FormattingEnabled = true;
            this._applicationComboBox.Name = "_applicationComboBox";
            this._applicationComboBox.DropDown += new System.EventHandler(this._applicationComboBox_DropDown);
            this._applicationComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // _applicationStateGroupBox
            // 
            resources.ApplyResources(this._applicationStateGroupBox, "_applicationStateGroupBox");
            this._applicationStateGroupBox.Controls.Add(this.tableLayoutPanel1);
            this._applicationStateGroupBox.Name = "_applicationStateGroupBox";
            this._applicationStateGroupBox.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._appStateRunRadioButton, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._appStateStopRadioButton, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._appStateHaltOnBPRadioButton, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._appStateDebugStepRadioButton, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._appStateSingleCycleRadioButton, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this._appStateExceptionCheckBox, 1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _appStateRunRadioButton
            // 
            resources.ApplyResources(this._appStateRunRadioButton, "_appStateRunRadioButton");
            this._appStateRunRadioButton.Name = "_appStateRunRadioButton";
            this._appStateRunRadioButton.TabStop = true;
            this._appStateRunRadioButton.UseVisualStyleBackColor = true;
            this._appStateRunRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _appStateStopRadioButton
            // 
            resources.ApplyResources(this._appStateStopRadioButton, "_appStateStopRadioButton");
            this._appStateStopRadioButton.Name = "_appStateStopRadioButton";
            this._appStateStopRadioButton.TabStop = true;
            this._appStateStopRadioButton.UseVisualStyleBackColor = true;
            this._appStateStopRadioButton.CheckedChanged += new System.EventHandler(this.OnApplicationStateChanged);
            this._appStateStopRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _appStateHaltOnBPRadioButton
            // 
            resources.ApplyResources(this._appStateHaltOnBPRadioButton, "_appStateHaltOnBPRadioButton");
            this._appStateHaltOnBPRadioButton.Name = "_appStateHaltOnBPRadioButton";
            this._appStateHaltOnBPRadioButton.TabStop = true;
            this._appStateHaltOnBPRadioButton.UseVisualStyleBackColor = true;
            this._appStateHaltOnBPRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _appStateDebugStepRadioButton
            // 
            resources.ApplyResources(this._appStateDebugStepRadioButton, "_appStateDebugStepRadioButton");
            this._appStateDebugStepRadioButton.Name = "_appStateDebugStepRadioButton";
            this._appStateDebugStepRadioButton.TabStop = true;
            this._appStateDebugStepRadioButton.UseVisualStyleBackColor = true;
            this._appStateDebugStepRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _appStateSingleCycleRadioButton
            // 
            resources.ApplyResources(this._appStateSingleCycleRadioButton, "_appStateSingleCycleRadioButton");
            this._appStateSingleCycleRadioButton.Name = "_appStateSingleCycleRadioButton";
            this._appStateSingleCycleRadioButton.TabStop = true;
            this._appStateSingleCycleRadioButton.UseVisualStyleBackColor = true;
            this._appStateSingleCycleRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _appStateExceptionCheckBox
            // 
            resources.ApplyResources(this._appStateExceptionCheckBox, "_appStateExceptionCheckBox");
            this._appStateExceptionCheckBox.Name = "_appStateExceptionCheckBox";
            this._appStateExceptionCheckBox.UseVisualStyleBackColor = true;
            this._appStateExceptionCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // CheckApplicationStatePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._applicationStateGroupBox);
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "CheckApplicationStatePage";
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._applicationStateGroupBox.ResumeLayout(false);
            this._applicationStateGroupBox.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.Label _applicationLabel;
        private System.Windows.Forms.Label _delayLabel;
        private System.Windows.Forms.Label _timeoutLabel;
        private System.Windows.Forms.TextBox _delayTextBox;
        private System.Windows.Forms.TextBox _timeoutTextBox;
        private System.Windows.Forms.ComboBox _applicationComboBox;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private GroupBox _applicationStateGroupBox;
        private TableLayoutPanel tableLayoutPanel1;
        private RadioButton _appStateRunRadioButton;
        private RadioButton _appStateStopRadioButton;
        private RadioButton _appStateHaltOnBPRadioButton;
        private RadioButton _appStateDebugStepRadioButton;
        private RadioButton _appStateSingleCycleRadioButton;
        private CheckBox _appStateExceptionCheckBox;
        private ToolTip _toolTip;
    }
}

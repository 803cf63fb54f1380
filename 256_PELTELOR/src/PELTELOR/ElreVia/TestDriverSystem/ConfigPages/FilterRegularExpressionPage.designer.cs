using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TestManager;

namespace PELTELOR.ElreVia.TestDriverSystem.ConfigPages
{
    /// <summary>
    /// Configpage of FilterRegularExpression TestAction
    /// </summary>
    public partial class FilterRegularExpressionPage 
    {
        /// <summary>
        /// This method is called when the control is disposed
        /// </summary>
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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterRegularExpressionPage));
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._inputStringLabel = new System.Windows.Forms.Label();
            this._regExLabel = new System.Windows.Forms.Label();
            this._regExTextBox = new System.Windows.Forms.TextBox();
            this._inputStringTextBox = new System.Windows.Forms.TextBox();
            this._outputVariableLabel = new System.Windows.Forms.Label();
            this._outputVariableTextBox = new System.Windows.Forms.TextBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._outputOptionsGroupBox = new System.Windows.Forms.GroupBox();
            this._outputOptionsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._outOptFindAllMatchesRadioButton = new System.Windows.Forms.RadioButton();
            this._outOptMapNamedGroupsToVarsRadioButton = new System.Windows.Forms.RadioButton();
            this._outOptTableOfMatchedGroupsRadioButton = new System.Windows.Forms.RadioButton();
            this._outOptFindFirstMatchRadioButton = new System.Windows.Forms.RadioButton();
            this._outOptListOfMatchesRadioButton = new System.Windows.Forms.RadioButton();
            this._outOptCheckForMatchRadioButton = new System.Windows.Forms.RadioButton();
            this._outOptReplaceMatchesRadioButton = new System.Windows.Forms.RadioButton();
            this._outOptReplaceWithTextBox = new System.Windows.Forms.TextBox();
            this._outOptSeparatorTextBox = new System.Windows.Forms.TextBox();
            this._regexOptionsGroupBox = new System.Windows.Forms.GroupBox();
            this._regexOptionsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._regexOptIgnoreCaseCheckBox = new System.Windows.Forms.CheckBox();
            this._regexOptCultureInvariantCheckBox = new System.Windows.Forms.CheckBox();
            this._regexOptMultiLineCheckBox = new System.Windows.Forms.CheckBox();
            this._regexOptSingleLineCheckBox = new System.Windows.Forms.CheckBox();
           
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._outputOptionsGroupBox.SuspendLayout();
            this._outputOptionsTableLayoutPanel.SuspendLayout();
            this._regexOptionsGroupBox.SuspendLayout();
            this._regexOptionsTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(this._inputStringLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._regExLabel, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._regExTextBox, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._inputStringTextBox, 1, 0);
            this._tableLayoutPanel.Controls.Add(this._outputVariableLabel, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._outputVariableTextBox, 1, 2);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _inputStringLabel
            // 
            resources.ApplyResources(this._inputStringLabel, "_inputStringLabel");
            this._inputStringLabel.Name = "_inputStringLabel";
            this._toolTip.SetToolTip(this._inputStringLabel, resources.GetString("_inputStringLabel.ToolTip"));

            // 
            // _regExLabel
            // 
            resources.ApplyResources(this._regExLabel, "_regExLabel");
            this._regExLabel.Name = "_regExLabel";
            // 
            // _regExTextBox
            // 
            resources.ApplyResources(this._regExTextBox, "_regExTextBox");
            this._regExTextBox.Name = "_regExTextBox";
            this._regExTextBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _inputStringTextBox
            // 
            resources.ApplyResources(this._inputStringTextBox, "_inputStringTextBox");
            this._inputStringTextBox.Name = "_inputStringTextBox";
            this._toolTip.SetToolTip(this._inputStringTextBox, resources.GetString("_inputStringTextBox.ToolTip"));
            this._inputStringTextBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _outputVariableLabel
            // 
            resources.ApplyResources(this._outputVariableLabel, "_outputVariableLabel");
            this._outputVariableLabel.Name = "_outputVariableLabel";
            // 
            // _outputVariableTextBox
            // 
            resources.ApplyResources(this._outputVariableTextBox, "_outputVariableTextBox");
            this._outputVariableTextBox.Name = "_outputVariableTextBox";
            this._outputVariableTextBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // _outputOptionsGroupBox
            // 
            resources.ApplyResources(this._outputOptionsGroupBox, "_outputOptionsGroupBox");
            this._outputOptionsGroupBox.Controls.Add(this._outputOptionsTableLayoutPanel);
            this._outputOptionsGroupBox.Name = "_outputOptionsGroupBox";
            this._outputOptionsGroupBox.TabStop = false;
            // 
            // _outputOptionsTableLayoutPanel
            // 
            resources.ApplyResources(this._outputOptionsTableLayoutPanel, "_outputOptionsTableLayoutPanel");
            this._outputOptionsTableLayoutPanel.Controls.Add(this._outOptFindAllMatchesRadioButton, 0, 3);
            this._outputOptionsTableLayoutPanel.Controls.Add(this._outOptMapNamedGroupsToVarsRadioButton, 0, 2);
            this._outputOptionsTableLayoutPanel.Controls.Add(this._outOptTableOfMatchedGroupsRadioButton, 1, 1);
            this._outputOptionsTableLayoutPanel.Controls.Add(this._outOptFindFirstMatchRadioButton, 0, 1);
            this._outputOptionsTableLayoutPanel.Controls.Add(this._outOptListOfMatchesRadioButton, 1, 0);
            this._outputOptionsTableLayoutPanel.Controls.Add(this._outOptCheckForMatchRadioButton, 0, 0);
            this._outputOptionsTableLayoutPanel.Controls.Add(this._outOptReplaceMatchesRadioButton, 0, 4);
            this._outputOptionsTableLayoutPanel.Controls.Add(this._outOptReplaceWithTextBox, 1, 4);
            this._outputOptionsTableLayoutPanel.Controls.Add(this._outOptSeparatorTextBox, 1, 3);
            this._outputOptionsTableLayoutPanel.Name = "_outputOptionsTableLayoutPanel";
            // 
            // _outOptFindAllMatchesRadioButton
            // 
            resources.ApplyResources(this._outOptFindAllMatchesRadioButton, "_outOptFindAllMatchesRadioButton");
            this._outOptFindAllMatchesRadioButton.Name = "_outOptFindAllMatchesRadioButton";
            this._outOptFindAllMatchesRadioButton.UseVisualStyleBackColor = true;
            this._outOptFindAllMatchesRadioButton.CheckedChanged += this.OnCheckedChanged_OutputOptions;
            this._outOptFindAllMatchesRadioButton.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _outOptMapNamedGroupsToVarsRadioButton
            // 
            resources.ApplyResources(this._outOptMapNamedGroupsToVarsRadioButton, "_outOptMapNamedGroupsToVarsRadioButton");
            this._outOptMapNamedGroupsToVarsRadioButton.Name = "_outOptMapNamedGroupsToVarsRadioButton";
            this._outOptMapNamedGroupsToVarsRadioButton.UseVisualStyleBackColor = true;
            this._outOptMapNamedGroupsToVarsRadioButton.CheckedChanged += this.OnCheckedChanged_OutputOptions;
            this._outOptMapNamedGroupsToVarsRadioButton.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _outOptTableOfMatchedGroupsRadioButton
            // 
            resources.ApplyResources(this._outOptTableOfMatchedGroupsRadioButton, "_outOptTableOfMatchedGroupsRadioButton");
            this._outOptTableOfMatchedGroupsRadioButton.Name = "_outOptTableOfMatchedGroupsRadioButton";
            this._outOptTableOfMatchedGroupsRadioButton.UseVisualStyleBackColor = true;
            this._outOptTableOfMatchedGroupsRadioButton.CheckedChanged += this.OnCheckedChanged_OutputOptions;
            this._outOptTableOfMatchedGroupsRadioButton.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _outOptFindFirstMatchRadioButton
            // 
            resources.ApplyResources(this._outOptFindFirstMatchRadioButton, "_outOptFindFirstMatchRadioButton");
            this._outOptFindFirstMatchRadioButton.Name = "_outOptFindFirstMatchRadioButton";
            this._outOptFindFirstMatchRadioButton.UseVisualStyleBackColor = true;
            this._outOptFindFirstMatchRadioButton.CheckedChanged += this.OnCheckedChanged_OutputOptions;
            this._outOptFindFirstMatchRadioButton.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _outOptListOfMatchesRadioButton
            // 
            resources.ApplyResources(this._outOptListOfMatchesRadioButton, "_outOptListOfMatchesRadioButton");
            this._outOptListOfMatchesRadioButton.Name = "_outOptListOfMatchesRadioButton";
            this._outOptListOfMatchesRadioButton.UseVisualStyleBackColor = true;
            this._outOptListOfMatchesRadioButton.CheckedChanged += this.OnCheckedChanged_OutputOptions;
            this._outOptListOfMatchesRadioButton.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _outOptCheckForMatchRadioButton
            // 
            resources.ApplyResources(this._outOptCheckForMatchRadioButton, "_outOptCheckForMatchRadioButton");
            this._outOptCheckForMatchRadioButton.Checked = true;
            this._outOptCheckForMatchRadioButton.Name = "_outOptCheckForMatchRadioButton";
            this._outOptCheckForMatchRadioButton.TabStop = true;
            this._outOptCheckForMatchRadioButton.UseVisualStyleBackColor = true;
            this._outOptCheckForMatchRadioButton.CheckedChanged += this.OnCheckedChanged_OutputOptions;
            this._outOptCheckForMatchRadioButton.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _outOptReplaceMatchesRadioButton
            // 
            resources.ApplyResources(this._outOptReplaceMatchesRadioButton, "_outOptReplaceMatchesRadioButton");
            this._outOptReplaceMatchesRadioButton.Name = "_outOptReplaceMatchesRadioButton";
            this._outOptReplaceMatchesRadioButton.UseVisualStyleBackColor = true;
            this._outOptReplaceMatchesRadioButton.CheckedChanged += this.OnCheckedChanged_OutputOptions;
            this._outOptReplaceMatchesRadioButton.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _outOptReplaceWithTextBox
            // 
            resources.ApplyResources(this._outOptReplaceWithTextBox, "_outOptReplaceWithTextBox");
            this._outOptReplaceWithTextBox.Name = "_outOptReplaceWithTextBox";
            this._outOptReplaceWithTextBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _outOptSeparatorTextBox
            // 
            resources.ApplyResources(this._outOptSeparatorTextBox, "_outOptSeparatorTextBox");
            this._outOptSeparatorTextBox.Name = "_outOptSeparatorTextBox";
            this._outOptSeparatorTextBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _regexOptionsGroupBox
            // 
            resources.ApplyResources(this._regexOptionsGroupBox, "_regexOptionsGroupBox");
            this._regexOptionsGroupBox.Controls.Add(this._regexOptionsTableLayoutPanel);
            this._regexOptionsGroupBox.Name = "_regexOptionsGroupBox";
            this._regexOptionsGroupBox.TabStop = false;
            // 
            // _regexOptionsTableLayoutPanel
            // 
            resources.ApplyResources(this._regexOptionsTableLayoutPanel, "_regexOptionsTableLayoutPanel");
            this._regexOptionsTableLayoutPanel.Controls.Add(this._regexOptIgnoreCaseCheckBox, 0, 0);
            this._regexOptionsTableLayoutPanel.Controls.Add(this._regexOptCultureInvariantCheckBox, 0, 1);
            this._regexOptionsTableLayoutPanel.Controls.Add(this._regexOptMultiLineCheckBox, 0, 2);
            this._regexOptionsTableLayoutPanel.Controls.Add(this._regexOptSingleLineCheckBox, 0, 3);
            this._regexOptionsTableLayoutPanel.Name = "_regexOptionsTableLayoutPanel";
            // 
            // _regexOptIgnoreCaseCheckBox
            // 
            resources.ApplyResources(this._regexOptIgnoreCaseCheckBox, "_regexOptIgnoreCaseCheckBox");
            this._regexOptIgnoreCaseCheckBox.Name = "_regexOptIgnoreCaseCheckBox";
            this._regexOptIgnoreCaseCheckBox.UseVisualStyleBackColor = true;
            this._regexOptIgnoreCaseCheckBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _regexOptCultureInvariantCheckBox
            // 
            resources.ApplyResources(this._regexOptCultureInvariantCheckBox, "_regexOptCultureInvariantCheckBox");
            this._regexOptCultureInvariantCheckBox.Checked = true;
            this._regexOptCultureInvariantCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this._regexOptCultureInvariantCheckBox.Name = "_regexOptCultureInvariantCheckBox";
            this._regexOptCultureInvariantCheckBox.UseVisualStyleBackColor = true;
            this._regexOptCultureInvariantCheckBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _regexOptMultiLineCheckBox
            // 
            resources.ApplyResources(this._regexOptMultiLineCheckBox, "_regexOptMultiLineCheckBox");
            this._regexOptMultiLineCheckBox.Checked = true;
            this._regexOptMultiLineCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this._regexOptMultiLineCheckBox.Name = "_regexOptMultiLineCheckBox";
            this._regexOptMultiLineCheckBox.UseVisualStyleBackColor = true;
            this._regexOptMultiLineCheckBox.Validating += this.OnValidating_SaveAndValidate;
            // 
            // _regexOptSingleLineCheckBox
            // 
            resources.ApplyResources(this._regexOptSingleLineCheckBox, "_regexOptSingleLineCheckBox");
            this._regexOptSingleLineCheckBox.Name = "_regexOptSingleLineCheckBox";
            this._regexOptSingleLineCheckBox.UseVisualStyleBackColor = true;
            this._regexOptSingleLineCheckBox.Validating += this.OnValidating_SaveAndValidate;
           
            // FilterRegularExpressionPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._regexOptionsGroupBox);
            this.Controls.Add(this._outputOptionsGroupBox);
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "FilterRegularExpressionPage";
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._outputOptionsGroupBox.ResumeLayout(false);
            this._outputOptionsGroupBox.PerformLayout();
            this._outputOptionsTableLayoutPanel.ResumeLayout(false);
            this._outputOptionsTableLayoutPanel.PerformLayout();
            this._regexOptionsGroupBox.ResumeLayout(false);
            this._regexOptionsGroupBox.PerformLayout();
            this._regexOptionsTableLayoutPanel.ResumeLayout(false);
            this._regexOptionsTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.Label _inputStringLabel;
        private System.Windows.Forms.Label _regExLabel;
        private System.Windows.Forms.GroupBox _regexOptionsGroupBox;
        private System.Windows.Forms.TableLayoutPanel _regexOptionsTableLayoutPanel;
        private System.Windows.Forms.CheckBox _regexOptIgnoreCaseCheckBox;
        private System.Windows.Forms.CheckBox _regexOptCultureInvariantCheckBox;
        private System.Windows.Forms.CheckBox _regexOptMultiLineCheckBox;
        private System.Windows.Forms.CheckBox _regexOptSingleLineCheckBox;
        private System.Windows.Forms.GroupBox _outputOptionsGroupBox;
        private System.Windows.Forms.TableLayoutPanel _outputOptionsTableLayoutPanel;
        private System.Windows.Forms.RadioButton _outOptFindAllMatchesRadioButton;
        private System.Windows.Forms.RadioButton _outOptMapNamedGroupsToVarsRadioButton;
        private System.Windows.Forms.RadioButton _outOptTableOfMatchedGroupsRadioButton;
        private System.Windows.Forms.RadioButton _outOptFindFirstMatchRadioButton;
        private System.Windows.Forms.RadioButton _outOptListOfMatchesRadioButton;
        private System.Windows.Forms.RadioButton _outOptCheckForMatchRadioButton;
        private System.Windows.Forms.RadioButton _outOptReplaceMatchesRadioButton;
        private System.Windows.Forms.TextBox _outOptReplaceWithTextBox;
        private System.Windows.Forms.TextBox _outputVariableTextBox;
        private System.Windows.Forms.Label _outputVariableLabel;
        private System.Windows.Forms.TextBox _outOptSeparatorTextBox;
        private System.Windows.Forms.TextBox _regExTextBox;
        private System.Windows.Forms.TextBox _inputStringTextBox;
       
    }
}

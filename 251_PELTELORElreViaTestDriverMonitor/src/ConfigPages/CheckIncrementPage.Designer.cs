namespace PELTELOR.ElreVia.TestDriverMonitoring.ConfigPages
{
    partial class CheckIncrementPage
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label _variableEditorLabel;
        private System.Windows.Forms.Panel _variableEditorPanel;
        private System.Windows.Forms.Label _coutLoopsLabel;
        private System.Windows.Forms.NumericUpDown _countLoopsNumericUpDown;
        private System.Windows.Forms.Label _delayLabel;
        private System.Windows.Forms.NumericUpDown _delayNumericUpDown;
        private System.Windows.Forms.Label _incrementByLabel;
        private System.Windows.Forms.NumericUpDown _incrementByNumericUpDown;
        private System.Windows.Forms.GroupBox _overflowSettingsGroupBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.CheckBox _wrapAtOverflowCheckBox;
        private System.Windows.Forms.ComboBox _overflowValuesComboBox;
        private System.Windows.Forms.Label _lowerBoundLabel;
        private System.Windows.Forms.NumericUpDown _lowerBoundNumericUpDown;
        private System.Windows.Forms.Label upperBoundLabel;
        private System.Windows.Forms.NumericUpDown _upperBoundNumericUpDown;
        private System.Windows.Forms.GroupBox _toleranceSettingsGroupBox;
        private System.Windows.Forms.TableLayoutPanel _toleranceValueTableLayoutPanel;
        private System.Windows.Forms.Label _tolerancePlusMinusLabel;
        private System.Windows.Forms.NumericUpDown _toleranceValueNumericUpDown;
        private System.Windows.Forms.Label _toleranceUnitLabel;
        private System.Windows.Forms.TableLayoutPanel _toleranceTypeTableLayoutPanel;
        private System.Windows.Forms.RadioButton _exactMatchRadioButton;
        private System.Windows.Forms.RadioButton _absoluteRadioButton;
        private System.Windows.Forms.RadioButton _relativeRadioButton;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.RadioButton _jitterTimeRadioButton;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckIncrementPage));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._variableEditorLabel = new System.Windows.Forms.Label();
            this._variableEditorPanel = new System.Windows.Forms.Panel();
            this._coutLoopsLabel = new System.Windows.Forms.Label();
            this._countLoopsNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this._delayLabel = new System.Windows.Forms.Label();
            this._delayNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this._incrementByLabel = new System.Windows.Forms.Label();
            this._incrementByNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this._overflowSettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._wrapAtOverflowCheckBox = new System.Windows.Forms.CheckBox();
            this._overflowValuesComboBox = new System.Windows.Forms.ComboBox();
            this._lowerBoundLabel = new System.Windows.Forms.Label();
            this._lowerBoundNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.upperBoundLabel = new System.Windows.Forms.Label();
            this._upperBoundNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this._toleranceSettingsGroupBox = new System.Windows.Forms.GroupBox();
            this._toleranceValueTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._tolerancePlusMinusLabel = new System.Windows.Forms.Label();
            this._toleranceValueNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this._toleranceUnitLabel = new System.Windows.Forms.Label();
            this._toleranceTypeTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._jitterTimeRadioButton = new System.Windows.Forms.RadioButton();
            this._exactMatchRadioButton = new System.Windows.Forms.RadioButton();
            this._absoluteRadioButton = new System.Windows.Forms.RadioButton();
            this._relativeRadioButton = new System.Windows.Forms.RadioButton();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._countLoopsNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._delayNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._incrementByNumericUpDown)).BeginInit();
            this._overflowSettingsGroupBox.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._lowerBoundNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._upperBoundNumericUpDown)).BeginInit();
            this._toleranceSettingsGroupBox.SuspendLayout();
            this._toleranceValueTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._toleranceValueNumericUpDown)).BeginInit();
            this._toleranceTypeTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._variableEditorLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._variableEditorPanel, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._coutLoopsLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._countLoopsNumericUpDown, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._delayLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._delayNumericUpDown, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this._incrementByLabel, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._incrementByNumericUpDown, 1, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _variableEditorLabel
            // 
            resources.ApplyResources(this._variableEditorLabel, "_variableEditorLabel");
            this._variableEditorLabel.Name = "_variableEditorLabel";
            // 
            // _variableEditorPanel
            // 
            resources.ApplyResources(this._variableEditorPanel, "_variableEditorPanel");
            this._variableEditorPanel.Name = "_variableEditorPanel";
            // 
            // _coutLoopsLabel
            // 
            resources.ApplyResources(this._coutLoopsLabel, "_coutLoopsLabel");
            this._coutLoopsLabel.Name = "_coutLoopsLabel";
            // 
            // _countLoopsNumericUpDown
            // 
            resources.ApplyResources(this._countLoopsNumericUpDown, "_countLoopsNumericUpDown");
            this._countLoopsNumericUpDown.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this._countLoopsNumericUpDown.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this._countLoopsNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._countLoopsNumericUpDown.Name = "_countLoopsNumericUpDown";
            this._countLoopsNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._countLoopsNumericUpDown.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _delayLabel
            // 
            resources.ApplyResources(this._delayLabel, "_delayLabel");
            this._delayLabel.Name = "_delayLabel";
            // 
            // _delayNumericUpDown
            // 
            resources.ApplyResources(this._delayNumericUpDown, "_delayNumericUpDown");
            this._delayNumericUpDown.Increment = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this._delayNumericUpDown.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this._delayNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._delayNumericUpDown.Name = "_delayNumericUpDown";
            this._delayNumericUpDown.Value = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this._delayNumericUpDown.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _incrementByLabel
            // 
            resources.ApplyResources(this._incrementByLabel, "_incrementByLabel");
            this._incrementByLabel.Name = "_incrementByLabel";
            this._toolTip.SetToolTip(this._incrementByLabel, resources.GetString("_incrementByLabel.ToolTip"));
            // 
            // _incrementByNumericUpDown
            // 
            resources.ApplyResources(this._incrementByNumericUpDown, "_incrementByNumericUpDown");
            this._incrementByNumericUpDown.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this._incrementByNumericUpDown.Minimum = new decimal(new int[] {
            -2147483648,
            0,
            0,
            -2147483648});
            this._incrementByNumericUpDown.Name = "_incrementByNumericUpDown";
            this._toolTip.SetToolTip(this._incrementByNumericUpDown, resources.GetString("_incrementByNumericUpDown.ToolTip"));
            this._incrementByNumericUpDown.ValueChanged += new System.EventHandler(this._incrementByNumericUpDown_ValueChanged);
            this._incrementByNumericUpDown.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _overflowSettingsGroupBox
            // 
            resources.ApplyResources(this._overflowSettingsGroupBox, "_overflowSettingsGroupBox");
            this._overflowSettingsGroupBox.Controls.Add(this.tableLayoutPanel2);
            this._overflowSettingsGroupBox.Name = "_overflowSettingsGroupBox";
            this._overflowSettingsGroupBox.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this._wrapAtOverflowCheckBox, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this._overflowValuesComboBox, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this._lowerBoundLabel, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this._lowerBoundNumericUpDown, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.upperBoundLabel, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this._upperBoundNumericUpDown, 1, 2);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // _wrapAtOverflowCheckBox
            // 
            resources.ApplyResources(this._wrapAtOverflowCheckBox, "_wrapAtOverflowCheckBox");
            this._wrapAtOverflowCheckBox.Name = "_wrapAtOverflowCheckBox";
            this._wrapAtOverflowCheckBox.UseVisualStyleBackColor = true;
            this._wrapAtOverflowCheckBox.CheckedChanged += new System.EventHandler(this._wrapAtOverflowCheckBox_CheckedChanged);
            // 
            // _overflowValuesComboBox
            // 
            resources.ApplyResources(this._overflowValuesComboBox, "_overflowValuesComboBox");
            this._overflowValuesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._overflowValuesComboBox.FormattingEnabled = true;
            this._overflowValuesComboBox.Name = "_overflowValuesComboBox";
            this._overflowValuesComboBox.SelectedIndexChanged += new System.EventHandler(this._overflowValuesComboBox_SelectedIndexChanged);
            this._overflowValuesComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _lowerBoundLabel
            // 
            resources.ApplyResources(this._lowerBoundLabel, "_lowerBoundLabel");
            this._lowerBoundLabel.Name = "_lowerBoundLabel";
            // 
            // _lowerBoundNumericUpDown
            // 
            resources.ApplyResources(this._lowerBoundNumericUpDown, "_lowerBoundNumericUpDown");
            this._lowerBoundNumericUpDown.Maximum = new decimal(new int[] {
            -1,
            -1,
            0,
            0});
            this._lowerBoundNumericUpDown.Minimum = new decimal(new int[] {
            0,
            -2147483648,
            0,
            -2147483648});
            this._lowerBoundNumericUpDown.Name = "_lowerBoundNumericUpDown";
            this._lowerBoundNumericUpDown.ValueChanged += new System.EventHandler(this._lowerBoundNumericUpDown_ValueChanged);
            this._lowerBoundNumericUpDown.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // upperBoundLabel
            // 
            resources.ApplyResources(this.upperBoundLabel, "upperBoundLabel");
            this.upperBoundLabel.Name = "upperBoundLabel";
            // 
            // _upperBoundNumericUpDown
            // 
            resources.ApplyResources(this._upperBoundNumericUpDown, "_upperBoundNumericUpDown");
            this._upperBoundNumericUpDown.Maximum = new decimal(new int[] {
            -1,
            -1,
            0,
            0});
            this._upperBoundNumericUpDown.Minimum = new decimal(new int[] {
            0,
            -2147483648,
            0,
            -2147483648});
            this._upperBoundNumericUpDown.Name = "_upperBoundNumericUpDown";
            this._upperBoundNumericUpDown.ValueChanged += new System.EventHandler(this._upperBoundNumericUpDown_ValueChanged);
            this._upperBoundNumericUpDown.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _toleranceSettingsGroupBox
            // 
            resources.ApplyResources(this._toleranceSettingsGroupBox, "_toleranceSettingsGroupBox");
            this._toleranceSettingsGroupBox.Controls.Add(this._toleranceValueTableLayoutPanel);
            this._toleranceSettingsGroupBox.Controls.Add(this._toleranceTypeTableLayoutPanel);
            this._toleranceSettingsGroupBox.Name = "_toleranceSettingsGroupBox";
            this._toleranceSettingsGroupBox.TabStop = false;
            // 
            // _toleranceValueTableLayoutPanel
            // 
            resources.ApplyResources(this._toleranceValueTableLayoutPanel, "_toleranceValueTableLayoutPanel");
            this._toleranceValueTableLayoutPanel.Controls.Add(this._tolerancePlusMinusLabel, 0, 0);
            this._toleranceValueTableLayoutPanel.Controls.Add(this._toleranceValueNumericUpDown, 1, 0);
            this._toleranceValueTableLayoutPanel.Controls.Add(this._toleranceUnitLabel, 2, 0);
            this._toleranceValueTableLayoutPanel.Name = "_toleranceValueTableLayoutPanel";
            // 
            // _tolerancePlusMinusLabel
            // 
            resources.ApplyResources(this._tolerancePlusMinusLabel, "_tolerancePlusMinusLabel");
            this._tolerancePlusMinusLabel.Name = "_tolerancePlusMinusLabel";
            // 
            // _toleranceValueNumericUpDown
            // 
            resources.ApplyResources(this._toleranceValueNumericUpDown, "_toleranceValueNumericUpDown");
            this._toleranceValueNumericUpDown.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this._toleranceValueNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._toleranceValueNumericUpDown.Name = "_toleranceValueNumericUpDown";
            this._toleranceValueNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._toleranceValueNumericUpDown.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _toleranceUnitLabel
            // 
            resources.ApplyResources(this._toleranceUnitLabel, "_toleranceUnitLabel");
            this._toleranceUnitLabel.Name = "_toleranceUnitLabel";
            // 
            // _toleranceTypeTableLayoutPanel
            // 
            resources.ApplyResources(this._toleranceTypeTableLayoutPanel, "_toleranceTypeTableLayoutPanel");
            this._toleranceTypeTableLayoutPanel.Controls.Add(this._jitterTimeRadioButton, 0, 1);
            this._toleranceTypeTableLayoutPanel.Controls.Add(this._exactMatchRadioButton, 0, 0);
            this._toleranceTypeTableLayoutPanel.Controls.Add(this._absoluteRadioButton, 1, 0);
            this._toleranceTypeTableLayoutPanel.Controls.Add(this._relativeRadioButton, 1, 1);
            this._toleranceTypeTableLayoutPanel.Name = "_toleranceTypeTableLayoutPanel";
            // 
            // _jitterTimeRadioButton
            // 
            resources.ApplyResources(this._jitterTimeRadioButton, "_jitterTimeRadioButton");
            this._jitterTimeRadioButton.Name = "_jitterTimeRadioButton";
            this._jitterTimeRadioButton.TabStop = true;
            this._jitterTimeRadioButton.UseVisualStyleBackColor = true;
            this._jitterTimeRadioButton.CheckedChanged += new System.EventHandler(this._JitterTimeRadioButton_CheckedChanged);
            this._jitterTimeRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _exactMatchRadioButton
            // 
            resources.ApplyResources(this._exactMatchRadioButton, "_exactMatchRadioButton");
            this._exactMatchRadioButton.Name = "_exactMatchRadioButton";
            this._exactMatchRadioButton.TabStop = true;
            this._exactMatchRadioButton.UseVisualStyleBackColor = true;
            this._exactMatchRadioButton.CheckedChanged += new System.EventHandler(this._exactMatchRadioButton_CheckedChanged);
            this._exactMatchRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _absoluteRadioButton
            // 
            resources.ApplyResources(this._absoluteRadioButton, "_absoluteRadioButton");
            this._absoluteRadioButton.Name = "_absoluteRadioButton";
            this._absoluteRadioButton.TabStop = true;
            this._absoluteRadioButton.UseVisualStyleBackColor = true;
            this._absoluteRadioButton.CheckedChanged += new System.EventHandler(this._absoluteRadioButton_CheckedChanged);
            this._absoluteRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _relativeRadioButton
            // 
            resources.ApplyResources(this._relativeRadioButton, "_relativeRadioButton");
            this._relativeRadioButton.Name = "_relativeRadioButton";
            this._relativeRadioButton.TabStop = true;
            this._relativeRadioButton.UseVisualStyleBackColor = true;
            this._relativeRadioButton.CheckedChanged += new System.EventHandler(this._relativeRadioButton_CheckedChanged);
            this._relativeRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // CheckIncrementPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._toleranceSettingsGroupBox);
            this.Controls.Add(this._overflowSettingsGroupBox);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "CheckIncrementPage";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._countLoopsNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._delayNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._incrementByNumericUpDown)).EndInit();
            this._overflowSettingsGroupBox.ResumeLayout(false);
            this._overflowSettingsGroupBox.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._lowerBoundNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._upperBoundNumericUpDown)).EndInit();
            this._toleranceSettingsGroupBox.ResumeLayout(false);
            this._toleranceSettingsGroupBox.PerformLayout();
            this._toleranceValueTableLayoutPanel.ResumeLayout(false);
            this._toleranceValueTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._toleranceValueNumericUpDown)).EndInit();
            this._toleranceTypeTableLayoutPanel.ResumeLayout(false);
            this._toleranceTypeTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

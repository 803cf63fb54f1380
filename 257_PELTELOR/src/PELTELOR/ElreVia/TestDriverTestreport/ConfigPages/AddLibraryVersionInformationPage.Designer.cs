namespace PELTELOR.ElreVia.TestDriverTestreport.ConfigPages
{
    partial class AddLibraryVersionInformationPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddLibraryVersionInformationPage));
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._libManPathLabel = new System.Windows.Forms.Label();
            this._regExLabel = new System.Windows.Forms.Label();
            this._recursiveDepthLabel = new System.Windows.Forms.Label();
            this._showOtherInstalledVersionsCheckBox = new System.Windows.Forms.CheckBox();
            this._regExTextBox = new System.Windows.Forms.TextBox();
            this._recursiveDepthComboBox = new System.Windows.Forms.ComboBox();
            this._flattenDependsCheckBox = new System.Windows.Forms.CheckBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(this._libManPathLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._regExLabel, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._recursiveDepthLabel, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._showOtherInstalledVersionsCheckBox, 0, 4);
            this._tableLayoutPanel.Controls.Add(this._regExTextBox, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._recursiveDepthComboBox, 1, 2);
            this._tableLayoutPanel.Controls.Add(this._flattenDependsCheckBox, 0, 3);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _libManPathLabel
            // 
            resources.ApplyResources(this._libManPathLabel, "_libManPathLabel");
            this._libManPathLabel.Name = "_libManPathLabel";
            // 
            // _regExLabel
            // 
            resources.ApplyResources(this._regExLabel, "_regExLabel");
            this._regExLabel.Name = "_regExLabel";
            // 
            // _recursiveDepthLabel
            // 
            resources.ApplyResources(this._recursiveDepthLabel, "_recursiveDepthLabel");
            this._recursiveDepthLabel.Name = "_recursiveDepthLabel";
            // 
            // _showOtherInstalledVersionsCheckBox
            // 
            resources.ApplyResources(this._showOtherInstalledVersionsCheckBox, "_showOtherInstalledVersionsCheckBox");
            this._tableLayoutPanel.SetColumnSpan(this._showOtherInstalledVersionsCheckBox, 2);
            this._showOtherInstalledVersionsCheckBox.Name = "_showOtherInstalledVersionsCheckBox";
            this._showOtherInstalledVersionsCheckBox.UseVisualStyleBackColor = true;
            this._showOtherInstalledVersionsCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _regExTextBox
            // 
            resources.ApplyResources(this._regExTextBox, "_regExTextBox");
            this._regExTextBox.Name = "_regExTextBox";
            this._regExTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _recursiveDepthComboBox
            // 
            resources.ApplyResources(this._recursiveDepthComboBox, "_recursiveDepthComboBox");
            this._recursiveDepthComboBox.FormattingEnabled = true;
            this._recursiveDepthComboBox.Items.AddRange(new object[] {
            resources.GetString("_recursiveDepthComboBox.Items"),
            resources.GetString("_recursiveDepthComboBox.Items1"),
            resources.GetString("_recursiveDepthComboBox.Items2"),
            resources.GetString("_recursiveDepthComboBox.Items3"),
            resources.GetString("_recursiveDepthComboBox.Items4"),
            resources.GetString("_recursiveDepthComboBox.Items5"),
            resources.GetString("_recursiveDepthComboBox.Items6"),
            resources.GetString("_recursiveDepthComboBox.Items7"),
            resources.GetString("_recursiveDepthComboBox.Items8"),
            resources.GetString("_recursiveDepthComboBox.Items9"),
            resources.GetString("_recursiveDepthComboBox.Items10"),
            resources.GetString("_recursiveDepthComboBox.Items11")});
            this._recursiveDepthComboBox.Name = "_recursiveDepthComboBox";
            this._recursiveDepthComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _flattenDependsCheckBox
            // 
            resources.ApplyResources(this._flattenDependsCheckBox, "_flattenDependsCheckBox");
            this._tableLayoutPanel.SetColumnSpan(this._flattenDependsCheckBox, 2);
            this._flattenDependsCheckBox.Name = "_flattenDependsCheckBox";
            this._flattenDependsCheckBox.UseVisualStyleBackColor = true;
            this._flattenDependsCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // AddLibraryVersionInformationPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "AddLibraryVersionInformationPage";
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.Label _libManPathLabel;
        private System.Windows.Forms.Label _regExLabel;
        private System.Windows.Forms.Label _recursiveDepthLabel;
        private System.Windows.Forms.CheckBox _showOtherInstalledVersionsCheckBox;
        private System.Windows.Forms.TextBox _regExTextBox;
        private System.Windows.Forms.ComboBox _recursiveDepthComboBox;
        private System.Windows.Forms.CheckBox _flattenDependsCheckBox;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ToolTip _toolTip;
    }
}

using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDriverTestreport.ConfigPages
{
	partial class AddDeviceVersionInformationPage
	{
		private IContainer components;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddDeviceVersionInformationPage));
			this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._devicePathLabel = new System.Windows.Forms.Label();
			this._regExLabel = new System.Windows.Forms.Label();
			this._recursiveDepthLabel = new System.Windows.Forms.Label();
			this._showOtherInstalledVersionsCheckBox = new System.Windows.Forms.CheckBox();
			this._regExTextBox = new System.Windows.Forms.TextBox();
			this._recursiveDepthComboBox = new System.Windows.Forms.ComboBox();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._tableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _tableLayoutPanel
			// 
			resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
			this._tableLayoutPanel.Controls.Add(this._devicePathLabel, 0, 0);
			this._tableLayoutPanel.Controls.Add(this._regExLabel, 0, 1);
			this._tableLayoutPanel.Controls.Add(this._recursiveDepthLabel, 0, 2);
			this._tableLayoutPanel.Controls.Add(this._showOtherInstalledVersionsCheckBox, 0, 3);
			this._tableLayoutPanel.Controls.Add(this._regExTextBox, 1, 1);
			this._tableLayoutPanel.Controls.Add(this._recursiveDepthComboBox, 1, 2);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			// 
			// _devicePathLabel
			// 
			resources.ApplyResources(this._devicePathLabel, "_devicePathLabel");
			this._devicePathLabel.Name = "_devicePathLabel";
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
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._tableLayoutPanel);
			this.Name = "AddDeviceVersionInformationPage";
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		// Controls
		private TableLayoutPanel _tableLayoutPanel;
		private Label _devicePathLabel;
		private Label _regExLabel;
		private Label _recursiveDepthLabel;
		private CheckBox _showOtherInstalledVersionsCheckBox;
		private TextBox _regExTextBox;
		private ComboBox _recursiveDepthComboBox;
		
		private ToolTip _toolTip;
		private ErrorProvider _errorProvider;
	}
}

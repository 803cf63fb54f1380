namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
	partial class ReadDeviceParameterPage
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox _checkOnlineParameterGroupBox;
		private System.Windows.Forms.TableLayoutPanel _checkOnlineParameterTableLayoutPanel;
		private System.Windows.Forms.Label _expectedValueLabel;
		private System.Windows.Forms.Label _timeoutLabel;
		private System.Windows.Forms.Label _readToVariableLabel;
		private System.Windows.Forms.TextBox _expectedValueTextBox;
		private System.Windows.Forms.NumericUpDown _timeoutNumericUpDown;
		private System.Windows.Forms.TextBox _readToVariableTextBox;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.ToolTip _toolTip;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReadDeviceParameterPage));
			this._checkOnlineParameterGroupBox = new System.Windows.Forms.GroupBox();
			this._checkOnlineParameterTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._expectedValueLabel = new System.Windows.Forms.Label();
			this._timeoutLabel = new System.Windows.Forms.Label();
			this._readToVariableLabel = new System.Windows.Forms.Label();
			this._expectedValueTextBox = new System.Windows.Forms.TextBox();
			this._timeoutNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this._readToVariableTextBox = new System.Windows.Forms.TextBox();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._checkOnlineParameterGroupBox.SuspendLayout();
			this._checkOnlineParameterTableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._timeoutNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _checkOnlineParameterGroupBox
			// 
			this._checkOnlineParameterGroupBox.Controls.Add(this._checkOnlineParameterTableLayoutPanel);
			resources.ApplyResources(this._checkOnlineParameterGroupBox, "_checkOnlineParameterGroupBox");
			this._checkOnlineParameterGroupBox.Name = "_checkOnlineParameterGroupBox";
			this._checkOnlineParameterGroupBox.TabStop = false;
			// 
			// _checkOnlineParameterTableLayoutPanel
			// 
			resources.ApplyResources(this._checkOnlineParameterTableLayoutPanel, "_checkOnlineParameterTableLayoutPanel");
			this._checkOnlineParameterTableLayoutPanel.Controls.Add(this._expectedValueLabel, 0, 0);
			this._checkOnlineParameterTableLayoutPanel.Controls.Add(this._timeoutLabel, 0, 1);
			this._checkOnlineParameterTableLayoutPanel.Controls.Add(this._readToVariableLabel, 0, 2);
			this._checkOnlineParameterTableLayoutPanel.Controls.Add(this._expectedValueTextBox, 1, 0);
			this._checkOnlineParameterTableLayoutPanel.Controls.Add(this._timeoutNumericUpDown, 1, 1);
			this._checkOnlineParameterTableLayoutPanel.Controls.Add(this._readToVariableTextBox, 1, 2);
			this._checkOnlineParameterTableLayoutPanel.Name = "_checkOnlineParameterTableLayoutPanel";
			// 
			// _expectedValueLabel
			// 
			resources.ApplyResources(this._expectedValueLabel, "_expectedValueLabel");
			this._expectedValueLabel.Name = "_expectedValueLabel";
			// 
			// _timeoutLabel
			// 
			resources.ApplyResources(this._timeoutLabel, "_timeoutLabel");
			this._timeoutLabel.Name = "_timeoutLabel";
			// 
			// _readToVariableLabel
			// 
			resources.ApplyResources(this._readToVariableLabel, "_readToVariableLabel");
			this._readToVariableLabel.Name = "_readToVariableLabel";
			// 
			// _expectedValueTextBox
			// 
			resources.ApplyResources(this._expectedValueTextBox, "_expectedValueTextBox");
			this._expectedValueTextBox.Name = "_expectedValueTextBox";
			// 
			// _timeoutNumericUpDown
			// 
			resources.ApplyResources(this._timeoutNumericUpDown, "_timeoutNumericUpDown");
			this._timeoutNumericUpDown.Increment = new decimal(new int[] { 10, 0, 0, 0 });
			this._timeoutNumericUpDown.Maximum = new decimal(new int[] { 3600000, 0, 0, 0 });
			this._timeoutNumericUpDown.Name = "_timeoutNumericUpDown";
			// 
			// _readToVariableTextBox
			// 
			resources.ApplyResources(this._readToVariableTextBox, "_readToVariableTextBox");
			this._readToVariableTextBox.Name = "_readToVariableTextBox";
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.AlwaysBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// ReadDeviceParameterPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._checkOnlineParameterGroupBox);
			this.Name = "ReadDeviceParameterPage";
			this._checkOnlineParameterGroupBox.ResumeLayout(false);
			this._checkOnlineParameterTableLayoutPanel.ResumeLayout(false);
			this._checkOnlineParameterTableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._timeoutNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
		}
	}
}

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
	partial class CheckDeviceMessageBasicPage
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

		#region Windows Form Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckDeviceMessageBasicPage));
			this._deviceTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._devicePanel = new System.Windows.Forms.Panel();
			this._lbDevice = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this._searchByPatternRadioButton = new System.Windows.Forms.RadioButton();
			this._searchByIdRadioButton = new System.Windows.Forms.RadioButton();
			this._searchPatternTextBox = new System.Windows.Forms.TextBox();
			this._searchPatternTypeLabel = new System.Windows.Forms.Label();
			this._searchByIdTextBox = new System.Windows.Forms.TextBox();
			this._severityLabel = new System.Windows.Forms.Label();
			this._severityComboBox = new System.Windows.Forms.ComboBox();
			this._searchPatternTypeComboBox = new System.Windows.Forms.ComboBox();
			this._lbMatch = new System.Windows.Forms.Label();
			this._flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this._checkForExistantRadioButton = new System.Windows.Forms.RadioButton();
			this._checkForNotExistantRadioButton = new System.Windows.Forms.RadioButton();
			this._searchRawMsgIncludeParamCheckBox = new System.Windows.Forms.CheckBox();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this._deviceTableLayoutPanel.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this._flowLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.tableLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// _deviceTableLayoutPanel
			// 
			resources.ApplyResources(this._deviceTableLayoutPanel, "_deviceTableLayoutPanel");
			this._deviceTableLayoutPanel.Controls.Add(this._devicePanel, 1, 0);
			this._deviceTableLayoutPanel.Controls.Add(this._lbDevice, 0, 0);
			this._deviceTableLayoutPanel.Name = "_deviceTableLayoutPanel";
			// 
			// _devicePanel
			// 
			resources.ApplyResources(this._devicePanel, "_devicePanel");
			this._devicePanel.Name = "_devicePanel";
			// 
			// _lbDevice
			// 
			resources.ApplyResources(this._lbDevice, "_lbDevice");
			this._lbDevice.Name = "_lbDevice";
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.tableLayoutPanel1);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._searchByPatternRadioButton, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this._searchByIdRadioButton, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this._searchPatternTextBox, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this._searchPatternTypeLabel, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this._searchByIdTextBox, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this._searchPatternTypeComboBox, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this._searchRawMsgIncludeParamCheckBox, 2, 2);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// _searchByPatternRadioButton
			// 
			resources.ApplyResources(this._searchByPatternRadioButton, "_searchByPatternRadioButton");
			this._searchByPatternRadioButton.Name = "_searchByPatternRadioButton";
			this._searchByPatternRadioButton.TabStop = true;
			this._searchByPatternRadioButton.UseVisualStyleBackColor = true;
			this._searchByPatternRadioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_SearchRadioButtons);
			this._searchByPatternRadioButton.Validating += OnValidating_SaveAndValidate;
			// 
			// _searchByIdRadioButton
			// 
			resources.ApplyResources(this._searchByIdRadioButton, "_searchByIdRadioButton");
			this._searchByIdRadioButton.Name = "_searchByIdRadioButton";
			this._searchByIdRadioButton.TabStop = true;
			this._searchByIdRadioButton.UseVisualStyleBackColor = true;
			this._searchByIdRadioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_SearchRadioButtons);
			this._searchByIdRadioButton.Validating += OnValidating_SaveAndValidate;
			// 
			// _searchPatternTextBox
			// 
			resources.ApplyResources(this._searchPatternTextBox, "_searchPatternTextBox");
			this.tableLayoutPanel1.SetColumnSpan(this._searchPatternTextBox, 2);
			this._searchPatternTextBox.Name = "_searchPatternTextBox";
			this._searchPatternTextBox.Validating += OnValidating_SaveAndValidate;
            // 
            // _searchPatternTypeLabel
            // 
			resources.ApplyResources(this._searchPatternTypeLabel, "_searchPatternTypeLabel");
			this._searchPatternTypeLabel.Name = "_searchPatternTypeLabel";
			// 
			// _searchByIdTextBox
			// 
			resources.ApplyResources(this._searchByIdTextBox, "_searchByIdTextBox");
			this.tableLayoutPanel1.SetColumnSpan(this._searchByIdTextBox, 2);
			this._searchByIdTextBox.Name = "_searchByIdTextBox";
			this._searchByIdTextBox.Validating += OnValidating_SaveAndValidate;
			// 
			// _severityLabel
			// 
			resources.ApplyResources(this._severityLabel, "_severityLabel");
			this._severityLabel.Name = "_severityLabel";
			// 
			// _severityComboBox
			// 
			resources.ApplyResources(this._severityComboBox, "_severityComboBox");
			this._severityComboBox.FormattingEnabled = true;
			this._severityComboBox.Name = "_severityComboBox";
			this._severityComboBox.Validating += OnValidating_SaveAndValidate;
			// 
			// _searchPatternTypeComboBox
			// 
			resources.ApplyResources(this._searchPatternTypeComboBox, "_searchPatternTypeComboBox");
			this._searchPatternTypeComboBox.FormattingEnabled = true;
			this._searchPatternTypeComboBox.Name = "_searchPatternTypeComboBox";
			this._searchPatternTypeComboBox.Validating += OnValidating_SaveAndValidate;
			// 
			// _lbMatch
			// 
			resources.ApplyResources(this._lbMatch, "_lbMatch");
			this._lbMatch.Name = "_lbMatch";
			// 
			// _flowLayoutPanel
			// 
			resources.ApplyResources(this._flowLayoutPanel, "_flowLayoutPanel");
			this._flowLayoutPanel.Controls.Add(this._checkForExistantRadioButton);
			this._flowLayoutPanel.Controls.Add(this._checkForNotExistantRadioButton);
			this._flowLayoutPanel.Name = "_flowLayoutPanel";
			// 
			// _checkForExistantRadioButton
			// 
			resources.ApplyResources(this._checkForExistantRadioButton, "_checkForExistantRadioButton");
			this._checkForExistantRadioButton.Name = "_checkForExistantRadioButton";
			this._checkForExistantRadioButton.TabStop = true;
			this._checkForExistantRadioButton.UseVisualStyleBackColor = true;
			this._checkForExistantRadioButton.Validating += OnValidating_SaveAndValidate;
			// 
			// _checkForNotExistantRadioButton
			// 
			resources.ApplyResources(this._checkForNotExistantRadioButton, "_checkForNotExistantRadioButton");
			this._checkForNotExistantRadioButton.Name = "_checkForNotExistantRadioButton";
			this._checkForNotExistantRadioButton.TabStop = true;
			this._checkForNotExistantRadioButton.UseVisualStyleBackColor = true;
			this._checkForNotExistantRadioButton.Validating += OnValidating_SaveAndValidate;
			// 
			// _searchRawMsgIncludeParamCheckBox
			// 
			resources.ApplyResources(this._searchRawMsgIncludeParamCheckBox, "_searchRawMsgIncludeParamCheckBox");
			this._searchRawMsgIncludeParamCheckBox.Name = "_searchRawMsgIncludeParamCheckBox";
			this._searchRawMsgIncludeParamCheckBox.UseVisualStyleBackColor = true;
			this._searchRawMsgIncludeParamCheckBox.Validating += OnValidating_SaveAndValidate;
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this._severityLabel, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this._severityComboBox, 1, 0);
			this.tableLayoutPanel2.Controls.Add(this._lbMatch, 0, 1);
			this.tableLayoutPanel2.Controls.Add(this._flowLayoutPanel, 1, 1);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// CheckDeviceMessageBasicPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.tableLayoutPanel2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this._deviceTableLayoutPanel);
			resources.ApplyResources(this, "$this");
			this.Name = "CheckDeviceMessageBasicPage";
			this._deviceTableLayoutPanel.ResumeLayout(false);
			this._deviceTableLayoutPanel.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this._flowLayoutPanel.ResumeLayout(false);
			this._flowLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel _deviceTableLayoutPanel;
		private System.Windows.Forms.Panel _devicePanel;
		private System.Windows.Forms.Label _lbDevice;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.RadioButton _searchByPatternRadioButton;
		private System.Windows.Forms.RadioButton _searchByIdRadioButton;
		private System.Windows.Forms.TextBox _searchPatternTextBox;
		private System.Windows.Forms.Label _searchPatternTypeLabel;
		private System.Windows.Forms.TextBox _searchByIdTextBox;
		private System.Windows.Forms.Label _severityLabel;
		private System.Windows.Forms.ComboBox _severityComboBox;
		private System.Windows.Forms.ComboBox _searchPatternTypeComboBox;
		private System.Windows.Forms.Label _lbMatch;
		private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel;
		private System.Windows.Forms.RadioButton _checkForExistantRadioButton;
		private System.Windows.Forms.RadioButton _checkForNotExistantRadioButton;
		private System.Windows.Forms.CheckBox _searchRawMsgIncludeParamCheckBox;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
	}
}

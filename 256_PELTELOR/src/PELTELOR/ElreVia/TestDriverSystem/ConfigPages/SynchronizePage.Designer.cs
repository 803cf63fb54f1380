namespace PELTELOR.ElreVia.TestDriverSystem.ConfigPages
{
	partial class SynchronizePage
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SynchronizePage));
			_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			_toolTip = new System.Windows.Forms.ToolTip(this.components);
			_tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			_typeLabel = new System.Windows.Forms.Label();
			_namelabel = new System.Windows.Forms.Label();
			_addressLabel = new System.Windows.Forms.Label();
			_portLabel = new System.Windows.Forms.Label();
			_nameInfoLabel = new System.Windows.Forms.Label();
			_addressInfoLabel = new System.Windows.Forms.Label();
			_portInfoLabel = new System.Windows.Forms.Label();
			_typeFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			_typeWaitRadioButton = new System.Windows.Forms.RadioButton();
			_typeSetRadioButton = new System.Windows.Forms.RadioButton();
			_asyncSetModeCheckBox = new System.Windows.Forms.CheckBox();
			_timeoutLabel = new System.Windows.Forms.Label();
			_timeoutInfoLabel = new System.Windows.Forms.Label();
			_nameTextBox = new System.Windows.Forms.TextBox();
			_addressTextBox = new System.Windows.Forms.TextBox();
			_portTextBox = new System.Windows.Forms.TextBox();
			_timeoutTextBox = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(_errorProvider)).BeginInit();
			_tableLayoutPanel.SuspendLayout();
			_typeFlowLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _errorProvider
			// 
			_errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			_errorProvider.ContainerControl = this;
			// 
			// _tableLayoutPanel
			// 
			resources.ApplyResources(_tableLayoutPanel, "_tableLayoutPanel");
			_tableLayoutPanel.Controls.Add(_typeLabel, 0, 0);
			_tableLayoutPanel.Controls.Add(_namelabel, 0, 1);
			_tableLayoutPanel.Controls.Add(_addressLabel, 0, 2);
			_tableLayoutPanel.Controls.Add(_portLabel, 0, 3);
			_tableLayoutPanel.Controls.Add(_nameInfoLabel, 2, 1);
			_tableLayoutPanel.Controls.Add(_addressInfoLabel, 2, 2);
			_tableLayoutPanel.Controls.Add(_portInfoLabel, 2, 3);
			_tableLayoutPanel.Controls.Add(_typeFlowLayoutPanel, 1, 0);
			_tableLayoutPanel.Controls.Add(_asyncSetModeCheckBox, 0, 5);
			_tableLayoutPanel.Controls.Add(_timeoutLabel, 0, 4);
			_tableLayoutPanel.Controls.Add(_timeoutInfoLabel, 2, 4);
			_tableLayoutPanel.Controls.Add(_nameTextBox, 1, 1);
			_tableLayoutPanel.Controls.Add(_addressTextBox, 1, 2);
			_tableLayoutPanel.Controls.Add(_portTextBox, 1, 3);
			_tableLayoutPanel.Controls.Add(_timeoutTextBox, 1, 4);
			_tableLayoutPanel.Name = "_tableLayoutPanel";
			// 
			// _typeLabel
			// 
			resources.ApplyResources(_typeLabel, "_typeLabel");
			_typeLabel.Name = "_typeLabel";
			// 
			// _namelabel
			// 
			resources.ApplyResources(_namelabel, "_namelabel");
			_namelabel.Name = "_namelabel";
			// 
			// _addressLabel
			// 
			resources.ApplyResources(_addressLabel, "_addressLabel");
			_addressLabel.Name = "_addressLabel";
			// 
			// _portLabel
			// 
			resources.ApplyResources(_portLabel, "_portLabel");
			_portLabel.Name = "_portLabel";
			// 
			// _nameInfoLabel
			// 
			resources.ApplyResources(_nameInfoLabel, "_nameInfoLabel");
			_nameInfoLabel.Name = "_nameInfoLabel";
			// 
			// _addressInfoLabel
			// 
			resources.ApplyResources(_addressInfoLabel, "_addressInfoLabel");
			_addressInfoLabel.Name = "_addressInfoLabel";
			// 
			// _portInfoLabel
			// 
			resources.ApplyResources(_portInfoLabel, "_portInfoLabel");
			_portInfoLabel.Name = "_portInfoLabel";
			// 
			// _typeFlowLayoutPanel
			// 
			resources.ApplyResources(_typeFlowLayoutPanel, "_typeFlowLayoutPanel");
			_tableLayoutPanel.SetColumnSpan(_typeFlowLayoutPanel, 2);
			_typeFlowLayoutPanel.Controls.Add(_typeWaitRadioButton);
			_typeFlowLayoutPanel.Controls.Add(_typeSetRadioButton);
			_typeFlowLayoutPanel.Name = "_typeFlowLayoutPanel";
			// 
			// _typeWaitRadioButton
			// 
			resources.ApplyResources(_typeWaitRadioButton, "_typeWaitRadioButton");
			_typeWaitRadioButton.Checked = true;
			_typeWaitRadioButton.Name = "_typeWaitRadioButton";
			_typeWaitRadioButton.TabStop = true;
			_typeWaitRadioButton.UseVisualStyleBackColor = true;
			_typeWaitRadioButton.CheckedChanged += new System.EventHandler(OnCheckedChanged_Type);
			_typeWaitRadioButton.Validating += OnValidating_SaveAndValidate;
			// 
			// _typeSetRadioButton
			// 
			resources.ApplyResources(_typeSetRadioButton, "_typeSetRadioButton");
			_typeSetRadioButton.Name = "_typeSetRadioButton";
			_typeSetRadioButton.UseVisualStyleBackColor = true;
			_typeSetRadioButton.CheckedChanged += new System.EventHandler(OnCheckedChanged_Type);
			_typeSetRadioButton.Validating += OnValidating_SaveAndValidate;
			// 
			// _asyncSetModeCheckBox
			// 
			resources.ApplyResources(_asyncSetModeCheckBox, "_asyncSetModeCheckBox");
			_tableLayoutPanel.SetColumnSpan(_asyncSetModeCheckBox, 3);
			_asyncSetModeCheckBox.Name = "_asyncSetModeCheckBox";
			_asyncSetModeCheckBox.UseVisualStyleBackColor = true;
			_asyncSetModeCheckBox.CheckedChanged += _asyncSetModeCheckBox_CheckedChanged;
			_asyncSetModeCheckBox.Validating += OnValidating_SaveAndValidate;
			// 
			// _timeoutLabel
			// 
			resources.ApplyResources(_timeoutLabel, "_timeoutLabel");
			_timeoutLabel.Name = "_timeoutLabel";
			// 
			// _timeoutInfoLabel
			// 
			resources.ApplyResources(_timeoutInfoLabel, "_timeoutInfoLabel");
			_timeoutInfoLabel.Name = "_timeoutInfoLabel";
			// 
			// _nameTextBox
			// 
			resources.ApplyResources(_nameTextBox, "_nameTextBox");
			_nameTextBox.Name = "_nameTextBox";
			_nameTextBox.Validating += OnValidating_SaveAndValidate;
			// 
			// _addressTextBox
			// 
			resources.ApplyResources(_addressTextBox, "_addressTextBox");
			_addressTextBox.Name = "_addressTextBox";
			_addressTextBox.Validating += OnValidating_SaveAndValidate;
			// 
			// _portTextBox
			// 
			resources.ApplyResources(_portTextBox, "_portTextBox");
			_portTextBox.Name = "_portTextBox";
			_portTextBox.Validating += OnValidating_SaveAndValidate;
			// 
			// _timeoutTextBox
			// 
			resources.ApplyResources(_timeoutTextBox, "_timeoutTextBox");
			_timeoutTextBox.Name = "_timeoutTextBox";
			_timeoutTextBox.Validating += OnValidating_SaveAndValidate;
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(_tableLayoutPanel);
			this.Name = "SynchronizePage";
			((System.ComponentModel.ISupportInitialize)(_errorProvider)).EndInit();
			_tableLayoutPanel.ResumeLayout(false);
			_tableLayoutPanel.PerformLayout();
			_typeFlowLayoutPanel.ResumeLayout(false);
			_typeFlowLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
		private System.Windows.Forms.ToolTip _toolTip;
		private System.Windows.Forms.Label _typeLabel;
		private System.Windows.Forms.Label _namelabel;
		private System.Windows.Forms.Label _addressLabel;
		private System.Windows.Forms.Label _portLabel;
		private System.Windows.Forms.Label _nameInfoLabel;
		private System.Windows.Forms.Label _addressInfoLabel;
		private System.Windows.Forms.Label _portInfoLabel;
		private System.Windows.Forms.FlowLayoutPanel _typeFlowLayoutPanel;
		private System.Windows.Forms.RadioButton _typeWaitRadioButton;
		private System.Windows.Forms.RadioButton _typeSetRadioButton;
		private System.Windows.Forms.CheckBox _asyncSetModeCheckBox;
		private System.Windows.Forms.Label _timeoutLabel;
		private System.Windows.Forms.Label _timeoutInfoLabel;
		private System.Windows.Forms.TextBox _nameTextBox;
		private System.Windows.Forms.TextBox _addressTextBox;
		private System.Windows.Forms.TextBox _portTextBox;
		private System.Windows.Forms.TextBox _timeoutTextBox;
	}
}

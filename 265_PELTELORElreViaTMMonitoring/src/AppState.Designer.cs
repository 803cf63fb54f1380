namespace PELTELOR.ElreVia.TMMonitoring
{
	partial class AppState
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
			this._applicationNameLabel = new System.Windows.Forms.Label();
			this._applicationStateGroupBox = new System.Windows.Forms.GroupBox();
			this._exceptionCheckBox = new System.Windows.Forms.CheckBox();
			this._applicationSingleCycleRadioButton = new System.Windows.Forms.RadioButton();
			this._applicationDebugStepRadioButton = new System.Windows.Forms.RadioButton();
			this._applicationHaltOnBpRadioButton = new System.Windows.Forms.RadioButton();
			this._applicationStopRadioButton = new System.Windows.Forms.RadioButton();
			this._applicationRunRadioButton = new System.Windows.Forms.RadioButton();
			this._applicationNameTextBox = new System.Windows.Forms.TextBox();
			this._delayTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this._applicationStateGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _applicationNameLabel
			// 
			this._applicationNameLabel.AutoSize = true;
			this._applicationNameLabel.Location = new System.Drawing.Point(15, 15);
			this._applicationNameLabel.Name = "_applicationNameLabel";
			this._applicationNameLabel.Size = new System.Drawing.Size(91, 13);
			this._applicationNameLabel.TabIndex = 0;
			this._applicationNameLabel.Text = "Application name:";
			// 
			// _applicationStateGroupBox
			// 
			this._applicationStateGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._applicationStateGroupBox.Controls.Add(this._exceptionCheckBox);
			this._applicationStateGroupBox.Controls.Add(this._applicationSingleCycleRadioButton);
			this._applicationStateGroupBox.Controls.Add(this._applicationDebugStepRadioButton);
			this._applicationStateGroupBox.Controls.Add(this._applicationHaltOnBpRadioButton);
			this._applicationStateGroupBox.Controls.Add(this._applicationStopRadioButton);
			this._applicationStateGroupBox.Controls.Add(this._applicationRunRadioButton);
			this._applicationStateGroupBox.Location = new System.Drawing.Point(18, 73);
			this._applicationStateGroupBox.Name = "_applicationStateGroupBox";
			this._applicationStateGroupBox.Size = new System.Drawing.Size(274, 141);
			this._applicationStateGroupBox.TabIndex = 1;
			this._applicationStateGroupBox.TabStop = false;
			this._applicationStateGroupBox.Text = "Select the desired application state";
			// 
			// _exceptionCheckBox
			// 
			this._exceptionCheckBox.AutoSize = true;
			this._exceptionCheckBox.Enabled = false;
			this._exceptionCheckBox.Location = new System.Drawing.Point(145, 44);
			this._exceptionCheckBox.Name = "_exceptionCheckBox";
			this._exceptionCheckBox.Size = new System.Drawing.Size(115, 17);
			this._exceptionCheckBox.TabIndex = 5;
			this._exceptionCheckBox.Text = "Exception occured";
			this._exceptionCheckBox.UseVisualStyleBackColor = true;
			// 
			// _applicationSingleCycleRadioButton
			// 
			this._applicationSingleCycleRadioButton.AutoSize = true;
			this._applicationSingleCycleRadioButton.Location = new System.Drawing.Point(7, 116);
			this._applicationSingleCycleRadioButton.Name = "_applicationSingleCycleRadioButton";
			this._applicationSingleCycleRadioButton.Size = new System.Drawing.Size(83, 17);
			this._applicationSingleCycleRadioButton.TabIndex = 4;
			this._applicationSingleCycleRadioButton.TabStop = true;
			this._applicationSingleCycleRadioButton.Text = "Single Cycle";
			this._applicationSingleCycleRadioButton.UseVisualStyleBackColor = true;
			// 
			// _applicationDebugStepRadioButton
			// 
			this._applicationDebugStepRadioButton.AutoSize = true;
			this._applicationDebugStepRadioButton.Location = new System.Drawing.Point(7, 92);
			this._applicationDebugStepRadioButton.Name = "_applicationDebugStepRadioButton";
			this._applicationDebugStepRadioButton.Size = new System.Drawing.Size(80, 17);
			this._applicationDebugStepRadioButton.TabIndex = 3;
			this._applicationDebugStepRadioButton.TabStop = true;
			this._applicationDebugStepRadioButton.Text = "Debug step";
			this._applicationDebugStepRadioButton.UseVisualStyleBackColor = true;
			// 
			// _applicationHaltOnBpRadioButton
			// 
			this._applicationHaltOnBpRadioButton.AutoSize = true;
			this._applicationHaltOnBpRadioButton.Location = new System.Drawing.Point(7, 68);
			this._applicationHaltOnBpRadioButton.Name = "_applicationHaltOnBpRadioButton";
			this._applicationHaltOnBpRadioButton.Size = new System.Drawing.Size(113, 17);
			this._applicationHaltOnBpRadioButton.TabIndex = 2;
			this._applicationHaltOnBpRadioButton.TabStop = true;
			this._applicationHaltOnBpRadioButton.Text = "Halt on Breakpoint";
			this._applicationHaltOnBpRadioButton.UseVisualStyleBackColor = true;
			// 
			// _applicationStopRadioButton
			// 
			this._applicationStopRadioButton.AutoSize = true;
			this._applicationStopRadioButton.Location = new System.Drawing.Point(7, 44);
			this._applicationStopRadioButton.Name = "_applicationStopRadioButton";
			this._applicationStopRadioButton.Size = new System.Drawing.Size(47, 17);
			this._applicationStopRadioButton.TabIndex = 1;
			this._applicationStopRadioButton.TabStop = true;
			this._applicationStopRadioButton.Text = "Stop";
			this._applicationStopRadioButton.UseVisualStyleBackColor = true;
			this._applicationStopRadioButton.CheckedChanged += new System.EventHandler(this._applicationStopRadioButton_CheckedChanged);
			// 
			// _applicationRunRadioButton
			// 
			this._applicationRunRadioButton.AutoSize = true;
			this._applicationRunRadioButton.Location = new System.Drawing.Point(7, 20);
			this._applicationRunRadioButton.Name = "_applicationRunRadioButton";
			this._applicationRunRadioButton.Size = new System.Drawing.Size(45, 17);
			this._applicationRunRadioButton.TabIndex = 0;
			this._applicationRunRadioButton.TabStop = true;
			this._applicationRunRadioButton.Text = "Run";
			this._applicationRunRadioButton.UseVisualStyleBackColor = true;
			// 
			// _applicationNameTextBox
			// 
			this._applicationNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._applicationNameTextBox.Location = new System.Drawing.Point(112, 12);
			this._applicationNameTextBox.Name = "_applicationNameTextBox";
			this._applicationNameTextBox.Size = new System.Drawing.Size(180, 20);
			this._applicationNameTextBox.TabIndex = 2;
			// 
			// _delayTextBox
			// 
			this._delayTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._delayTextBox.Location = new System.Drawing.Point(112, 38);
			this._delayTextBox.Name = "_delayTextBox";
			this._delayTextBox.Size = new System.Drawing.Size(180, 20);
			this._delayTextBox.TabIndex = 4;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(15, 41);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(59, 13);
			this.label1.TabIndex = 3;
			this.label1.Text = "Delay (ms):";
			// 
			// AppState
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._delayTextBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._applicationNameTextBox);
			this.Controls.Add(this._applicationStateGroupBox);
			this.Controls.Add(this._applicationNameLabel);
			this.Name = "AppState";
			this.Size = new System.Drawing.Size(310, 227);
			this._applicationStateGroupBox.ResumeLayout(false);
			this._applicationStateGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label _applicationNameLabel;
		private System.Windows.Forms.GroupBox _applicationStateGroupBox;
		private System.Windows.Forms.RadioButton _applicationSingleCycleRadioButton;
		private System.Windows.Forms.RadioButton _applicationDebugStepRadioButton;
		private System.Windows.Forms.RadioButton _applicationHaltOnBpRadioButton;
		private System.Windows.Forms.RadioButton _applicationStopRadioButton;
		private System.Windows.Forms.RadioButton _applicationRunRadioButton;
		private System.Windows.Forms.TextBox _applicationNameTextBox;
		private System.Windows.Forms.CheckBox _exceptionCheckBox;
		private System.Windows.Forms.TextBox _delayTextBox;
		private System.Windows.Forms.Label label1;
	}
}

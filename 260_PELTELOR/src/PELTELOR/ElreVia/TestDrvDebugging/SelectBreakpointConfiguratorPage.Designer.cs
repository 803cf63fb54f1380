namespace PELTELOR.ElreVia.TestDrvDebugging
{
	partial class SelectBreakpointConfiguratorPage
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
			this._readablePositionTextBox = new System.Windows.Forms.TextBox();
			this._positionTextBox = new System.Windows.Forms.TextBox();
			this._applicationComboBox = new System.Windows.Forms.ComboBox();
			this._projectComboBox = new System.Windows.Forms.ComboBox();
			this._instancePathCheckBox = new System.Windows.Forms.CheckBox();
			this._instancePathTextBox = new System.Windows.Forms.TextBox();
			this._namespaceTextBox = new System.Windows.Forms.TextBox();
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this._pickExistingBreakpoint = new System.Windows.Forms.Button();
			System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
			System.Windows.Forms.GroupBox groupBox2 = new System.Windows.Forms.GroupBox();
			System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
			groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// label6
			// 
			label6.AutoSize = true;
			label6.Location = new System.Drawing.Point(6, 104);
			label6.Name = "label6";
			label6.Size = new System.Drawing.Size(48, 13);
			label6.TabIndex = 6;
			label6.Text = "Position:";
			// 
			// label5
			// 
			label5.AutoSize = true;
			label5.Location = new System.Drawing.Point(6, 131);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(63, 13);
			label5.TabIndex = 9;
			label5.Text = "Application:";
			// 
			// groupBox2
			// 
			groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			groupBox2.Controls.Add(label6);
			groupBox2.Controls.Add(this._readablePositionTextBox);
			groupBox2.Controls.Add(this._positionTextBox);
			groupBox2.Controls.Add(label5);
			groupBox2.Controls.Add(this._applicationComboBox);
			groupBox2.Controls.Add(label4);
			groupBox2.Controls.Add(this._projectComboBox);
			groupBox2.Controls.Add(this._instancePathCheckBox);
			groupBox2.Controls.Add(this._instancePathTextBox);
			groupBox2.Controls.Add(label3);
			groupBox2.Controls.Add(this._namespaceTextBox);
			groupBox2.Controls.Add(this._nameTextBox);
			groupBox2.Controls.Add(label2);
			groupBox2.Location = new System.Drawing.Point(3, 32);
			groupBox2.Name = "groupBox2";
			groupBox2.Size = new System.Drawing.Size(394, 184);
			groupBox2.TabIndex = 5;
			groupBox2.TabStop = false;
			groupBox2.Text = "Location:";
			// 
			// _readablePositionTextBox
			// 
			this._readablePositionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this._readablePositionTextBox.Location = new System.Drawing.Point(225, 101);
			this._readablePositionTextBox.Name = "_readablePositionTextBox";
			this._readablePositionTextBox.ReadOnly = true;
			this._readablePositionTextBox.Size = new System.Drawing.Size(163, 21);
			this._readablePositionTextBox.TabIndex = 8;
			// 
			// _positionTextBox
			// 
			this._positionTextBox.Location = new System.Drawing.Point(112, 101);
			this._positionTextBox.Name = "_positionTextBox";
			this._positionTextBox.Size = new System.Drawing.Size(107, 21);
			this._positionTextBox.TabIndex = 7;
			this._positionTextBox.TextChanged += new System.EventHandler(this._positionTextBox_TextChanged);
			// 
			// _applicationComboBox
			// 
			this._applicationComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this._applicationComboBox.FormattingEnabled = true;
			this._applicationComboBox.Location = new System.Drawing.Point(112, 128);
			this._applicationComboBox.Name = "_applicationComboBox";
			this._applicationComboBox.Size = new System.Drawing.Size(276, 21);
			this._applicationComboBox.TabIndex = 10;
			// 
			// label4
			// 
			label4.AutoSize = true;
			label4.Location = new System.Drawing.Point(6, 23);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(45, 13);
			label4.TabIndex = 0;
			label4.Text = "Project:";
			// 
			// _projectComboBox
			// 
			this._projectComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this._projectComboBox.FormattingEnabled = true;
			this._projectComboBox.Location = new System.Drawing.Point(112, 20);
			this._projectComboBox.Name = "_projectComboBox";
			this._projectComboBox.Size = new System.Drawing.Size(276, 21);
			this._projectComboBox.TabIndex = 1;
			// 
			// _instancePathCheckBox
			// 
			this._instancePathCheckBox.AutoSize = true;
			this._instancePathCheckBox.Location = new System.Drawing.Point(9, 157);
			this._instancePathCheckBox.Name = "_instancePathCheckBox";
			this._instancePathCheckBox.Size = new System.Drawing.Size(97, 17);
			this._instancePathCheckBox.TabIndex = 11;
			this._instancePathCheckBox.Text = "Instance path:";
			this._instancePathCheckBox.UseVisualStyleBackColor = true;
			this._instancePathCheckBox.CheckedChanged += new System.EventHandler(this._instancePathCheckBox_CheckedChanged);
			// 
			// _instancePathTextBox
			// 
			this._instancePathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this._instancePathTextBox.Location = new System.Drawing.Point(112, 155);
			this._instancePathTextBox.Name = "_instancePathTextBox";
			this._instancePathTextBox.Size = new System.Drawing.Size(276, 21);
			this._instancePathTextBox.TabIndex = 12;
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.Location = new System.Drawing.Point(6, 77);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(94, 13);
			label3.TabIndex = 4;
			label3.Text = "Namespace GUID:";
			// 
			// _namespaceTextBox
			// 
			this._namespaceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this._namespaceTextBox.Location = new System.Drawing.Point(112, 74);
			this._namespaceTextBox.Name = "_namespaceTextBox";
			this._namespaceTextBox.Size = new System.Drawing.Size(276, 21);
			this._namespaceTextBox.TabIndex = 5;
			// 
			// _nameTextBox
			// 
			this._nameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this._nameTextBox.Location = new System.Drawing.Point(112, 47);
			this._nameTextBox.Name = "_nameTextBox";
			this._nameTextBox.Size = new System.Drawing.Size(276, 21);
			this._nameTextBox.TabIndex = 3;
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(6, 50);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(56, 13);
			label2.TabIndex = 2;
			label2.Text = "Full name:";
			// 
			// _pickExistingBreakpoint
			// 
			this._pickExistingBreakpoint.AutoSize = true;
			this._pickExistingBreakpoint.Location = new System.Drawing.Point(3, 3);
			this._pickExistingBreakpoint.Name = "_pickExistingBreakpoint";
			this._pickExistingBreakpoint.Size = new System.Drawing.Size(150, 23);
			this._pickExistingBreakpoint.TabIndex = 4;
			this._pickExistingBreakpoint.Text = "Pick existing breakpoint...";
			this._pickExistingBreakpoint.UseVisualStyleBackColor = true;
			this._pickExistingBreakpoint.Click += new System.EventHandler(this._pickExistingBreakpoint_Click);
			// 
			// SelectBreakpointConfiguratorPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._pickExistingBreakpoint);
			this.Controls.Add(groupBox2);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "SelectBreakpointConfiguratorPage";
			this.Size = new System.Drawing.Size(400, 227);
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.TextBox _readablePositionTextBox;
		private System.Windows.Forms.TextBox _positionTextBox;
		private System.Windows.Forms.ComboBox _applicationComboBox;
		private System.Windows.Forms.ComboBox _projectComboBox;
		private System.Windows.Forms.CheckBox _instancePathCheckBox;
		private System.Windows.Forms.TextBox _instancePathTextBox;
		private System.Windows.Forms.Button _pickExistingBreakpoint;
		private System.Windows.Forms.TextBox _namespaceTextBox;
		private System.Windows.Forms.TextBox _nameTextBox;
	}
}

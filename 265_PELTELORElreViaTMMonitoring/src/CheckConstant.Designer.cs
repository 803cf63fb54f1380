namespace PELTELOR.ElreVia.TMMonitoring
{
	partial class CheckConstant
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
			this._countLoopsNumeric = new System.Windows.Forms.NumericUpDown();
			this._countLoopsLabel = new System.Windows.Forms.Label();
			this._variableTextBox = new System.Windows.Forms.TextBox();
			this._varibaleLabel = new System.Windows.Forms.Label();
			this._millisecondsNumeric = new System.Windows.Forms.NumericUpDown();
			this._millisecondsLabel = new System.Windows.Forms.Label();
			this._delayDescTextBox = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this._countLoopsNumeric)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._millisecondsNumeric)).BeginInit();
			this.SuspendLayout();
			// 
			// _countLoopsNumeric
			// 
			this._countLoopsNumeric.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._countLoopsNumeric.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this._countLoopsNumeric.Location = new System.Drawing.Point(174, 38);
			this._countLoopsNumeric.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
			this._countLoopsNumeric.Name = "_countLoopsNumeric";
			this._countLoopsNumeric.Size = new System.Drawing.Size(155, 20);
			this._countLoopsNumeric.TabIndex = 1;
			// 
			// _countLoopsLabel
			// 
			this._countLoopsLabel.AutoSize = true;
			this._countLoopsLabel.Location = new System.Drawing.Point(15, 41);
			this._countLoopsLabel.Name = "_countLoopsLabel";
			this._countLoopsLabel.Size = new System.Drawing.Size(63, 13);
			this._countLoopsLabel.TabIndex = 2;
			this._countLoopsLabel.Text = "Count loops";
			// 
			// _variableTextBox
			// 
			this._variableTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._variableTextBox.Location = new System.Drawing.Point(174, 12);
			this._variableTextBox.Name = "_variableTextBox";
			this._variableTextBox.Size = new System.Drawing.Size(155, 20);
			this._variableTextBox.TabIndex = 0;
			// 
			// _varibaleLabel
			// 
			this._varibaleLabel.AutoSize = true;
			this._varibaleLabel.Location = new System.Drawing.Point(15, 15);
			this._varibaleLabel.Name = "_varibaleLabel";
			this._varibaleLabel.Size = new System.Drawing.Size(45, 13);
			this._varibaleLabel.TabIndex = 0;
			this._varibaleLabel.Text = "Variable";
			// 
			// _millisecondsNumeric
			// 
			this._millisecondsNumeric.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._millisecondsNumeric.Increment = new decimal(new int[] {
            200,
            0,
            0,
            0});
			this._millisecondsNumeric.Location = new System.Drawing.Point(174, 64);
			this._millisecondsNumeric.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
			this._millisecondsNumeric.Name = "_millisecondsNumeric";
			this._millisecondsNumeric.Size = new System.Drawing.Size(155, 20);
			this._millisecondsNumeric.TabIndex = 2;
			// 
			// _millisecondsLabel
			// 
			this._millisecondsLabel.AutoSize = true;
			this._millisecondsLabel.Location = new System.Drawing.Point(15, 67);
			this._millisecondsLabel.Name = "_millisecondsLabel";
			this._millisecondsLabel.Size = new System.Drawing.Size(56, 13);
			this._millisecondsLabel.TabIndex = 4;
			this._millisecondsLabel.Text = "Delay [ms]";
			// 
			// _delayDescTextBox
			// 
			this._delayDescTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._delayDescTextBox.BackColor = System.Drawing.SystemColors.Control;
			this._delayDescTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._delayDescTextBox.Location = new System.Drawing.Point(18, 90);
			this._delayDescTextBox.Multiline = true;
			this._delayDescTextBox.Name = "_delayDescTextBox";
			this._delayDescTextBox.ReadOnly = true;
			this._delayDescTextBox.Size = new System.Drawing.Size(311, 45);
			this._delayDescTextBox.TabIndex = 6;
			this._delayDescTextBox.TabStop = false;
			this._delayDescTextBox.Text = "The checks are performed in each loop after the delay time. Before the delay time" +
    " is expired, all values are ignored.";
			// 
			// CheckConstant
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this._delayDescTextBox);
			this.Controls.Add(this._millisecondsLabel);
			this.Controls.Add(this._millisecondsNumeric);
			this.Controls.Add(this._countLoopsNumeric);
			this.Controls.Add(this._countLoopsLabel);
			this.Controls.Add(this._variableTextBox);
			this.Controls.Add(this._varibaleLabel);
			this.MinimumSize = new System.Drawing.Size(281, 246);
			this.Name = "CheckConstant";
			this.Size = new System.Drawing.Size(344, 246);
			((System.ComponentModel.ISupportInitialize)(this._countLoopsNumeric)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._millisecondsNumeric)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.NumericUpDown _countLoopsNumeric;
		private System.Windows.Forms.Label _countLoopsLabel;
		private System.Windows.Forms.TextBox _variableTextBox;
		private System.Windows.Forms.Label _varibaleLabel;
		private System.Windows.Forms.NumericUpDown _millisecondsNumeric;
		private System.Windows.Forms.Label _millisecondsLabel;
		private System.Windows.Forms.TextBox _delayDescTextBox;
	}
}

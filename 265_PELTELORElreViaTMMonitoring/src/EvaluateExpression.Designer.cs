namespace PELTELOR.ElreVia.TMMonitoring
{
	partial class EvaluateExpression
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
			this._expectedValueTextBox = new System.Windows.Forms.TextBox();
			this._valueLabel = new System.Windows.Forms.Label();
			this._expressionTextBox = new System.Windows.Forms.TextBox();
			this._expressionLabel = new System.Windows.Forms.Label();
			this._expectedTypeTextBox = new System.Windows.Forms.TextBox();
			this._typeLabel = new System.Windows.Forms.Label();
			this._descTextBox = new System.Windows.Forms.TextBox();
			this._pouLabel = new System.Windows.Forms.Label();
			this._pouTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _expectedValueTextBox
			// 
			this._expectedValueTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._expectedValueTextBox.Location = new System.Drawing.Point(114, 38);
			this._expectedValueTextBox.Name = "_expectedValueTextBox";
			this._expectedValueTextBox.Size = new System.Drawing.Size(215, 20);
			this._expectedValueTextBox.TabIndex = 1;
			// 
			// _valueLabel
			// 
			this._valueLabel.AutoSize = true;
			this._valueLabel.Location = new System.Drawing.Point(15, 41);
			this._valueLabel.Name = "_valueLabel";
			this._valueLabel.Size = new System.Drawing.Size(81, 13);
			this._valueLabel.TabIndex = 2;
			this._valueLabel.Text = "Expected value";
			// 
			// _expressionTextBox
			// 
			this._expressionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._expressionTextBox.Location = new System.Drawing.Point(114, 12);
			this._expressionTextBox.Name = "_expressionTextBox";
			this._expressionTextBox.Size = new System.Drawing.Size(215, 20);
			this._expressionTextBox.TabIndex = 0;
			// 
			// _expressionLabel
			// 
			this._expressionLabel.AutoSize = true;
			this._expressionLabel.Location = new System.Drawing.Point(15, 15);
			this._expressionLabel.Name = "_expressionLabel";
			this._expressionLabel.Size = new System.Drawing.Size(58, 13);
			this._expressionLabel.TabIndex = 0;
			this._expressionLabel.Text = "Expression";
			// 
			// _expectedTypeTextBox
			// 
			this._expectedTypeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._expectedTypeTextBox.Location = new System.Drawing.Point(114, 64);
			this._expectedTypeTextBox.Name = "_expectedTypeTextBox";
			this._expectedTypeTextBox.Size = new System.Drawing.Size(215, 20);
			this._expectedTypeTextBox.TabIndex = 2;
			// 
			// _typeLabel
			// 
			this._typeLabel.AutoSize = true;
			this._typeLabel.Location = new System.Drawing.Point(15, 67);
			this._typeLabel.Name = "_typeLabel";
			this._typeLabel.Size = new System.Drawing.Size(75, 13);
			this._typeLabel.TabIndex = 4;
			this._typeLabel.Text = "Expected type";
			// 
			// _descTextBox
			// 
			this._descTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._descTextBox.BackColor = System.Drawing.SystemColors.Control;
			this._descTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._descTextBox.Location = new System.Drawing.Point(18, 120);
			this._descTextBox.Multiline = true;
			this._descTextBox.Name = "_descTextBox";
			this._descTextBox.ReadOnly = true;
			this._descTextBox.Size = new System.Drawing.Size(311, 45);
			this._descTextBox.TabIndex = 6;
			this._descTextBox.TabStop = false;
			this._descTextBox.Text = "The value can a literal or a variable. The type can be \"Any\" or any of the TypeC" +
    "lass values. The instance path is optional and is only used in case of unqualifi" +
    "ed expressions.";
			// 
			// _pouLabel
			// 
			this._pouLabel.AutoSize = true;
			this._pouLabel.Location = new System.Drawing.Point(15, 96);
			this._pouLabel.Name = "_pouLabel";
			this._pouLabel.Size = new System.Drawing.Size(72, 13);
			this._pouLabel.TabIndex = 7;
			this._pouLabel.Text = "Instance path";
			// 
			// _pouTextBox
			// 
			this._pouTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._pouTextBox.Location = new System.Drawing.Point(114, 93);
			this._pouTextBox.Name = "_pouTextBox";
			this._pouTextBox.Size = new System.Drawing.Size(215, 20);
			this._pouTextBox.TabIndex = 8;
			// 
			// EvaluateExpression
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._pouTextBox);
			this.Controls.Add(this._pouLabel);
			this.Controls.Add(this._descTextBox);
			this.Controls.Add(this._typeLabel);
			this.Controls.Add(this._expectedTypeTextBox);
			this.Controls.Add(this._expectedValueTextBox);
			this.Controls.Add(this._valueLabel);
			this.Controls.Add(this._expressionTextBox);
			this.Controls.Add(this._expressionLabel);
			this.MinimumSize = new System.Drawing.Size(281, 246);
			this.Name = "EvaluateExpression";
			this.Size = new System.Drawing.Size(344, 371);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.TextBox _expectedValueTextBox;
		private System.Windows.Forms.Label _valueLabel;
		private System.Windows.Forms.TextBox _expressionTextBox;
		private System.Windows.Forms.Label _expressionLabel;
		private System.Windows.Forms.TextBox _expectedTypeTextBox;
		private System.Windows.Forms.Label _typeLabel;
		private System.Windows.Forms.TextBox _descTextBox;
		private System.Windows.Forms.Label _pouLabel;
		private System.Windows.Forms.TextBox _pouTextBox;
	}
}

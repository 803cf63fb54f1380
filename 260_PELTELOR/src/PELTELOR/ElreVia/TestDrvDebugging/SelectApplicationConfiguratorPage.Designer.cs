namespace PELTELOR.ElreVia.TestDrvDebugging
{
	partial class SelectApplicationConfiguratorPage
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
			this._applicationComboBox = new System.Windows.Forms.ComboBox();
			System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label5
			// 
			label5.AutoSize = true;
			label5.Location = new System.Drawing.Point(3, 6);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(63, 13);
			label5.TabIndex = 11;
			label5.Text = "Application:";
			// 
			// _applicationComboBox
			// 
			this._applicationComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this._applicationComboBox.FormattingEnabled = true;
			this._applicationComboBox.Location = new System.Drawing.Point(72, 3);
			this._applicationComboBox.Name = "_applicationComboBox";
			this._applicationComboBox.Size = new System.Drawing.Size(325, 21);
			this._applicationComboBox.TabIndex = 12;
			// 
			// SelectApplicationConfiguratorPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(label5);
			this.Controls.Add(this._applicationComboBox);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.Name = "SelectApplicationConfiguratorPage";
			this.Size = new System.Drawing.Size(400, 29);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.ComboBox _applicationComboBox;
	}
}

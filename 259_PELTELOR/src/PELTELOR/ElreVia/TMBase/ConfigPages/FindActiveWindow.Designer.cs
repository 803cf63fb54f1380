namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
	partial class FindActiveWindow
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
			this._labelTitle = new System.Windows.Forms.Label();
			this._tbWindowTitle = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _labelTitle
			// 
			this._labelTitle.AutoSize = true;
			this._labelTitle.Location = new System.Drawing.Point(3, 13);
			this._labelTitle.Name = "_labelTitle";
			this._labelTitle.Size = new System.Drawing.Size(72, 13);
			this._labelTitle.TabIndex = 0;
			this._labelTitle.Text = "Window Title:";
			// 
			// _tbWindowTitle
			// 
			this._tbWindowTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._tbWindowTitle.Location = new System.Drawing.Point(81, 10);
			this._tbWindowTitle.Name = "_tbWindowTitle";
			this._tbWindowTitle.Size = new System.Drawing.Size(205, 20);
			this._tbWindowTitle.TabIndex = 1;
			// 
			// FindActiveWindow
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._tbWindowTitle);
			this.Controls.Add(this._labelTitle);
			this.Name = "FindActiveWindow";
			this.Size = new System.Drawing.Size(289, 101);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label _labelTitle;
		private System.Windows.Forms.TextBox _tbWindowTitle;
	}
}

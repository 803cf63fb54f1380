/*
 * A Windows Forms user control showing a "Name:" label above a text box; the constructor builds
 * both in InitializeComponent, and callers reach only the text box, through NameControl.
 */
using System.ComponentModel;
using System.Windows.Forms;


namespace PelreLin.FenlaRex.AxisGroup.AxisGroupObject
{
	public class AxisGroupWizardPage : UserControl
	{
		#region Component Designer generated code

		private IContainer components = null;

		private System.Windows.Forms.TextBox _tbName;
		private System.Windows.Forms.Label _lbName;

		public AxisGroupWizardPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#endregion

		#region Wizard controls
		/// <summary>
		/// Returns the text box typed as Control, so callers can read or set its Text but need a
		/// cast for TextBox-specific members.
		/// </summary>
		public Control NameControl { get { return _tbName; } }
		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this._tbName = new System.Windows.Forms.TextBox();
			this._lbName = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _tbName
			// 
			this._tbName.Location = new System.Drawing.Point(0, 21);
			this._tbName.Name = "tbName";
			this._tbName.Size = new System.Drawing.Size(320, 20);
			this._tbName.TabIndex = 0;
			// 
			// _lbName
			// 
			this._lbName.Location = new System.Drawing.Point(0, 0);
			this._lbName.Name = "lbName";
			this._lbName.Size = new System.Drawing.Size(100, 23);
			this._lbName.TabIndex = 1;
			this._lbName.Text = "Name:";
			//  
			// AxisGroupWizardPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._tbName);
			this.Controls.Add(this._lbName);
			this.Name = "AxisGroupWizardPage";
			this.Size = new System.Drawing.Size(350, 257);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

	}
}

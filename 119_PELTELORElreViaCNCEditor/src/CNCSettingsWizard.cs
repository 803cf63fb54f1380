using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// Wizard page to enter the name of a CNC settings object.
	/// </summary>
	public class CNCSettingsWizard : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Builds only the designer controls; the page holds no state besides the name text box.
		/// </summary>
		public CNCSettingsWizard()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#region Accessors
		/// <sum>Control to accept object name.</sum>
		public Control NameControl
		{
			// Exposes the text box so the wizard host can read and validate the name without
			// reaching into the page's layout.
			get { return textBox1; }
		}
		#endregion

		#region Windows Name Generated Code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Name generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CNCSettingsWizard));
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.Name = "textBox1";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// CNCSettingsWizard
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label1);
			resources.ApplyResources(this, "$this");
			this.Name = "CNCSettingsWizard";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private System.ComponentModel.IContainer components;

		#region User defined data members
		private TextBox textBox1;
		private Label label1;
		#endregion
		#endregion
	}
}

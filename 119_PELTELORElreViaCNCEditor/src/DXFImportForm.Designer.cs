#pragma warning disable 1591
namespace PELTELOR.ElreVia.CNCEditor
{
	[global::PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("core.CNCEditor.CNC.chm::/cnc_dxfimport.htm")]
	[global::PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("core_SoftMotion.chm::/cnc_dxfimport.htm")]
	public partial class DXFImportForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#region Windows Forms Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DXFImportForm));
			this.m_lbEpsilon = new System.Windows.Forms.Label();
			this.m_nudEpsilon = new System.Windows.Forms.NumericUpDown();
			this.m_btOK = new System.Windows.Forms.Button();
			this.m_btCancel = new System.Windows.Forms.Button();
			this.m_ttEpsilon = new System.Windows.Forms.ToolTip(this.components);
			this.m_clbLayers = new System.Windows.Forms.CheckedListBox();
			this.m_rbXY = new System.Windows.Forms.RadioButton();
			this.m_rbZX = new System.Windows.Forms.RadioButton();
			this.m_rbZY = new System.Windows.Forms.RadioButton();
			this.m_lbLayers = new System.Windows.Forms.Label();
			this.m_lbPreview = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.m_paintPanel = new DXFPreviewPanel();
			((System.ComponentModel.ISupportInitialize)(this.m_nudEpsilon)).BeginInit();
			this.SuspendLayout();
			// 
			// m_lbEpsilon
			// 
			resources.ApplyResources(this.m_lbEpsilon, "m_lbEpsilon");
			this.m_lbEpsilon.Name = "m_lbEpsilon";
			this.m_ttEpsilon.SetToolTip(this.m_lbEpsilon, resources.GetString("m_lbEpsilon.ToolTip"));
			// 
			// m_nudEpsilon
			// 
			this.m_nudEpsilon.DecimalPlaces = 5;
			resources.ApplyResources(this.m_nudEpsilon, "m_nudEpsilon");
			this.m_nudEpsilon.Maximum = new decimal(new int[] {
									1,
									0,
									0,
									0});
			this.m_nudEpsilon.Name = "m_nudEpsilon";
			this.m_ttEpsilon.SetToolTip(this.m_nudEpsilon, resources.GetString("m_nudEpsilon.ToolTip"));
			// 
			// m_btOK
			// 
			this.m_btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.m_btOK, "m_btOK");
			this.m_btOK.Name = "m_btOK";
			this.m_btOK.UseVisualStyleBackColor = true;
			// 
			// m_btCancel
			// 
			this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.m_btCancel, "m_btCancel");
			this.m_btCancel.Name = "m_btCancel";
			this.m_btCancel.UseVisualStyleBackColor = true;
			// 
			// m_clbLayers
			// 
			this.m_clbLayers.CheckOnClick = true;
			this.m_clbLayers.FormattingEnabled = true;
			resources.ApplyResources(this.m_clbLayers, "m_clbLayers");
			this.m_clbLayers.Name = "m_clbLayers";
			this.m_ttEpsilon.SetToolTip(this.m_clbLayers, resources.GetString("m_clbLayers.ToolTip"));
			this.m_clbLayers.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_clbLayers_ItemCheck);
			// 
			// m_rbXY
			// 
			resources.ApplyResources(this.m_rbXY, "m_rbXY");
			this.m_rbXY.Checked = true;
			this.m_rbXY.Name = "m_rbXY";
			this.m_rbXY.TabStop = true;
			this.m_ttEpsilon.SetToolTip(this.m_rbXY, resources.GetString("m_rbXY.ToolTip"));
			this.m_rbXY.UseVisualStyleBackColor = true;
			this.m_rbXY.CheckedChanged += new System.EventHandler(this.m_rbXY_CheckedChanged);
			// 
			// m_rbZX
			// 
			resources.ApplyResources(this.m_rbZX, "m_rbZX");
			this.m_rbZX.Name = "m_rbZX";
			this.m_ttEpsilon.SetToolTip(this.m_rbZX, resources.GetString("m_rbZX.ToolTip"));
			this.m_rbZX.UseVisualStyleBackColor = true;
			this.m_rbZX.CheckedChanged += new System.EventHandler(this.m_rbZX_CheckedChanged);
			// 
			// m_rbZY
			// 
			resources.ApplyResources(this.m_rbZY, "m_rbZY");
			this.m_rbZY.Name = "m_rbZY";
			this.m_ttEpsilon.SetToolTip(this.m_rbZY, resources.GetString("m_rbZY.ToolTip"));
			this.m_rbZY.UseVisualStyleBackColor = true;
			this.m_rbZY.CheckedChanged += new System.EventHandler(this.m_rbZY_CheckedChanged);
			// 
			// m_lbLayers
			// 
			resources.ApplyResources(this.m_lbLayers, "m_lbLayers");
			this.m_lbLayers.Name = "m_lbLayers";
			// 
			// m_lbPreview
			// 
			resources.ApplyResources(this.m_lbPreview, "m_lbPreview");
			this.m_lbPreview.Name = "m_lbPreview";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// m_paintPanel
			// 
			this.m_paintPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.m_paintPanel, "m_paintPanel");
			this.m_paintPanel.Name = "m_paintPanel";
			// 
			// DXFImportForm
			// 
			this.AcceptButton = this.m_btOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btCancel;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_rbZY);
			this.Controls.Add(this.m_rbZX);
			this.Controls.Add(this.m_rbXY);
			this.Controls.Add(this.m_lbPreview);
			this.Controls.Add(this.m_paintPanel);
			this.Controls.Add(this.m_lbLayers);
			this.Controls.Add(this.m_clbLayers);
			this.Controls.Add(this.m_btCancel);
			this.Controls.Add(this.m_btOK);
			this.Controls.Add(this.m_nudEpsilon);
			this.Controls.Add(this.m_lbEpsilon);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DXFImportForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			((System.ComponentModel.ISupportInitialize)(this.m_nudEpsilon)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private System.Windows.Forms.Label m_lbEpsilon;
		private System.Windows.Forms.NumericUpDown m_nudEpsilon;
		private System.Windows.Forms.Button m_btOK;
		private System.Windows.Forms.Button m_btCancel;
		private System.Windows.Forms.ToolTip m_ttEpsilon;
		private System.Windows.Forms.CheckedListBox m_clbLayers;
		private System.Windows.Forms.Label m_lbLayers;
		private DXFPreviewPanel m_paintPanel;
		private System.Windows.Forms.Label m_lbPreview;
		private System.Windows.Forms.RadioButton m_rbXY;
		private System.Windows.Forms.RadioButton m_rbZX;
		private System.Windows.Forms.RadioButton m_rbZY;
		private System.Windows.Forms.Label label1;
	}
}
#pragma warning restore 1591

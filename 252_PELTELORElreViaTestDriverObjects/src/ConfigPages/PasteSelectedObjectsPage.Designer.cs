using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDriverObjects.ConfigPages
{
	public partial class PasteSelectedObjectsPage
	{
		private IContainer components;
		private TableLayoutPanel _selectObjectTableLayoutPanel;
		private Label _selectObjectLabel;
		private System.Windows.Forms.CheckBox _navigatorModeCheckBox;
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PasteSelectedObjectsPage));
			this._selectObjectTableLayoutPanel = new TableLayoutPanel();
			this._selectObjectLabel = new Label();
			this._navigatorModeCheckBox = new System.Windows.Forms.CheckBox();
			this._selectObjectTableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(this._selectObjectTableLayoutPanel, "_selectObjectTableLayoutPanel");
			this._selectObjectTableLayoutPanel.Controls.Add(this._selectObjectLabel, 0, 0);
			this._selectObjectTableLayoutPanel.Controls.Add(this._navigatorModeCheckBox, 0, 1);
			this._selectObjectTableLayoutPanel.Name = "_selectObjectTableLayoutPanel";
			resources.ApplyResources(this._selectObjectLabel, "_selectObjectLabel");
			this._selectObjectLabel.Name = "_selectObjectLabel";
			resources.ApplyResources(this._navigatorModeCheckBox, "_navigatorModeCheckBox");
			this._selectObjectTableLayoutPanel.SetColumnSpan(this._navigatorModeCheckBox, 2);
			this._navigatorModeCheckBox.Name = "_navigatorModeCheckBox";
			this._navigatorModeCheckBox.UseVisualStyleBackColor = true;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._selectObjectTableLayoutPanel);
			this.Name = "PasteSelectedObjectsPage";
			this._selectObjectTableLayoutPanel.ResumeLayout(false);
			this._selectObjectTableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDriverObjects.ConfigPages
{
	public partial class CopyObjectsPage
	{
		private IContainer components;
		private TableLayoutPanel _mainTableLayoutPanel;
		private Label _newParentLabel;
		private Panel _selectObjectsPanel;
		private System.Windows.Forms.ToolTip _toolTip;
		private System.Windows.Forms.ErrorProvider _errorProvider;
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyObjectsPage));
			this._mainTableLayoutPanel = new TableLayoutPanel();
			this._navigatorModeCheckBox = new System.Windows.Forms.CheckBox();
			this._newParentLabel = new Label();
			this._selectObjectsPanel = new Panel();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._mainTableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			resources.ApplyResources(this._mainTableLayoutPanel, "_mainTableLayoutPanel");
			this._mainTableLayoutPanel.Controls.Add(this._navigatorModeCheckBox, 0, 1);
			this._mainTableLayoutPanel.Controls.Add(this._newParentLabel, 0, 0);
			this._mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
			resources.ApplyResources(this._navigatorModeCheckBox, "_navigatorModeCheckBox");
			this._mainTableLayoutPanel.SetColumnSpan(this._navigatorModeCheckBox, 2);
			this._navigatorModeCheckBox.Name = "_navigatorModeCheckBox";
			this._navigatorModeCheckBox.UseVisualStyleBackColor = true;
			resources.ApplyResources(this._newParentLabel, "_newParentLabel");
			this._newParentLabel.Name = "_newParentLabel";
			resources.ApplyResources(this._selectObjectsPanel, "_selectObjectsPanel");
			this._selectObjectsPanel.Name = "_selectObjectsPanel";
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._selectObjectsPanel);
			this.Controls.Add(this._mainTableLayoutPanel);
			this.Name = "CopyObjectsPage";
			this._mainTableLayoutPanel.ResumeLayout(false);
			this._mainTableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

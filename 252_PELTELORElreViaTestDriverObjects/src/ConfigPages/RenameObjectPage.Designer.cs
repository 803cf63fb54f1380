using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDriverObjects.ConfigPages
{
	public partial class RenameObjectPage
	{
		private IContainer components;
		private TableLayoutPanel tableLayoutPanel1;
		private Label _objectLabel;
		private Label _nameLabel;
		private TextBox _nameTextBox;
		private ErrorProvider _errorProvider;
		private ToolTip _toolTip;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenameObjectPage));
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this._objectLabel = new Label();
			this._nameLabel = new Label();
			this._nameTextBox = new TextBox();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._objectLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this._nameLabel, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this._nameTextBox, 1, 1);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			resources.ApplyResources(this._objectLabel, "_objectLabel");
			this._objectLabel.Name = "_objectLabel";
			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._nameLabel.Name = "_nameLabel";
			resources.ApplyResources(this._nameTextBox, "_nameTextBox");
			this._nameTextBox.Name = "_nameTextBox";
			this._nameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "RenameObjectPage";
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

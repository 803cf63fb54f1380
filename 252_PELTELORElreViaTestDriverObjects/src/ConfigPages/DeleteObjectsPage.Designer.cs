using System.ComponentModel;

namespace PELTELOR.ElreVia.TestDriverObjects.ConfigPages
{
	public partial class DeleteObjectsPage
	{
		private IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeleteObjectsPage));
			this.SuspendLayout();
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "DeleteObjectsPage";
			this.ResumeLayout(false);
		}
	}
}

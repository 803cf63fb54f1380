namespace PELTELOR.ElreVia.FdtIntegration
{
    partial class DtmModalHostControl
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DtmModalHostControl));
            this.SuspendLayout();
            // 
            // DtmModalHostControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DtmModalHostControl";
            this.ResumeLayout(false);
        }

        #endregion
    }
}

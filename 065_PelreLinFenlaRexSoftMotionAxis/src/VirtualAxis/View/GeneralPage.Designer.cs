namespace PelreLin.FenlaRex.SoftMotionAxis.VirtualAxis.View
{
    partial class GeneralPage
    {
        private System.ComponentModel.IContainer components = null;
        private PelreLin.FenlaRex.ControlLib.CustomizedElementHost.CustomizedElementHost elementHost;
        private GeneralView _generalView;

        private void InitializeComponent()
        {
            this.elementHost = new PelreLin.FenlaRex.ControlLib.CustomizedElementHost.CustomizedElementHost();
            this._generalView = new GeneralView();
            this.SuspendLayout();
            // 
            // elementHost
            // 
            this.elementHost.Child = this._generalView;
            // 
            // GeneralPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.ResumeLayout(false);
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}

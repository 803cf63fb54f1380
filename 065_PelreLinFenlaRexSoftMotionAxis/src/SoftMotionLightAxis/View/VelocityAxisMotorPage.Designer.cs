namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.View
{
    partial class VelocityAxisMotorPage
    {
        private System.ComponentModel.IContainer components = null;

        private PelreLin.FenlaRex.ControlLib.CustomizedElementHost.CustomizedElementHost elementHost;

        private VelocityAxisMotorView _velocityAxisMotorView;

        private void InitializeComponent()
        {
            this.elementHost = new PelreLin.FenlaRex.ControlLib.CustomizedElementHost.CustomizedElementHost();
            this._velocityAxisMotorView = new VelocityAxisMotorView();
            this.SuspendLayout();
            // 
            // elementHost
            // 
            this.elementHost.Child = this._velocityAxisMotorView;
            // 
            // VelocityAxisMotorPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.ResumeLayout(false);
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ImeMode = System.Windows.Forms.ImeMode.Disable;
        }
    }
}

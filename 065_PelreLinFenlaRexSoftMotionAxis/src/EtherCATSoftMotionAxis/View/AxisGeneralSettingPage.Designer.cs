namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.View
{
    partial class AxisGeneralSettingPage
    {
        protected System.ComponentModel.IContainer components;
        protected PelreLin.FenlaRex.ControlLib.CustomizedElementHost.CustomizedElementHost elementHost;

        private void InitializeComponent()
        {
            this.elementHost = new PelreLin.FenlaRex.ControlLib.CustomizedElementHost.CustomizedElementHost();
            this._axisGeneralSettingView = new AxisGeneralSettingView();
            this.SuspendLayout();
            // 
            // elementHost
            // 
            this.elementHost.Child = this._axisGeneralSettingView as System.Windows.UIElement;
            // 
            // AxisGeneralSettingPage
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

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;
using Control = System.Windows.Forms.Control;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Views;

partial class HWIOConfigEditorPage
{
    private IContainer components = null;
    private CustomizedElementHost elementHost;

    private void InitializeComponent()
    {
        elementHost = new CustomizedElementHost();
        this.SuspendLayout();
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(elementHost);
        this.ResumeLayout(false);
        this.PerformLayout();
        this.components = new System.ComponentModel.Container();
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    }
}

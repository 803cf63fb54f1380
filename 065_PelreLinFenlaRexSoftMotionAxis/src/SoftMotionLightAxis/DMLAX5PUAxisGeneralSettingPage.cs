/*
 * Builds a forms settings page on the SML axis general page base, passing true to its constructor.
 * InitializeComponent hosts an SMLAX5PUAxisGeneralSettingView as the child of a customized element
 * host, so that WPF view appears inside the page.
 */
using System.ComponentModel;
using System.Windows;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib.HelpAssistance;
using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;
namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    /// <summary>
    /// Code-behind of DMLAX5PUAxisGeneralSettingPage
    /// </summary>
    [TypeGuid("{1E9BE937-9271-4B06-99D3-6E0EB288A85A}")]
    public class DMLAX5PUAxisGeneralSettingPage : SMLAxisGeneralSettingPage
    {
        public DMLAX5PUAxisGeneralSettingPage() : base(true)
        {
            InitializeComponent();
        }
        private void InitializeComponent()
        {
        this.elementHost = new PelreLin.FenlaRex.ControlLib.CustomizedElementHost.CustomizedElementHost();
        this._smlAxisGeneralSettingView = new PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.SMLAX5PUAxisGeneralSettingView();
        this.SuspendLayout();
        // 
        // elementHost
        // 
            this.elementHost.Child = this._smlAxisGeneralSettingView as System.Windows.UIElement;
        // 
        // DMLAX5PUAxisGeneralSettingPage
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

/*
 * Setting page that passes true to the SMLAxisGeneralSettingPage base. It places an
 * SMLR1EC5621GeneralSettingView inside the inherited element host.
 */
using System.ComponentModel;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/positioning_axis_settings.htm")]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/positioning_axis_settings.htm")]
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{E2A1D717-E034-4FAA-8DB0-002A58A89588}")]
    public class SMLR1EC5621GeneralSettingPage : SMLAxisGeneralSettingPage
    {
        public SMLR1EC5621GeneralSettingPage() : base(true)
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view is cast to a WPF UIElement so it can become the child of the Windows Forms
        /// element host.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost = new ControlLib.CustomizedElementHost.CustomizedElementHost();
            this._smlAxisGeneralSettingView = new SMLR1EC5621GeneralSettingView();

            this.SuspendLayout();
            // 
            // elementHost
            //             
            this.elementHost.Child = (System.Windows.UIElement)this._smlAxisGeneralSettingView;
            // 
            // SMLR1EC5621GeneralSettingPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.ResumeLayout(false);

            this.components = new Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ImeMode = System.Windows.Forms.ImeMode.Disable;
        }
    }
}

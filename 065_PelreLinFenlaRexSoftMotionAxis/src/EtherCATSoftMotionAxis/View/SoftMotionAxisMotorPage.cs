/*
 * A WinForms editor page that hosts the WPF SoftMotionAxisMotorView in a CustomizedElementHost and
 * forwards the page's calls to it. Initialize hands the view the connector context together with
 * the page's own GUID. Reload, SetOnlineStatus and ReleaseDeviceObjectAccess delegate straight to
 * the view, and OnLoad triggers a first reload. Dispose tears down the host, then the components
 * container, then the view, nulling the host and view fields so a later pass skips them.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.View
{
    [TypeGuid(SOFTMOTION_MOTOR_PAGE_GUID)]
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/syncronous_axis_settings.htm")]
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/syncronous_axis_settings.htm")]
    public class SoftMotionAxisMotorPage : UserControl,
        IDiaGeneralSettingPage, ICustomizedEditorPage
    {
        /// <summary>
        /// The same string is the TypeGuid attribute value and the identifier passed to the view in
        /// Initialize, so changing it changes both.
        /// </summary>
        public const string SOFTMOTION_MOTOR_PAGE_GUID = "{6E740D5B-6BA2-4F5A-9513-F9EC3081BC66}";

        private System.ComponentModel.IContainer components;
        private ControlLib.CustomizedElementHost.CustomizedElementHost elementHost;
        private SoftMotionAxisMotorView softMotionAxisMotorView;

        public SoftMotionAxisMotorPage()
        {
            InitializeComponent();
        }

        public void Initialize(IConnectorContext connectorContext)
        {
            softMotionAxisMotorView.Initialize(connectorContext, SOFTMOTION_MOTOR_PAGE_GUID);
        }

        public Control Control => this;

        public bool HasOnlineMode => true;

        public Icon Icon => null;

        public bool IsOnline { get; set; }
        /// <summary>
        /// A new list holding only this page is built on every read of the property.
        /// </summary>
        public IList<Control> OnlineModeExcludeList => new List<Control> { this };
        public string PageIdentifier => Constants.MOTOR_SETTING_PAGE_IDENTIFIER;

        public string PageName => Resources.VELOCITY_AXIS_MOTOR_SETTING_PAGE_NAME;

        public void Reload(object sender, ParameterChangedEventArgs e)
        {
            softMotionAxisMotorView.Reload(sender, e);
        }
        public void SetOnlineStatus(bool isOnline)
        {
            softMotionAxisMotorView.SetOnlineStatus(isOnline);
        }
        public void ReleaseDeviceObjectAccess()
        {
            softMotionAxisMotorView.ReleaseDeviceObjectAccess();
        }
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            // The view reloads with null sender and arguments when the page loads, so its values
            // are refreshed before first display.
            softMotionAxisMotorView.Reload(null, null);
        }
        protected override void Dispose(bool disposing)
        {
            // Once disposed, any further call returns at once and does not run base.Dispose a
            // second time.
            if (IsDisposed)
            {
                return;
            }
            if (disposing)
            {
                if (elementHost != null)
                {
                    // The host is disposed and detached from this page before the view it contains
                    // is disposed.
                    elementHost.Dispose();
                    elementHost.Parent = null;
                    elementHost = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
                if (softMotionAxisMotorView != null)
                {
                    softMotionAxisMotorView.Dispose();
                    softMotionAxisMotorView = null;
                }
            }
            // The base class disposes its own state only after the host, the container and the
            // view are released.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost = new ControlLib.CustomizedElementHost.CustomizedElementHost();
            this.softMotionAxisMotorView = new SoftMotionAxisMotorView();
            this.SuspendLayout();
            // 
            // elementHost
            // 
            // WPF UserContol放入容器（Container）中.
            // 
            this.elementHost.Child = this.softMotionAxisMotorView;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.ResumeLayout(false);
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ImeMode = System.Windows.Forms.ImeMode.Disable;
        }

        #endregion
    }
}

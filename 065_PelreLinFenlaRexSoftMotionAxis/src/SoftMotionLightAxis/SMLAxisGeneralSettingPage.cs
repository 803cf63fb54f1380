using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Util;
using PelreLin.FenlaRex.Core.Provider;
using PelreLin.FenlaRex.ControlLib.Util;
using PelreLin.FenlaRex.Core;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    /// <summary> SMLAX5PUAxis General Setting page. </summary>
    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/positioning_axis_settings.htm")]
    [TypeGuid("{5AA9A988-4A53-4B06-87AE-6A54AA1F7E9D}")]
    public class SMLAxisGeneralSettingPage : UserControl, IDiaGeneralSettingPage
    {
        public SMLAxisGeneralSettingPage() { InitializeComponent(); }

        /// <summary>
        /// Passing true skips building the default host and view, so a derived page can assign its
        /// own to the protected elementHost and _smlAxisGeneralSettingView fields.
        /// </summary>
        public SMLAxisGeneralSettingPage(bool suspendInitComponent) { if (!suspendInitComponent) { InitializeComponent(); } }

        public void Initialize(IConnectorContext connectorContext)
        {
            // Must be called before Reload or SetOnlineStatus do anything useful; the view creates
            // its view model and registers for modification messages here.
            _smlAxisGeneralSettingView.Initialize(connectorContext);
        }

        #region IEditorPage Members or helpers

        /// <summary> Associated Control object. </summary>
        public Control Control { get { return this; } }

        /// <summary> Indiactes whether page has the online support. </summary>
        public bool HasOnlineMode { get { return true; } }

        /// <summary> Editor page icon. </summary>
        public Icon Icon { get { return null; } }

        /// <summary> Indicates whether the page is online. </summary>
        public bool IsOnline { get; set; }

        /// <summary> List of controls whose Enable state should be false while page switches to online state. </summary>
        public IList<Control> OnlineModeExcludeList { get { return new List<Control>() { this }; } }

        /// <summary> Id of this page. </summary>
        public string PageIdentifier { get { return Constants.AXIS_GENERAL_PAGE_IDENTIFIER; } }

        /// <summary> Editor page name. </summary>
        public string PageName { get { return Resources.AXIS_GENERAL_SETTING_PAGE_NAME; } }

        /// <summary> Method is called when the parameters are changed.</summary>
        public void Reload(object sender, ParameterChangedEventArgs e)
        {
            _smlAxisGeneralSettingView.Reload(sender, e);
        }

        /// <summary> Releases the <see cref="IDeviceObject"/> access. </summary>
        public void ReleaseDeviceObjectAccess()
        {
            _smlAxisGeneralSettingView.ReleaseDeviceObjectAccess();
        }

        /// <summary> Method is called, when the page has to change online state. </summary>
        public void SetOnlineStatus(bool isOnline)
        {
            _smlAxisGeneralSettingView.SetOnlineStatus(isOnline);
        }

        /// <summary> Reloads the view when the page is loaded with an open project.</summary>
        protected override void OnLoad(EventArgs e)
        {
            // With no primary project open, nothing is loaded. base.OnLoad is skipped too, so the
            // Load event is not raised.
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }
            _smlAxisGeneralSettingView.Reload(null, null);
            base.OnLoad(e);
        }

        /// <summary> Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Each field is set to null after disposal, so a second Dispose call skips it.
                if (elementHost != null)
                {
                    elementHost.Dispose();
                    elementHost.Parent = null;
                    elementHost = null;
                }

				// Disposing the view removes its messenger registration, so it no longer reloads
				// after the page is gone.
				if (_smlAxisGeneralSettingView != null)
				{
					_smlAxisGeneralSettingView.Dispose();
					_smlAxisGeneralSettingView = null;
				}

                if (components != null) { components.Dispose(); }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> Required designer variable.</summary>
        protected IContainer components = null;
        protected CustomizedElementHost elementHost;
        protected IReleaseObjectDiaView _smlAxisGeneralSettingView;

        /// <summary>  Required method for Designer support - do not modify the contents of this method with the code editor. </summary>
        private void InitializeComponent()
        {
            this.elementHost = new CustomizedElementHost();
            _smlAxisGeneralSettingView = new SMLAxisGeneralSettingView();

            this.SuspendLayout();
			// 
			// elementHost
			// 
			this.elementHost.Child = _smlAxisGeneralSettingView as System.Windows.UIElement;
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
        #endregion
    }
}

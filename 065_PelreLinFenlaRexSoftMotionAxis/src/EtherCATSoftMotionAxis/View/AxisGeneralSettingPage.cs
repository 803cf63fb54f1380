/*
 * Wraps a WPF axis general-settings view inside a Windows Forms page so the device editor can show
 * it as an editor page. InitializeComponent builds the element host and the view, and after that
 * the page mostly forwards Initialize, Reload and SetOnlineStatus straight to the view. OnLoad
 * asks the view to reload once the control has loaded. Dispose tears down the host, then the view,
 * then the component container, and only then the base control.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.View
{
    [TypeGuid("{7269E36D-FECF-4828-A02E-602651E28CB0}")]
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/syncronous_axis_settings.htm")]
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/syncronous_axis_settings.htm")]
    public partial class AxisGeneralSettingPage : UserControl, IDiaGeneralSettingPage, ICustomizedEditorPage
    {
        /// <summary>
        /// Set by InitializeComponent to the hosted view; every forwarding member calls it without
        /// a null check.
        /// </summary>
        protected IDiaView _axisGeneralSettingView;
        public AxisGeneralSettingPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passing true skips InitializeComponent and leaves elementHost and the view null, so a
        /// derived page must create them before Initialize, Reload, SetOnlineStatus or OnLoad runs.
        /// </summary>
        public AxisGeneralSettingPage(bool suspendInitComponent)
        {
            if (!suspendInitComponent)
                InitializeComponent();
        }
        #region IDiaView method

        public void Initialize(IConnectorContext connectorContext)
        {
            _axisGeneralSettingView.Initialize(connectorContext);
        }
        #endregion


        #region IEditorPage method

        public Control Control => this;

        public bool HasOnlineMode => true;

        public Icon Icon => null;

        public bool IsOnline { get; set; }

        /// <summary>
        /// Builds a new list holding only this page on each read.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get { return new List<Control> { this }; }
        }

        public string PageIdentifier
        {
            get { return Constants.AXIS_GENERAL_PAGE_IDENTIFIER; }
        }

        public string PageName
        {
            get { return Resources.AXIS_GENERAL_SETTING_PAGE_NAME; }
        }

        public void Reload(object sender, ParameterChangedEventArgs e)
        {
            _axisGeneralSettingView.Reload(sender, e);
        }

        public void SetOnlineStatus(bool isOnline)
        {
            _axisGeneralSettingView.SetOnlineStatus(isOnline);
        }

        /// <summary>
        /// Does nothing here; it is virtual so a derived page can override it.
        /// </summary>
        public virtual void ReleaseDeviceObjectAccess()
        {
        }
        #endregion
        /// <summary>
        /// Reloads with a null sender and null arguments after the base load, so the view shows
        /// current values when it is first displayed.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e); 
            _axisGeneralSettingView.Reload(null, null);
        }

        /// <summary>
        /// Returns at once if the page is already disposed, so a second call does not dispose the
        /// host or the view again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (IsDisposed)
                return;
            if (disposing)
            {
                if (elementHost != null)
                {
                    elementHost.Dispose();
                    elementHost.Parent = null;
                    elementHost = null;
                }
                if (_axisGeneralSettingView != null)
                {
                    _axisGeneralSettingView.Dispose();
                    _axisGeneralSettingView = null;
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}

/*
 * Embeds a WPF homing-setting view in a WinForms editor page for a soft-motion axis. A generic
 * base page creates the view in its constructor, places it inside an element host, and forwards
 * reload, online-status and device-access calls to it. The three subclasses differ only in which
 * config object they create, load and pass to the view in Initialize. Because the view already
 * exists after construction, Initialize can be called on it right away, while OnLoad reloads it
 * only once a primary project is open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Media;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

using PelreLin.FenlaRex.SoftMotionAxis.Model;
using PelreLin.FenlaRex.SoftMotionAxis.HomingSetting.ViewModel;
using PelreLin.FenlaRex.Core.General;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;
using PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Model;
using PelreLin.FenlaRex.Sdk.Common;
using PelreLin.FenlaRex.SoftMotionAxis.AxisGroup.Model;
using PelreLin.FenlaRex.SoftMotionAxis.View;
using PelreLin.FenlaRex.SoftMotionAxis.UserUnitUtilities;
using PelreLin.FenlaRex.SoftMotionAxis.CampbellSetting.ViewModel;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Utilities.PropertySubscription;
using PELTELOR.ElreVia.AxisGroupPTP;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.View
{
    #region Homing Basic
    [AssociatedOnlineHelpTopicAttribute("DIADesigner-AX.chm::/homing_setting_reference.htm")]
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/homing_setting_reference.htm"), TypeGuid("{FF854CD5-5275-4165-BEF7-14A2AB468D73}")]
    class SMLHomingSettingPage : SMLHomingSettingBasePage<HomingSettingView, HomingMode, IHomingSettingConfig, HomingSettingVM>
    {
        public override void Initialize(IConnectorContext connectorContext)
        {
            // The basic page pairs HomingMode with HomingSettingVM and builds this config from the
            // connector context.
            SMLHomingSettingConfig smlHomingSettingConfig = new SMLHomingSettingConfig(connectorContext);
            // The config is loaded before it is handed over, so the view is initialized with a
            // config on which LoadConfiguration has already run.
            smlHomingSettingConfig.LoadConfiguration();
            _smlHomingSettingView.Initialize(connectorContext, smlHomingSettingConfig);
        }
    }
    #endregion

    #region Extended Homing
    [AssociatedOnlineHelpTopicAttribute("DIADesigner-AX.chm::/homing_setting_reference.htm")]
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/homing_setting_reference.htm"), TypeGuid("{7505C4CF-6281-4574-8742-442C69CF5F74}")]
    class SMLExHomingSettingPage : SMLHomingSettingBasePage<ExHomingSettingView, ExHomingMode, IExHomingSettingConfig, ExHomingSettingVM>
    {
        public override void Initialize(IConnectorContext connectorContext)
        {
            // The extended page uses its own mode type, config interface and view model, but
            // follows the same create, load, then pass sequence.
            SMLExHomingSettingConfig smlExHomingSettingConfig = new SMLExHomingSettingConfig(connectorContext);
            smlExHomingSettingConfig.LoadConfiguration();
            _smlHomingSettingView.Initialize(connectorContext, smlExHomingSettingConfig);
        }
    }
    #endregion

    #region W3 Homing
    [TypeGuid("{BE9DC2D3-65CA-4BE8-8DE6-597E2A57C556}")]
    class SML_W3_HomingSettingPage : SMLHomingSettingBasePage<W3HomingSettingView, HomingMode, IHomingSettingConfig, HomingSettingUserUnitVM>
    {
        public override void Initialize(IConnectorContext connectorContext)
        {
            // The W3 page keeps the basic HomingMode and config interface but uses a user-unit
            // config and view model.
            HomingSettingConfigUserUnit smlW3HomingSettingConfig = new HomingSettingConfigUserUnit(connectorContext);
            smlW3HomingSettingConfig.LoadConfiguration();
            _smlHomingSettingView.Initialize(connectorContext, smlW3HomingSettingConfig);
        }
    }
    #endregion

    /// <summary>
    /// The constraints tie the view to the same mode, config and view-model types as the page, and
    /// new() lets InitializeComponent create the view without arguments.
    /// </summary>
    class SMLHomingSettingBasePage<THomingSettingView, THomingMode, THomingSettingConfig, THomingSettingVM> : UserControl, INorvaVoPage, ICustomizedEditorPage
        where THomingSettingView : HomingSettingBaseView<THomingMode, THomingSettingConfig, THomingSettingVM>, new()
        where THomingSettingConfig : IHomingSettingBaseConfig<THomingMode>
        where THomingSettingVM : HomingSettingBaseVM<THomingMode>
    {
        #region Constructor
        public SMLHomingSettingBasePage()
        {
            InitializeComponent();
        }
        #endregion

        #region IEditorPage Implementation
        /// <summary>
        /// Does nothing in the base, so a page that does not override it leaves the view without a
        /// config.
        /// </summary>
        public virtual void Initialize(IConnectorContext connectorContext) { }
        public Control Control => this;
        public bool HasOnlineMode => true;
        public System.Drawing.Icon Icon => null;
        public bool IsOnline { private get; set; }
        /// <summary>
        /// Each access builds a new list that contains only this page.
        /// </summary>
        public IList<Control> OnlineModeExcludeList => new List<Control> { this };
        public string PageIdentifier => Constants.AXIS_HOMING_PAGE_IDENTIFIER;
        public string PageName => Resources.AXIS_HOMING_SETTING_PAGE_NAME;
        /// <summary>
        /// These members pass straight through to the hosted view, so the view must not have been
        /// disposed yet.
        /// </summary>
        public void Reload(object sender, ParameterChangedEventArgs e) => _smlHomingSettingView.Reload(sender, e);
        public void SetOnlineStatus(bool isOnline) => _smlHomingSettingView.SetOnlineStatus(isOnline);
        public void ReleaseDeviceObjectAccess() => _smlHomingSettingView.ReleaseDeviceObjectAccess();
        #endregion

        #region Overriden Methods
        protected override void OnLoad(EventArgs e)
        {
            // Returning before base.OnLoad means the Load event is not raised and the view is not
            // reloaded when no primary project is open.
            if (APEnvironment.Engine.Projects.PrimaryProject == null) { return; }
            base.OnLoad(e);
            // Null sender and arguments are passed to ask the view for a reload that is not tied
            // to any parameter change.
            _smlHomingSettingView.Reload(null, null);
        }
        protected override void Dispose(bool disposing)
        {
            // Returns early if the page is already disposed, which prevents the base from being
            // disposed twice.
            if (IsDisposed)
            {
                return;
            }
            if (disposing)
            {
                if (elementHost != null)
                {
                    elementHost.Dispose();
                    // Detaching and clearing the host after disposal lets the null check above
                    // skip it on any later call.
                    elementHost.Parent = null;
                    elementHost = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
                if (_smlHomingSettingView != null)
                {
                    _smlHomingSettingView.Dispose();
                    // Because of the base-class constraint, default here is null, so the view is
                    // released only once.
                    _smlHomingSettingView = default(THomingSettingView);
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Design Time
        private IContainer components;
        private CustomizedElementHost elementHost;
        protected THomingSettingView _smlHomingSettingView;
        /// <summary>
        /// The view is created and set as the host's child before the host is added, so the page
        /// shows the WPF view as soon as layout resumes.
        /// </summary>
        protected void InitializeComponent()
        {
            // 
            // elementHost
            // 
            this.elementHost = new PelreLin.FenlaRex.ControlLib.CustomizedElementHost.CustomizedElementHost();
            this._smlHomingSettingView = new THomingSettingView();

            this.SuspendLayout();
            // 
            // elementHost
            // 
            this.elementHost.Child = this._smlHomingSettingView;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.ResumeLayout(false);
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ImeMode = System.Windows.Forms.ImeMode.Disable;            
        }
        #endregion
    }
}

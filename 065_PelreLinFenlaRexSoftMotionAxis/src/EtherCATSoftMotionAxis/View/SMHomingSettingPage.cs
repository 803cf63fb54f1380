/*
 * Shows an axis homing-setting view inside a Windows Forms settings page by placing the view in a
 * CustomizedElementHost. The three concrete pages differ only in the view, mode, config and
 * view-model types they give the generic base, and in which config class they create and load. The
 * constructor builds the view and host. Initialize must then store the connector context, load a
 * config and pass it to the view before OnLoad runs, because OnLoad reads the stored context.
 * Reload, SetOnlineStatus and ReleaseDeviceObjectAccess forward straight to the hosted view.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;
using PelreLin.FenlaRex.SoftMotionAxis;
using PelreLin.FenlaRex.SoftMotionAxis.Model;
using PelreLin.FenlaRex.SoftMotionAxis.View;
using PelreLin.FenlaRex.SoftMotionAxis.HomingSetting.ViewModel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.View
{
    [TypeGuid("{A9CE17C2-F8B1-49D0-A6E1-35F466160F6B}")]
    class SMHomingSettingPage : SMHomingSettingBasePage< HomingSettingView, HomingMode, IHomingSettingConfig, HomingSettingVM>
    {
        /// <summary>
        /// Calls the base first so the connector context is stored, then loads the config before
        /// the view receives it, so the view starts from loaded values.
        /// </summary>
        public override void Initialize(IConnectorContext connectorContext)
        {
            base.Initialize(connectorContext);
            HomingSettingConfig homingSettingConfig = new HomingSettingConfig(connectorContext);
            homingSettingConfig.LoadConfiguration();
            _homingSettingView.Initialize(connectorContext, homingSettingConfig);
        }
    }

    [TypeGuid("{D14DAEAE-9591-4E13-B1F8-AEABF7A86179}")]
    class SMExHomingSettingPage : SMHomingSettingBasePage< ExHomingSettingView, ExHomingMode, IExHomingSettingConfig, ExHomingSettingVM>
    {
        /// <summary>
        /// Same sequence as the standard page, but it uses the extended mode, config and view-model
        /// types, so ExHomingSettingConfig is the config that gets loaded.
        /// </summary>
        public override void Initialize(IConnectorContext connectorContext)
        {
            base.Initialize(connectorContext);
            ExHomingSettingConfig exHomingSettingConfig = new ExHomingSettingConfig(connectorContext);
            exHomingSettingConfig.LoadConfiguration();
            _homingSettingView.Initialize(connectorContext, exHomingSettingConfig);
        }
    }

    [TypeGuid("{107F542B-F737-4A90-BAA6-ED032C5B9638}")]
    class SM_W3_HomingSettingPage : SMHomingSettingBasePage< W3HomingSettingView, HomingMode, IHomingSettingConfig, HomingSettingUserUnitVM>
    {
        /// <summary>
        /// Keeps the standard HomingMode and IHomingSettingConfig types but pairs them with the
        /// user-unit config and view model.
        /// </summary>
        public override void Initialize(IConnectorContext connectorContext)
        {
            base.Initialize(connectorContext);
            HomingSettingConfigUserUnit homingSettingConfig = new HomingSettingConfigUserUnit(connectorContext);
            homingSettingConfig.LoadConfiguration();
            _homingSettingView.Initialize(connectorContext, homingSettingConfig);
        }
    }

    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/homing_setting_reference.htm")]
    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/homing_setting_reference.htm")]
    class SMHomingSettingBasePage<THomingSettingView, THomingMode, THomingSettingConfig, THomingSettingVM> : UserControl, INorvaVoPage 
        where THomingSettingView : HomingSettingBaseView<THomingMode,THomingSettingConfig, THomingSettingVM>, new()
        where THomingSettingConfig : IHomingSettingBaseConfig<THomingMode>
        where THomingSettingVM : HomingSettingBaseVM<THomingMode>
    {
        /// <summary>
        /// Set only by Initialize. OnLoad calls GetDevice on it, so Initialize has to run before
        /// the control loads.
        /// </summary>
        private IConnectorContext _connectorContext;
        private System.ComponentModel.IContainer components;
        private CustomizedElementHost elementHost = null;
        /// <summary>
        /// Created through the new() constraint in InitializeComponent, so it is non-null from
        /// construction until Dispose resets it to default.
        /// </summary>
        protected THomingSettingView _homingSettingView;

        public SMHomingSettingBasePage()
        {
            InitializeComponent();
        }

        public virtual void Initialize(IConnectorContext connectorContext)
        {
            this._connectorContext = connectorContext;
        }

        #region Interface implementation
        public Control Control
        {
            get { return this; }
        }

        public bool HasOnlineMode
        {
            get
            {
                return true;
            }
        }

        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        public bool IsOnline
        {
            private get;
            set;
        }

        /// <summary>
        /// Builds a new list on each call, holding only the page itself.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                return new List<Control>()
                {
                    this,
                };
            }
        }

        public string PageIdentifier
        {
            get
            {
                return Constants.AXIS_HOMING_PAGE_IDENTIFIER;
            }
        }

        public string PageName
        {
            get
            {
                return Resources.AXIS_HOMING_SETTING_PAGE_NAME;
            }
        }

        public void Reload(object sender, ParameterChangedEventArgs e)
        {
            _homingSettingView.Reload(sender, e);
        }

        public void SetOnlineStatus(bool isOnline)
        {
            _homingSettingView.SetOnlineStatus(isOnline);
        }

        public void ReleaseDeviceObjectAccess()
        {
            _homingSettingView.ReleaseDeviceObjectAccess();
        }
        #endregion

        #region Overrided functions and Dispose
        /// <summary>
        /// When there is no primary project, or the context has no device, this returns without
        /// calling base.OnLoad, so Load handlers are not raised in those cases.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (null == APEnvironment.Engine.Projects.PrimaryProject)
                return;
            if (null != _connectorContext.GetDevice(false) && null != _homingSettingView)
            {
                base.OnLoad(e);
                // Reloads the view with null sender and arguments, instead of a real parameter
                // change, once the page has loaded.
                _homingSettingView.Reload(null, null);
            }          
        }

        #region Dispose
        /// <summary>
        /// The IsDisposed check makes a second Dispose call a no-op. Managed parts are released
        /// only when disposing is true, and base.Dispose runs last in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( IsDisposed == true )
            {
                return;
            }
            if( disposing )
            {
                if (null != elementHost)
                {
                    // The host is disposed, detached from its parent and cleared before the view
                    // it was hosting is disposed further down.
                    elementHost.Dispose();
                    elementHost.Parent = null;
                    elementHost = null;
                }
                if( components != null )
                {
                    components.Dispose();
                }
                if (null != _homingSettingView)
                {
                    _homingSettingView.Dispose();
                    // Resetting to default means any later Reload, SetOnlineStatus or
                    // ReleaseDeviceObjectAccess call would reach a null view.
                    _homingSettingView = default(THomingSettingView);
                }
            }
            base.Dispose( disposing );
        }       

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        protected void InitializeComponent()
        {
            this.elementHost = new CustomizedElementHost();

            this._homingSettingView = new THomingSettingView();
            this.SuspendLayout();
            // 
            // elementHost
            // 
            this.elementHost.Child = this._homingSettingView;
            // 
            // HomingSettingPage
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
        #endregion
        #endregion
    }
}

/*
 * Wraps the WPF VelocityAxisMotorView in a Windows Forms page so the device editor can show it as
 * the velocity axis motor settings page. The view is hosted by the CustomizedElementHost that the
 * designer part sets up. Initialize, Reload, SetOnlineStatus, ReleaseDeviceObjectAccess,
 * IsSupported and GetValue are forwarded to that view, and the page GUID is handed over at
 * initialization. The page reloads the view once when it first loads, and Dispose tears down the
 * host, the container and the view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.SoftMotionAxis.ViewModel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.View
{
    /// <summary>
    /// 速度轴电机参数设置页面
    /// </summary>
    [TypeGuid("{3F9C96F6-4365-4B4D-BEB7-99E1B6A56DB0}")]
    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/velocity_axis_settings.htm")]
    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/velocity_axis_settings.htm")]
    public partial class VelocityAxisMotorPage : UserControl, IDiaGeneralSettingPage
    {
        /// <summary>
        /// 界面guid
        /// </summary>
        public const string PAGE_GUID = "{3F9C96F6-4365-4B4D-BEB7-99E1B6A56DB0}";

        /// <summary>
        /// 构造方法
        /// </summary>
        public VelocityAxisMotorPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化页面
        /// </summary>
        /// <param name="connectorContext"></param>
        public void Initialize(IConnectorContext connectorContext)
        {
            // The view receives this page's GUID together with the connector context.
            _velocityAxisMotorView.Initialize(connectorContext, PAGE_GUID);
        }

        #region IDiaGeneralSettingPage成员
        /// <summary>
        /// 在线模式下排除控件
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            // Builds a new list on each read that holds only the page itself.
            get { return new List<Control> { this }; }
        }
        #endregion

        #region IEditorPageAppearance2成员
        /// <summary>
        /// 界面
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// 是否允许在线模式
        /// </summary>
        public bool HasOnlineMode
        {
            // Only reports online support; enabling and disabling happen in the view's
            // SetOnlineStatus.
            get { return true; }
        }

        /// <summary>
        /// 对应的文件夹图标
        /// </summary>
        public Icon Icon
        {
            // No folder icon is supplied.
            get { return null; }
        }

        /// <summary>
        /// 界面标识
        /// </summary>
        public string PageIdentifier
        {
            // Uses the shared motor setting page identifier constant.
            get { return Constants.MOTOR_SETTING_PAGE_IDENTIFIER; }
        }

        /// <summary>
        /// 界面名称
        /// </summary>
        public string PageName
        {
            get { return Resources.VELOCITY_AXIS_MOTOR_SETTING_PAGE_NAME; }
        }
        #endregion

        #region IEditorPageAppearance成员
        /// <summary>
        /// 在线状态
        /// </summary>
        public bool IsOnline { get; set; }
        #endregion

        #region IEditorPage成员
        /// <summary>
        /// 加载指定对象的配置信息
        /// </summary>
        /// <param name="sender">触发事件的对象</param>
        /// <param name="e">对象参数发生变更时触发的事件源</param>
        public void Reload(object sender, ParameterChangedEventArgs e)
        {
            _velocityAxisMotorView.Reload(sender, e);
        }

        /// <summary>
        /// 设置界面的显示状态
        /// </summary>
        /// <param name="isOnline">是否在线</param>
        public void SetOnlineStatus(bool isOnline)
        {
            _velocityAxisMotorView.SetOnlineStatus(isOnline);
        }
        #endregion

        #region IDeviceObjView成员
        /// <summary>
        /// 释放DeviceObject对象
        /// </summary>
        public void ReleaseDeviceObjectAccess()
        {
            _velocityAxisMotorView.ReleaseDeviceObjectAccess();
        }
        #endregion
        #region 方法
        /// <summary>
        /// 加载时触发事件
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Runs after base.OnLoad, so Load subscribers run first; null sender and arguments
            // request a full refresh of the view.
            _velocityAxisMotorView.Reload(null, null);
        }

        /// <summary>
        /// 指定id是否被支持
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>是否支持</returns>
        public int IsSupported(string id)
        {
            // The view field is null after Dispose, so the query returns -1 instead of throwing.
            if (_velocityAxisMotorView == null)
            {
                return -1;
            }

            return _velocityAxisMotorView.IsSupported(id);
        }

        /// <summary>
        /// 指定id的值
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="parameters">参数</param>
        /// <returns>对应的值</returns>
        public object GetValue(string id, object[] parameters)
        {
            if (_velocityAxisMotorView == null)
            {
                // Returns null after Dispose instead of throwing.
                return null;
            }

            return _velocityAxisMotorView.GetValue(id, parameters);
        }

        /// <summary>
        /// 析构
        /// </summary>
        /// <param name="disposing">是否释放</param>
        protected override void Dispose(bool disposing)
        {
            // IsDisposed is set by the base call below, so repeated calls stop here.
            if (IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                if (elementHost != null)
                {
                    // The host is disposed and detached from the page before the field is cleared.
                    elementHost.Dispose();
                    elementHost.Parent = null;
                    elementHost = null;
                }

                if (components != null)
                {
                    components.Dispose();
                }

                if (_velocityAxisMotorView != null)
                {
                    // The view is disposed separately from the host that contained it.
                    _velocityAxisMotorView.Dispose();
                    _velocityAxisMotorView = null;
                }
            }

            // The base dispose runs on both paths, including when disposing is false.
            base.Dispose(disposing);
        }
        #endregion
    }
}

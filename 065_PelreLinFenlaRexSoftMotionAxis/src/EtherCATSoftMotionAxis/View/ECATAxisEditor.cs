/*
 * Hosts the editor pages for an EtherCAT soft motion axis connector in the device editor. The host
 * calls Initialize first, which stores the device subcategory and the page GUID list. The first
 * Reload then creates one page per GUID, all sharing a single connector context, opens a parameter
 * monitor and applies the current online state; later Reload calls only refresh the existing
 * pages. Online manager login and logout events for this connector's controller switch every
 * page's online status. Command manager events mark when a command is running, so that Save can
 * restore the active view afterwards.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.Common;
using PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.EditorModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.View
{
    /// <summary>
    /// EtherCAT 软运动轴连接器编辑器。
    /// </summary>
    [TypeGuid("{A586A3F9-1478-442D-A1C6-D350B547919B}")]
    public partial class ECATAxisEditor : UserControl, IDiaCustomizedEditor
    {
        /// <summary>
        /// 设备型号
        /// </summary>
        private string _subcategory;

        /// <summary>
        /// 连接器编辑器页面GUID集合。
        /// </summary>
        private List<Guid> _pageGuidList;

        /// <summary>
        /// 标识目标对象命令是否正在执行，包括复制、粘贴及删除操作
        /// </summary>
        private bool isTargetCommandExecuting;

        /// <summary>
        /// 参数变化监控器，监控参数值变化
        /// </summary>
        private IParameterSetMonitor _paramSetMonitor;

        /// <summary>
        /// 轴组态及通知IA参数监控器，通过连接器上下文调用。
        /// </summary>
        private IConnectorContext _connectorContext;

        /// <summary>
        /// 编辑器页面集合。
        /// </summary>
        private List<IEditorPage> _pages = new List<IEditorPage>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public ECATAxisEditor()
        {
            // Event subscriptions last for the control's lifetime; Dispose in the designer part
            // removes them before base disposal.
            InitializeComponent();
            AttachToOnlineManager();
            AttachToCommandManager();
        }

        /// <summary>
        /// 连接器编辑器的容器，连接器在树型节点中的位置标识。
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        /// <summary>
        /// 连接器Id
        /// </summary>
        public int ConnectorId { get; set; }

        /// <summary>
        /// 是否隐藏通用编辑器
        /// </summary>
        public bool HideGenericEditor => false;

        /// <summary>
        /// 连接器编辑器页面。
        /// </summary>
        public IEditorPage[] Pages => _pages.ToArray();

        #region IDiaCustomizedEditor Members

        /// <summary>
        /// 配置节点初始化，这将被设备设置工具在加载扩展组件时第一个调用。
        /// </summary>
        /// <param name="matchInfo">匹配结果。</param>
        public void Initialize(IDeviceMatchInfo matchInfo)
        {
            if (matchInfo == null)
            {
                // Reload iterates _pageGuidList, so Initialize must have succeeded before the
                // first Reload.
                throw new ArgumentNullException(nameof(matchInfo));
            }

            _subcategory = matchInfo.Subcategory;
            // The GUID order fixes the page order, which Select later uses as an index.
            _pageGuidList = matchInfo.PageGuidList;
        }

        /// <summary>
        /// 获取编辑器参数过滤器。
        /// </summary>
        /// <returns>返回编辑器参数过滤器。</returns>
        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        /// <summary>
        /// 连接器编辑器初始化或页面重新加载。
        /// </summary>
        public void Reload()
        {
            // An empty page list marks the first load. If the GUID list is empty, the list stays
            // empty, so every Reload repeats this branch and creates a new connector context.
            if (_pages.Count == 0)
            {
                // One context is shared by all pages, so they use the same parent device object
                // provider that Save releases.
                _connectorContext = new ConnectorContextBase(this);

                foreach (Guid guid in _pageGuidList)
                {
                    var editorView = ComponentManager.Singleton.CreateInstance<INorvaVoPage>(guid);
                    // Pages are initialized one by one in GUID order, before any page receives the
                    // list of the others.
                    editorView.Initialize(_connectorContext);
                    // Every created page must implement both INorvaVoPage and IEditorPage, or
                    // this cast throws.
                    _pages.Add((IEditorPage)editorView);
                }

                // This runs only after all pages exist, so each IDataConsumer receives the
                // complete list, including pages created after it.
                foreach (var page in _pages)
                {
                    (page as IDataConsumer)?.Init(_pages);
                }
            }
            else
            {
                // Later reloads pass a null sender and null arguments, unlike OnParameterChanged,
                // which forwards the real event.
                foreach (var page in _pages)
                {
                    ((INorvaVoPage)page).Reload(null, null);
                }
            }

            // The monitor is opened once per editor and closed in Dispose. MatchEditor decides
            // which views it reports, and OnParameterChanged handles each change.
            if (_paramSetMonitor == null)
            {
                _paramSetMonitor = APEnvironment.ParameterSetMonitorFactory.Create();
                // MatchEditor is the view filter and OnParameterChanged is the change callback.
                _paramSetMonitor.Open(MatchEditor, OnParameterChanged);
            }

            // Logins that happened before the editor opened are not replayed as events, so the
            // current state is read here. The check needs the editor's project to be the current
            // project. This step only ever sets pages online; OnDeviceLogout sets them offline.
            if (APEnvironment.PSHelper.GetCurrentProjectHandle() == ConnectorEditorFrame.Editor.ProjectHandle &&
                SystemInstances.OnlineMgr.GetOnlineDevice(GetControllerGuid()).IsConnected)
            {
                foreach (var page in _pages)
                {
                    ((INorvaVoPage)page).SetOnlineStatus(true);
                }
            }
        }

        /// <summary>
        /// 保存编辑器
        /// </summary>
        /// <param name="bCommit"></param>
        public void Save(bool bCommit)
        {
            // This line called manualy to force loading of db device description
            // otherwise _connectorContext.ParentDevObjProvider.Release() would raise exception
            _connectorContext.ParentDevObjProvider.GetDeviceObjectToRead(null, true);

            // The active view is captured only while a command is running (see
            // CmdManagerExecuting), so that it can be put back after the release steps below.
            IView previousView = null;
            if (isTargetCommandExecuting)
            {
                previousView = APEnvironment.Engine.Frame.ActiveView;
            }

            // Every page releases its own device object access before the shared parent provider
            // is released.
            foreach (var page in _pages)
            {
                ((INorvaVoPage)page).ReleaseDeviceObjectAccess();
            }

            if (_connectorContext != null && _connectorContext.ParentDevObjProvider != null)
            {
                // Releasing through the parent provider comes last, after every page has let go of
                // its access.
                _connectorContext.ParentDevObjProvider.Release(null, true);
            }

            // restore previous view when save happen during some command
            // which changes current active view, such as copy/paste command
            if ((previousView is not null) && (APEnvironment.Engine.Frame.ActiveView != previousView))
            {
                APEnvironment.Engine.Frame.ActiveView = previousView;
            }
        }

        /// <summary>
        /// 监听到命令 <see cref="Commands.EditCommands.Delete"/> 执行完毕
        /// </summary>
        private void CmdManagerExecuted(object sender, CommandExecutedEventArgs e)
        {
            // Clears the flag set in CmdManagerExecuting; no command type is checked, so any
            // executed command clears it.
            isTargetCommandExecuting = false;
        }

        /// <summary>
        /// 监听到命令 <see cref="Commands.EditCommands.Delete"/> 正在执行
        /// </summary>
        private void CmdManagerExecuting(object sender, CommandExecutingEventArgs e)
        {
            // Set for any command the command manager reports; Save reads it to decide whether to
            // capture the active view.
            isTargetCommandExecuting = true;
        }

        #endregion

        #region OnlineManager

        /// <summary>
        /// 订阅在线状态变化事件。
        /// </summary>
        private void AttachToOnlineManager()
        {
            // Handlers are removed by DetachToOnlineManager during Dispose; adding them twice
            // would make each page's status update run twice per event.
            SystemInstances.OnlineMgr.AfterDeviceLogin += OnDeviceLogin;
            SystemInstances.OnlineMgr.AfterDeviceLogout += OnDeviceLogout;
        }

        /// <summary>
        /// 取消订阅在线状态变化事件。
        /// </summary>
        private void DetachToOnlineManager()
        {
            SystemInstances.OnlineMgr.AfterDeviceLogin -= OnDeviceLogin;
            SystemInstances.OnlineMgr.AfterDeviceLogout -= OnDeviceLogout;
        }

        /// <summary>
        /// 在线模式，控制器登录成功后，设置页面的在线状态为在线
        /// </summary>
        /// <param name="e"></param>
        private void OnDeviceLogin(object sender, OnlineEventArgs e)
        {
            // Events for other controllers are ignored. GetControllerGuid resolves the root
            // controller of this editor's object again on each event.
            if (Equals(GetControllerGuid(), e.GuidObject))
            {
                foreach (var page in _pages)
                {
                    ((INorvaVoPage)page).SetOnlineStatus(true);
                }
            }
        }

        /// <summary>
        /// 离线模式，控制器退出登录后，设置页面的在线状态为离线
        /// </summary>
        /// <param name="e"></param>
        private void OnDeviceLogout(object sender, OnlineEventArgs e)
        {
            if (Equals(GetControllerGuid(), e.GuidObject))
            {
                foreach (var page in _pages)
                {
                    ((INorvaVoPage)page).SetOnlineStatus(false);
                }
            }
        }

        #endregion

        #region Parameter Monitor

        /// <summary>
        /// 判断视图是否为与 <see cref="ECATAxisEditor"/> 匹配的设备编辑器视图
        /// </summary>
        private bool MatchEditor(IView view)
        {
            // Used as the monitor's filter; views that are not editors, or whose object is not a
            // device object, never match.
            if (view is not IEditor editor)
            {
                return false;
            }
            if (editor.GetObjectToRead().Object is not IDeviceObject deviceObject)
            {
                return false;
            }
            return Match(deviceObject);
        }

        /// <summary>
        /// 判断此设备节点是否由本编辑器管理（按设备型号 _subcategory 匹配）
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <returns></returns>
        private bool Match(IDeviceObject deviceObject)
        {
            if (deviceObject == null)
            {
                return false;
            }

            // Matching uses the subcategory stored by Initialize, so a device of another model is
            // not handled here.
            return EditorConfigData.ConfigData.IsMatchedDevice(deviceObject, _subcategory);
        }

        /// <summary>
        /// 参数改变时，通知相关页面获取相应的属性值。
        /// </summary>
        private bool OnParameterChanged(object sender, ParameterChangedEventArgs e, out bool reload)
        {
            // The reload out value is always false; pages are refreshed directly below instead.
            reload = false;

            // Only parameters on the axis connector that are listed for this subcategory lead to a
            // refresh; any other parameter skips the block and the method returns true.
            if (e.ConnectorId.Equals(Constants.AXIS_CONNECTOR_ID) &&
                EditorConfigData.ConfigData.ContainsParam(_subcategory, e.Parameter.Id))
            {
                if (sender is not IDeviceEditorFrame2 deviceEditorFrame)
                {
                    return false;
                }
                // This checks only that the sending frame hosts some ECATAxisEditor; the result is
                // not compared with this instance.
                var editor = GetEditor<ECATAxisEditor>(deviceEditorFrame);
                if (editor == null)
                {
                    return false;
                }

                if (sender is not UserControl ctrl)
                {
                    return false;
                }

                // If the sender's active control is itself a page, no page is reloaded and false
                // is returned.
                var view = ctrl.ActiveControl;
                if (view is INorvaVoPage)
                {
                    return false;
                }

                // Only general setting pages are reloaded. With three pages of which one is an
                // IDiaGeneralSettingPage, exactly one Reload call is made.
                foreach (var page in _pages)
                {
                    if (page is IDiaGeneralSettingPage)
                    {
                        ((INorvaVoPage)page).Reload(sender, e);
                    }
                }
            }

            // True is returned both after a refresh and when the parameter was not relevant.
            return true;
        }
        #endregion

        #region Extend interface methods

        /// <summary>
        /// 获取此连接器所在的控制器GUID。
        /// </summary>
        /// <returns>返回控制器GUID。</returns>
        public Guid GetControllerGuid() =>
            APEnvironment.PSHelper.GetRootControllerGuid(ConnectorEditorFrame.Editor.ObjectGuid,
                ConnectorEditorFrame.Editor.ProjectHandle);

        /// <summary>
        /// 获取 IDeviceEditorFrame2 上的编辑器。
        /// </summary>
        private IConnectorEditor GetEditor<T>(IDeviceEditorFrame2 frame)
            where T : IConnectorEditor
        {
            if (frame == null)
            {
                return null;
            }

            // Returns the first editor of type T in BaseDeviceEditors order, or null when there is
            // none.
            return frame.BaseDeviceEditors
                        .Where(editor => editor is T)
                        .FirstOrDefault() as IConnectorEditor;
        }
        /// <summary>
        /// 选中某个 IEditorPage。
        /// </summary>
        /// <param name="lPosition">位置。</param>
        /// <param name="nOffset">偏移。</param>
        /// <param name="nLength">长度。</param>
        /// <returns>返回 IEditorPage。</returns>
        public IEditorPage Select(long lPosition, int nOffset, int nLength)
        {
            // The position is used directly as a page index. With three pages, position 2 returns
            // the third page, while 3 or -1 returns null.
            if (Pages != null && lPosition != -1 && lPosition < Pages.Count())
            {
                return Pages[lPosition];
            }
            return null;
        }

        /// <summary>
        ///  Returns compare result for two versions.
        /// </summary>
        /// <param name="nPosition1">Position1</param>
        /// <param name="nOffset1">Offset1</param>
        /// <param name="nPosition2">Position2</param>
        /// <param name="nOffset2">Offset2</param>
        /// <returns>返回 compare result.</returns>
        public int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2)
        {
            // Returns 0, so every pair of positions compares as equal.
            return 0;
        }
        #endregion

    }
}

/*
 * Serves as the connector editor for built-in high-speed I/O. Initialize builds the configuration
 * through a factory chosen by the match info's cf_guid, then subscribes to logical-function enable
 * changes and to root-controller login and logout. Reload loads the configuration and builds the
 * pages, and the Pages getter decides which page fields the frame sees from the enabled,
 * consistent functions. Enable changes rebuild the affected page and refresh the frame, while
 * login and logout switch the online status of each page. Dispose unhooks both event sources
 * before it releases the pages and the configuration.
 */
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.HighSpeedIO.View
{
    [TypeGuid("{27F3BEA2-6EBE-4529-B792-359CD44101C3}")]
    public class BuiltInIOEditor : UserControl, IDiaCustomizedEditor
    {
        /// <summary>
        /// Online device of the root controller above the edited device. It is null when the lookup
        /// in Initialize fails or finds nothing; then no login/logout handler is attached and
        /// Reload never marks pages online.
        /// </summary>
        private IOnlineDevice _onlineDevice;
        private bool _disposed;

        /// <summary>
        /// Returns early, leaving HighSpeedIoCfg null, when either argument is null or cf_guid is
        /// not a valid GUID. It must run before Reload, which works on HighSpeedIoCfg.
        /// </summary>
        public void Initialize(IDeviceObject deviceObj, IDeviceMatchInfo matchInfo)
        {
            if (deviceObj == null || matchInfo == null)
                return;

            Guid cfGuid = Guid.Empty;
            if (!Guid.TryParse(matchInfo.Params["cf_guid"], out cfGuid))
                return;

            // The cf_guid selects which IConfigFactory implementation builds the configuration,
            // and this editor is handed to it.
            IConfigFactory factory = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<IConfigFactory>(cfGuid);
            this.HighSpeedIoCfg = factory.CreateHighSpeedIOConfig(deviceObj, this);
            // This subscription is dropped in Dispose, or by the handler itself when a change
            // arrives with no frame attached.
            this.HighSpeedIoCfg.EventMessenger.Register<FunctionEnabledEventArgs>(this, this.HighSpeedIoCfg.EventMessenger.LogicalFunctionEnabledChanged, this.OnLogicalFunctionEnabledChanged, false);
            try
            {
                // Failures here are swallowed so the editor still opens, but login/logout tracking
                // may then be missing.
                var rootControllerGuid = APEnvironment.PSHelper.GetRootControllerGuid(deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle);
                this._onlineDevice = OnlineMgr.GetOnlineDevice(rootControllerGuid);
                this.AttachToOnlineManager();
            }
            catch { }
        }

        public IHighSpeedIOConfig HighSpeedIoCfg { get; private set; }
        #region IDeviceObjectAssigner Members

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public int ConnectorId { get; set; }

        #endregion

        #region IConnectorEditor Members

        public bool HideGenericEditor
        {
            get { return false; }
        }

        /// <summary>
        /// Built fresh on each get, in a fixed order: general, SSI, counter, Po, IEC objects. A
        /// typed page appears only when it exists and IsAnyFunctionEnabled passes for its type, so
        /// a page kept alive after its function was disabled stays hidden. The IEC objects page
        /// needs only some enabled function, consistent or not.
        /// </summary>
        public IEditorPage[] Pages
        {
            get
            {
                var pages = new List<IEditorPage>();
                pages.Add(this._HWIOConfigCustomizedPage);
                if (HighSpeedIoCfg != null)
                {
                    if (IsAnyFunctionEnabled(LogicalFunctionType.SSI) && this._ssiEncoderEditor != null)
                    {
                        pages.Add(this._ssiEncoderEditor);
                    }
                    if (IsAnyFunctionEnabled(LogicalFunctionType.Cnt) && this._counterModePage != null)
                    {
                        pages.Add(this._counterModePage);
                    }
                    if (IsAnyFunctionEnabled(LogicalFunctionType.Po) && this._poAxisParametersEditor != null)
                    {
                        pages.Add(this._poAxisParametersEditor);
                    }
                    if (HighSpeedIoCfg.LogicalFunctionList.Any(func => func.Enabled))
                    {
                        pages.Add(this._iecObjectsPage);
                    }
                }
                return pages.ToArray();
            }
        }

        /// <summary>
        /// True only when at least one enabled function of this type exists and every one passes
        /// ConsistenceCheck. Example: with two enabled Cnt functions, one failing the check, the
        /// result is false and the counter page stays hidden.
        /// </summary>
        private bool IsAnyFunctionEnabled(LogicalFunctionType funcType)
        {
            var functions = HighSpeedIoCfg.LogicalFunctionList.Where(func => func.FunctionType == funcType && func.Enabled);
            if (functions.Any())
                return functions.All(func => (func as IConfigurableComponent).ConsistenceCheck());
            return false;
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        /// <summary>
        /// Loads stored data first so every page is built from current configuration. The general
        /// page is created only on the first call. Pages are marked online at once when the
        /// controller is already connected, because otherwise only a later login event would mark
        /// them.
        /// </summary>
        public void Reload()
        {
            (this.HighSpeedIoCfg as IConfigurableComponent).LoadConfigData();

            var connectorContext = new ConnectorContextBase(this);

            if (this._HWIOConfigCustomizedPage == null)
                this._HWIOConfigCustomizedPage = new HsioGeneralEditorPage(this.HighSpeedIoCfg, connectorContext);
            this.ReloadAllPages();
            if (_onlineDevice != null && _onlineDevice.IsConnected)
            {
                this._HWIOConfigCustomizedPage.SetOnlineStatus(true);
                this._ssiEncoderEditor?.SetOnlineStatus(true);
                this._counterModePage?.SetOnlineStatus(true);
                this._poAxisParametersEditor?.SetOnlineStatus(true);
                this._iecObjectsPage?.SetOnlineStatus(true);
            }
        }
        /// <summary>
        /// Indexed by Select's position: 0 general, 1 counter, 2 Po, 3 SSI, 4 IEC objects. This is
        /// not the order of Pages, so Select matches by type, not by index.
        /// </summary>
        private readonly Type[] _pageTypes = new Type[]
        {
            typeof(HsioGeneralEditorPage),
            typeof(CounterEditorPage),
            typeof(PoAxisEditorPage),
            typeof(SSIEncoderEditorPage),
            typeof(IECObjectsEditorPage),
        };

        private HsioGeneralEditorPage _HWIOConfigCustomizedPage;
        private CounterEditorPage _counterModePage;
        private PoAxisEditorPage _poAxisParametersEditor;
        private SSIEncoderEditorPage _ssiEncoderEditor;
        private IECObjectsEditorPage _iecObjectsPage;

        /// <summary>
        /// Passes the commit flag to the configuration's ReleaseAll. The editor holds no data of
        /// its own to save.
        /// </summary>
        public void Save(bool bCommit)
        {
            this.HighSpeedIoCfg.ReleaseAll(bCommit);
        }

        /// <summary>
        /// Only a frame implementing IParameterSetEditorFrame2 is told to re-read Pages.
        /// </summary>
        public void UpdatePages()
        {
            if (this.ConnectorEditorFrame is IParameterSetEditorFrame2 editorFrame)
                editorFrame.UpdatePages(this);
        }

        /// <summary>
        /// Example: position 2 returns the PoAxisEditorPage if Pages currently holds it, otherwise
        /// null. Position -1, or any position of 5 or more, also returns null.
        /// </summary>
        public IEditorPage Select(long lPosition, int nOffset, int nLength)
        {
            if (this.Pages != null && lPosition != -1L && lPosition < _pageTypes.Length)
                return this.Pages.FirstOrDefault(page => page.GetType() == _pageTypes[lPosition]);
            return null;
        }

        public int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2)
        {
            return 0;
        }
        #endregion

        #region Attach/detach to/from online device events
        private void AttachToOnlineManager()
        {
            if (this._onlineDevice != null)
            {
                this._onlineDevice.AfterDeviceLogin += OnDeviceLogin;
                this._onlineDevice.AfterDeviceLogout += OnDeviceLogout;
            }
        }

        /// <summary>
        /// Called from Dispose, so the online device stops calling into this editor.
        /// </summary>
        private void DetachToOnlineManager()
        {
            if (this._onlineDevice != null)
            {
                this._onlineDevice.AfterDeviceLogin -= OnDeviceLogin;
                this._onlineDevice.AfterDeviceLogout -= OnDeviceLogout;
            }
        }
        #endregion Attach/detach to/from online device events

        /// <summary>
        /// Refreshes the general and IEC objects pages on every change, but only the page of the
        /// changed type. The SSI page is disposed once no consistent SSI function remains. Counter
        /// and Po pages are created on first enable and otherwise only reloaded, so they stay alive
        /// while disabled and Pages hides them.
        /// </summary>
        private void ReloadPages(LogicalFunctionType funcType)
        {
            this._HWIOConfigCustomizedPage?.Reload();

            if (funcType == LogicalFunctionType.SSI)
            {
                if (this.IsAnyFunctionEnabled(LogicalFunctionType.SSI))
                {
                    if (_ssiEncoderEditor == null)
                        _ssiEncoderEditor = new SSIEncoderEditorPage(this.HighSpeedIoCfg);
                    else
                        _ssiEncoderEditor.Reload();
                }
                else if (_ssiEncoderEditor != null)
                {
                    _ssiEncoderEditor.Dispose();
                    _ssiEncoderEditor = null;
                }
            }
            if (funcType == LogicalFunctionType.Cnt)
            {
                if (_counterModePage == null)
                {
                    if (this.IsAnyFunctionEnabled(LogicalFunctionType.Cnt))
                        _counterModePage = new CounterEditorPage(this.HighSpeedIoCfg);
                }
                else
                    _counterModePage.Reload();
            }
            if (funcType == LogicalFunctionType.Po)
            {
                if (this._poAxisParametersEditor == null)
                {
                    if (this.IsAnyFunctionEnabled(LogicalFunctionType.Po))
                        this._poAxisParametersEditor = new PoAxisEditorPage(this.HighSpeedIoCfg);
                }
                else
                    this._poAxisParametersEditor.Reload();
            }

            if (_iecObjectsPage == null)
                _iecObjectsPage = new IECObjectsEditorPage(this.HighSpeedIoCfg);
            else
                _iecObjectsPage.Reload();
            // Pages created above have seen no login event, so the connected state is applied to
            // them here.
            if (_onlineDevice != null && _onlineDevice.IsConnected)
            {
                this._ssiEncoderEditor?.SetOnlineStatus(true);
                this._counterModePage?.SetOnlineStatus(true);
                this._poAxisParametersEditor?.SetOnlineStatus(true);
                this._iecObjectsPage?.SetOnlineStatus(true);
            }
        }

        /// <summary>
        /// Used by Reload. It visits every function type but never disposes a page whose function
        /// is disabled.
        /// </summary>
        private void ReloadAllPages()
        {
            this._HWIOConfigCustomizedPage?.Reload();
            if (this.IsAnyFunctionEnabled(LogicalFunctionType.SSI))
            {
                if (_ssiEncoderEditor == null)
                    _ssiEncoderEditor = new SSIEncoderEditorPage(this.HighSpeedIoCfg);
                else
                    _ssiEncoderEditor.Reload();
            }
            if (this.IsAnyFunctionEnabled(LogicalFunctionType.Cnt))
            {
                if (_counterModePage == null)
                    _counterModePage = new CounterEditorPage(this.HighSpeedIoCfg);
                else
                    _counterModePage.Reload();
            }
            if (this.IsAnyFunctionEnabled(LogicalFunctionType.Po))
            {
                if (this._poAxisParametersEditor == null)
                    this._poAxisParametersEditor = new PoAxisEditorPage(this.HighSpeedIoCfg);
                else
                    this._poAxisParametersEditor.Reload();
            }
            if (_iecObjectsPage == null)
                _iecObjectsPage = new IECObjectsEditorPage(this.HighSpeedIoCfg);
            else
                _iecObjectsPage.Reload();
        }
        #region Online environment event response
        /// <summary>
        /// Reacts only when the event's GUID is the root controller of the object open in the
        /// frame's editor. With no frame there is nothing to compare, so the event is ignored.
        /// </summary>
        private void OnDeviceLogin(object sender, OnlineEventArgs e)
        {
            if (this.ConnectorEditorFrame == null)
                return;
            var rootGuid = APEnvironment.PSHelper.GetRootControllerGuid(this.ConnectorEditorFrame.Editor.ObjectGuid, this.ConnectorEditorFrame.Editor.ProjectHandle);
            if (Equals(rootGuid,e.GuidObject))
            {
                this._HWIOConfigCustomizedPage?.SetOnlineStatus(true);
                this._ssiEncoderEditor?.SetOnlineStatus(true);
                this._counterModePage?.SetOnlineStatus(true);
                this._poAxisParametersEditor?.SetOnlineStatus(true);
                this._iecObjectsPage?.SetOnlineStatus(true);
            }
        }

        /// <summary>
        /// Mirror of OnDeviceLogin that sets every existing page offline.
        /// </summary>
        private void OnDeviceLogout(object sender, OnlineEventArgs e)
        {
            if (this.ConnectorEditorFrame == null)
                return;
            var rootGuid = APEnvironment.PSHelper.GetRootControllerGuid(this.ConnectorEditorFrame.Editor.ObjectGuid, this.ConnectorEditorFrame.Editor.ProjectHandle);
            if (Equals(rootGuid, e.GuidObject))
            {
                this._HWIOConfigCustomizedPage?.SetOnlineStatus(false);
                this._ssiEncoderEditor?.SetOnlineStatus(false);
                this._counterModePage?.SetOnlineStatus(false);
                this._poAxisParametersEditor?.SetOnlineStatus(false);
                this._iecObjectsPage?.SetOnlineStatus(false);
            }
        }

        /// <summary>
        /// With no frame attached, the editor unsubscribes and drops the change. Otherwise it
        /// rebuilds the page for the changed type before UpdatePages, so the frame reads an
        /// up-to-date Pages list.
        /// </summary>
        private void OnLogicalFunctionEnabledChanged(FunctionEnabledEventArgs eventArgs)
        {
            if (this.ConnectorEditorFrame == null)
            {
                this.HighSpeedIoCfg.EventMessenger.Unregister<FunctionEnabledEventArgs>(this, this.HighSpeedIoCfg.EventMessenger.LogicalFunctionEnabledChanged);
                return;
            }

            this.ReloadPages(eventArgs.LogicalFunction.FunctionType);
            this.UpdatePages();
        }
        #endregion

        #region IDisposeable
        /// <summary>
        /// Events are unhooked before the pages are disposed so that no handler reaches a disposed
        /// page. The configuration the pages were built on is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                this.DetachToOnlineManager();
                this.HighSpeedIoCfg?.EventMessenger.Unregister<FunctionEnabledEventArgs>(this, this.HighSpeedIoCfg.EventMessenger.LogicalFunctionEnabledChanged);
                this._HWIOConfigCustomizedPage?.Dispose();
                this._HWIOConfigCustomizedPage = null;
                this._counterModePage?.Dispose();
                this._counterModePage = null;
                this._poAxisParametersEditor?.Dispose();
                this._poAxisParametersEditor = null;
                this._ssiEncoderEditor?.Dispose();
                this._ssiEncoderEditor = null;
                this._iecObjectsPage?.Dispose();
                this._iecObjectsPage = null;
                (this.HighSpeedIoCfg as IDisposable)?.Dispose();
                this.HighSpeedIoCfg = null;
            }
            _disposed = true;
            base.Dispose(disposing);
        }
        #endregion
    }
}

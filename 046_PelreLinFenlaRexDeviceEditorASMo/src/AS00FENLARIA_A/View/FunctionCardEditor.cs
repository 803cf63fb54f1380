using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.ConfigData;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.View
{
    /// <summary>
    /// FunctionCardEditor
    /// </summary>
    [TypeGuid("{8D0707EE-C8E7-42B4-98F3-605A93636E48}")]
    public partial class FunctionCardEditor : UserControl, IDiaCustomizedEditor
    {
        #region Constructor/Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        public FunctionCardEditor()
        {
            InitializeComponent();

            // Subscribing here means login and logout events reach this editor even before Reload
            // has created any pages; the handler then loops over an empty list.
            this.AttachToOnlineManager();
        }
        #endregion

        #region IConnectorEditor

        /// <summary>
        /// Connector ID of this editor.
        /// </summary>
        public int ConnectorId { get; set; }

        /// <summary>
        /// Parameter filter delegate
        /// </summary>
        /// <returns>delegate to hide parameters in UI</returns>
        public HideParameterDelegate GetParameterFilter()
        {
            // Null means no parameter filter is supplied.
            return null;
        }

        #endregion IConnectorEditor

        #region IDiaCustomizedEditor
        /// <summary>
        /// Fixed subcategory in this editor
        /// </summary>
        private string _subcategory = String.Empty;

        /// <summary>
        /// Editor frame that this editor is associated with
        /// </summary>
        protected IConnectorEditorFrame _parentFrame = null;

        /// <summary>
        /// Parameter set monitor for DUT parameter
        /// </summary>
        protected IParameterSetMonitor _paramSetMonitor;

        /// <summary>
        /// GUID of the pages under this editor
        /// </summary>
        private List<Guid> _pageGuidList;

        /// <summary>
        /// Context class to provide collections of connector parameter
        /// </summary>
        private IConnectorContext _connectorContext;
        /// <summary>
        /// Pages list of the editor
        /// </summary>
        private readonly List<IEditorPage> _pages = new List<IEditorPage>();

        /// <summary>
        /// Connector editor frame for this editor
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _parentFrame;
            }

            set
            {
                // A null assignment is ignored, so once a frame is set it cannot be cleared
                // through this setter.
                if (value == null)
                {
                    return;
                }

                _parentFrame = value;
            }
        }

        /// <summary>
        /// Indicate if generic page would be hided in the editor. Default value is false.
        /// </summary>
        public bool HideGenericEditor
        {
            // Always true, whatever the documented default says.
            get { return true; }
        }

        /// <summary>
        /// Get object control page in device editor
        /// </summary>
        public IEditorPage[] Pages
        {
            get
            {
                return _pages.ToArray();
            }
        }

        /// <summary>
        /// Get the Controller GUID in objects (HashTag).
        /// </summary>
        private Guid ControllerGuid
        {
            get
            {
                // Looked up on every read rather than cached, so it follows the frame's current
                // editor object and project.
                return APEnvironment.PSHelper.GetRootControllerGuid(ConnectorEditorFrame.Editor.ObjectGuid, ConnectorEditorFrame.Editor.ProjectHandle);
            }
        }

        /// <summary>
        /// Attach to the device online connection status changed events.
        /// </summary>
        protected void AttachToOnlineManager()
        {
            // One handler serves both login and logout, since both only refresh the online state
            // of the pages.
            SystemInstances.OnlineMgr.AfterDeviceLogin += this.OnDeviceLoginChanged;
            SystemInstances.OnlineMgr.AfterDeviceLogout += this.OnDeviceLoginChanged;
        }

        /// <summary>
        /// Detach the device online connection status changed events.
        /// </summary>
        protected void DetachToOnlineManager()
        {
            SystemInstances.OnlineMgr.AfterDeviceLogin -= this.OnDeviceLoginChanged;
            SystemInstances.OnlineMgr.AfterDeviceLogout -= this.OnDeviceLoginChanged;
        }

        /// <summary>
        /// Occurs when device login status changed.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">Online event arguments.</param>
        protected void OnDeviceLoginChanged(object sender, OnlineEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            // Events arrive for every device; only the root controller of this editor's object
            // affects these pages.
            if (e.GuidObject.Equals(this.ControllerGuid))
            {
                foreach (IEditorPage page in _pages)
                {
                    (page as INorvaVoPage).UpdateOnlineStatus();
                }
            }
        }

        /// <summary>
        /// Initialize for editor.
        /// </summary>
        /// <param name="deviceObj">Device information.</param>
        /// <param name="matchInfo">device match info</param>
        public void Initialize(IDeviceObject deviceObj, IDeviceMatchInfo matchInfo)
        {
            if (matchInfo == null)
            {
                return;
            }
            // Kept for Reload, which creates one page per GUID in this list. A null matchInfo
            // leaves the earlier values in place.
            _subcategory = matchInfo.Subcategory;
            _pageGuidList = matchInfo.PageGuidList;
        }

        /// <summary>
        /// Reload theeditor
        /// </summary>
        public void Reload()
        {
            // The first call creates the pages and later calls only reload them, so the page set
            // is fixed after the first call.
            if (_pages.Count == 0)
            {
                // All pages created here share this one connector context.
                _connectorContext = new ConnectorContextBase(this);

                foreach (Guid pageGuid in _pageGuidList)
                {
                    INorvaVoPage page = ComponentManager.Singleton.CreateInstance<INorvaVoPage>(pageGuid);
                    page.Initialize(ConnectorEditorFrame, _connectorContext);
                    _pages.Add(page);
                }
            }
            else
            {
                foreach (IEditorPage connectorPage in _pages)
                {
                    (connectorPage as INorvaVoPage).Reload();
                }
            }            
            // The monitor is opened only once, so repeated Reload calls do not register
            // OnParameterChanged again.
            if (_paramSetMonitor == null)
            {
                _paramSetMonitor = APEnvironment.ParameterSetMonitorFactory.Create();
                _paramSetMonitor.Open(MatchEditor, OnParameterChanged);
            }

            // Update online details
            foreach (IEditorPage page in _pages)
            {
                (page as INorvaVoPage).UpdateOnlineStatus();
            }
        }

        /// <summary>
        /// Save parameters
        /// </summary>
        /// <param name="bCommit">Save is succeeded or not</param>
        public void Save(bool bCommit)
        {
        }

        /// <summary>
        /// Check parameter set view is matched to Editor.
        /// </summary>
        /// <param name="view">Parameter set view.</param>
        /// <returns>Is matched or not.</returns>
        private bool MatchEditor(IView view)
        {
            IEditor editor = view as IEditor;
            if (editor == null)
            {
                return false;
            }
            // Only changes from the editor hosted in this frame are handled. With no frame set,
            // nothing matches.
            return ConnectorEditorFrame != null && ConnectorEditorFrame.Editor == editor;
        }

        /// <summary>
        /// Callback when a parameter changed.
        /// </summary>
        /// <param name="sender">Sender of parameters.</param>
        /// <param name="e">Parameter changed event argument.</param>
        /// <param name="reload">out reload.</param>
        /// <returns>false to break, true to continue</returns>
        private bool OnParameterChanged(object sender, ParameterChangedEventArgs e, out bool reload)
        {
            // reload is always reported as false, because the affected pages are reloaded directly
            // below.
            reload = false;
            var ctrl = sender as UserControl;
            if (ctrl == null)
            {
                // Per the return contract, false stops handling for a sender that is not a
                // UserControl.
                return false;
            }

            // Update connected pages
            foreach (IEditorPage page in _pages)
            {
                // The sender's active control is skipped, so the page where the edit was made is
                // not reloaded while it is being edited.
                if (!(ctrl.ActiveControl == page))
                {
                    var mPage = page as INorvaVoPage;
                    // A page reloads when this subcategory's config data lists the parameter, or
                    // when the page's own parameter service tracks it. A page without a service
                    // depends only on the first check.
                    if (EditorConfigData.Instance.ContainsParam(_subcategory, e.Parameter.Id) ||
                        (mPage.ParameterService != null && mPage.ParameterService.ContainsParam(e.Parameter.Id)))
                    {
                        mPage.Reload();
                    }
                }
            }

            return true;
        }

        #endregion IDiaCustomizedEditor

        #region Disposal
        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">true to release managed resources as well.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.DetachToOnlineManager();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        private IContainer components;
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}

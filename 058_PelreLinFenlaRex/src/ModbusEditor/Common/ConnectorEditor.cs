/*
 * Hosts a set of connector configuration pages in a WinForms user control and keeps them in step
 * with parameter edits and with login or logout of the controller. Initialize stores the
 * subcategory and page GUID list, and ConnectorEditorFrame must be set before Reload, because
 * Reload hands the frame to each new page and GetControllerGuid reads the frame's editor. The
 * first Reload builds the pages and a shared connector context. Later calls reload the existing
 * pages. Reload opens one parameter set monitor and refreshes each page's online status. Online
 * manager events are subscribed in the constructor and removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ModbusEditor.ConfigData;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.Common
{
    // The type GUID let us create instance(s) of this type.
    [TypeGuid("{E3C2DC88-AC89-4CB5-9080-31D87EE1FB08}")]
    public class ConnectorEditor : UserControl, IDiaCustomizedEditor, IConnectorEditor, IBaseDeviceEditor
    {
        #region Private member variables
        /// <summary>
        /// Set by Initialize; OnParameterChanged uses it to ask EditorConfigData whether a changed
        /// parameter belongs to this subcategory.
        /// </summary>
        private string _subcategory = null;
        /// <summary>
        /// Stays null until Initialize runs; the first Reload creates one page per entry, in list
        /// order.
        /// </summary>
        private List<Guid> _pageGuidList = null;
        /// <summary>
        /// An empty list tells Reload that the pages have not been built yet.
        /// </summary>
        private List<IEditorPage> _pages = new List<IEditorPage>(); // The pages reference
        protected IConnectorEditorFrame _parentFrame = null;
        /// <summary>
        /// Created once by the first Reload, then closed and set to null in Dispose.
        /// </summary>
        protected IParameterSetMonitor _paramSetMonitor = null;
        /// <summary>
        /// One context is created with this editor on the first Reload and passed to every page.
        /// </summary>
        private IConnectorContext _connectorContext = null;
        #endregion

        /// <summary>
        /// CTOR.
        /// </summary>
        public ConnectorEditor()
        {
            InitializeComponent();            

            // These handlers stay attached until Dispose calls DetachToOnlineManager.
            AttachToOnlineManager();
        }

        #region IConnectorEditor Members

        public void Initialize(IDeviceMatchInfo matchInfo)
        {
            if (null == matchInfo) throw new ArgumentNullException("matchInfo");

            _subcategory = matchInfo.Subcategory;
            _pageGuidList = matchInfo.PageGuidList;
        }

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _parentFrame;
            }
            set
            {
                // A null value is ignored, so the previous frame is kept.
                if (null == value) return;

                _parentFrame = value;
            }
        }

        #endregion

        #region IDiaCustomizedEditor Members

        public int ConnectorId { get; set; }

        #endregion

        #region IBaseDeviceEditor Members
        public bool HideGenericEditor
        {
            get
            {
                return true;
            }
        }

        public IEditorPage[] Pages
        {
            get
            {
                // Returns a new array, so callers cannot add to or remove from the internal list.
                return _pages.ToArray();
            }
        }

        public void Save(bool bCommit)
        {
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }
        #endregion

        #region The OnlineWorld Delegates

        protected void AttachToOnlineManager()
        {
            SystemInstances.OnlineMgr.AfterDeviceLogin += OnDeviceLoginChanged;
            SystemInstances.OnlineMgr.AfterDeviceLogout += OnDeviceLoginChanged;
        }

        protected void DetachToOnlineManager()
        {
            SystemInstances.OnlineMgr.AfterDeviceLogin -= OnDeviceLoginChanged;
            SystemInstances.OnlineMgr.AfterDeviceLogout -= OnDeviceLoginChanged;
        }
        #endregion

        protected Guid GetControllerGuid()
        {
            // Finds the root controller of the object open in the frame's editor; login events are
            // matched against this GUID.
            return APEnvironment.PSHelper.GetRootControllerGuid(ConnectorEditorFrame.Editor.ObjectGuid, ConnectorEditorFrame.Editor.ProjectHandle);
        }

        public void Reload()
        {
            // The count serves as a first-call flag: zero builds the pages, and anything else
            // reloads them.
            if (_pages.Count == 0)
            {
                _connectorContext = new ConnectorContextBase(this);
                // Create pages
                foreach (var pageGuid in _pageGuidList)
                {
                    // Each GUID is created as an INorvaVoPage through the component manager, then
                    // given the frame and the shared context.
                    var page = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<INorvaVoPage>(pageGuid);
                    page.Initialize(ConnectorEditorFrame, _connectorContext);
                    _pages.Add(page);
                }
            }
            else
            {
                foreach (var it in _pages)
                {
                    (it as INorvaVoPage).Reload();
                }
            }
            
            // The monitor is opened only once. MatchEditor limits it to this frame's editor, and
            // OnParameterChanged handles the changes.
            if (null == _paramSetMonitor)
            {
                _paramSetMonitor = APEnvironment.ParameterSetMonitorFactory.Create();
                _paramSetMonitor.Open(MatchEditor, OnParameterChanged);
            }

            foreach(var it in _pages)
            {
                (it as INorvaVoPage).UpdateOnlineStatus();
            }
        }

        protected void OnDeviceLoginChanged(object sender, OnlineEventArgs e)
        {
            if (null == e) return;
            // Pages are refreshed only when the event concerns this editor's root controller, not
            // some other device.
            if(GetControllerGuid().Equals(e.GuidObject))
            {
                foreach(var it in _pages)
                {
                    (it as INorvaVoPage).UpdateOnlineStatus();
                }
            }
        }

        private bool MatchEditor(IView view)
        {
            IEditor editor = view as IEditor;
            if (editor == null) return false;

            // Matches by reference, so only the exact editor instance held by the frame counts.
            return ConnectorEditorFrame != null && ConnectorEditorFrame.Editor == editor;
        }

        /// <summary>
        /// Returns false when the sender is not a UserControl and true otherwise. The reload flag
        /// is always false.
        /// </summary>
        private bool OnParameterChanged(object sender, ParameterChangedEventArgs e, out bool reload)
        {
            reload = false;

            UserControl edt = sender as UserControl;
            if (edt == null) return false;

            foreach (var it in _pages)
            {
                // The page that is the sender's active control is skipped and does not reload.
                if (edt.ActiveControl != it)
                {
                    INorvaVoPage page = it as INorvaVoPage;
                    // A page reloads if the subcategory's configuration lists the parameter or its
                    // own parameter service contains it. For example, if the subcategory lists a
                    // parameter, every other page reloads when that parameter changes.
                    if (EditorConfigData.Instance.ContainsParam(_subcategory, e.Parameter.Id) ||
                        (null != page.ParameterService && page.ParameterService.ContainsParam(e.Parameter.Id)))
                    {
                        page.Reload();
                    }
                }
            }
            return true;
        }

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            // Runs whatever the value of disposing, so the online manager handlers are always
            // removed.
            DetachToOnlineManager();

            if (disposing)
            {
                if (null != _paramSetMonitor)
                {
                    _paramSetMonitor.Close();
                    // Clearing the field after Close means a second Dispose skips closing the
                    // monitor again.
                    _paramSetMonitor = null;
                }
                _parentFrame = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Visual Studio generated stuffs
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}

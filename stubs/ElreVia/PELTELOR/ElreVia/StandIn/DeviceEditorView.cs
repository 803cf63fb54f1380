// Stand-in of the host (IDE core) type DeviceEditorView: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's device editor, opened on a device object: for each connector of the device it asks the loaded
    /// connector editor factories (plug-ins implementing IConnectorEditorFactory) for their match and lets the best
    /// one (a non-negative match, the highest wins) make the connector's editor; the editor's pages are the tabs.
    /// It is the connector editors' frame, the device editor frame (its base device editors: those of the connector
    /// editors), the base device editor of its connector editors' frame (the pages it shows) and the editor the editor manager
    /// lists for the device. The stand-in has no generic parameter editor and takes no pages of other base device editors.
    /// </summary>
    public class DeviceEditorView : UserControl, IEditorView, IEditor, IEditorTabManager, IEditorFrameBase, IConnectorEditorFrame, IDeviceEditorFrame2, IBaseDeviceEditor
    {
        readonly TabControl _tabs = new TabControl();
        readonly List<IConnectorEditor> _connectorEditors = new List<IConnectorEditor>();
        readonly List<IEditorPage> _pages = new List<IEditorPage>();
        IEditorPage _shownPage;

        public DeviceEditorView()
        {
            ProjectHandle = -1;
            _tabs.Dock = DockStyle.Fill;
            _tabs.SelectedIndexChanged += (sender, e) => ShowSelectedPage();
            Controls.Add(_tabs);
        }

        public IEditor Editor
        {
            get { return this; }
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }

        /// <summary>Opens the editor on the device: makes its connectors' editors, loads them and lists itself with the editor manager.</summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            if (ProjectHandle >= 0)
                throw new InvalidOperationException("The device editor is already open on an object.");
            var device = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object as IDeviceObject;
            if (device == null)
                throw new ArgumentException("The object is not a device.", "objectGuid");
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            List<IConnectorEditorFactory> factories = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IConnectorEditorFactory).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(g)).ToList();
            foreach (IConnector connector in device.Connectors)
            {
                IConnectorEditorFactory best = null;
                int nBest = -1;
                foreach (IConnectorEditorFactory factory in factories)
                {
                    int nMatch = factory.GetMatch(device, connector);
                    if (nMatch > nBest)
                    {
                        best = factory;
                        nBest = nMatch;
                    }
                }
                if (best == null)
                    continue;
                IConnectorEditor editor = best.Create(device, connector, null);
                if (editor == null)
                    continue;
                editor.ConnectorEditorFrame = this;
                editor.ConnectorId = connector.ConnectorId;
                editor.Reload();
                _connectorEditors.Add(editor);
                foreach (IEditorPage page in editor.Pages)
                {
                    _pages.Add(page);
                    var tab = new TabPage(page.PageName);
                    page.Control.Dock = DockStyle.Fill;
                    tab.Controls.Add(page.Control);
                    _tabs.TabPages.Add(tab);
                }
            }
            SystemInstances.Engine.EditorManager.AddEditor(this);
            ShowSelectedPage();
        }

        void ShowSelectedPage()
        {
            IEditorPage page = _tabs.SelectedIndex >= 0 && _tabs.SelectedIndex < _pages.Count ? _pages[_tabs.SelectedIndex] : null;
            if (page == _shownPage)
                return;
            SetHidden(_shownPage, true);
            _shownPage = page;
            SetHidden(_shownPage, false);
        }

        /// <summary>Tells a page that it is hidden or shown (pages that want to know are IVisibleEditors).</summary>
        static void SetHidden(IEditorPage page, bool bHidden)
        {
            var visible = page as IVisibleEditor;
            if (visible != null)
                visible.IsHidden = bHidden;
        }

        public IMetaObject GetObjectToRead()
        {
            return SystemInstances.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
        }

        public IMetaObject GetObjectToModify()
        {
            return SystemInstances.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
        }

        /// <summary>The connector editors save into the device; then the device is stored (changed in this editor).</summary>
        public void Save(bool bCommit)
        {
            foreach (IConnectorEditor editor in _connectorEditors)
                editor.Save(bCommit);
            IMetaObject metaObject = GetObjectToRead();
            var objectMgr = SystemInstances.ObjectMgr as IObjectManager6;
            if (objectMgr != null && objectMgr.IsObjectToModify(metaObject))
                SystemInstances.ObjectMgr.SetObject(metaObject, bCommit, this);
        }

        /// <summary>The connector editors show the device again as it is stored.</summary>
        public void Reload()
        {
            foreach (IConnectorEditor editor in _connectorEditors)
                editor.Reload();
        }

        public void SelectEditorTab(string stPageName)
        {
            int nIndex = _pages.FindIndex(p => p.PageName == stPageName);
            if (nIndex >= 0)
                _tabs.SelectedIndex = nIndex;
            ShowSelectedPage();
        }

        /// <summary>The stand-in takes no pages of base device editors: nothing is added (false).</summary>
        public bool AddEditorTab(IBaseDeviceEditor editor, string stPageName)
        {
            return false;
        }

        /// <summary>The stand-in takes no pages of base device editors: there is nothing to remove.</summary>
        public void RemoveEditorTab(IBaseDeviceEditor editor, string stPageName)
        {
        }

        public IEditorPage GetActiveEditorPage()
        {
            return _shownPage;
        }

        /// <summary>Raised when a parameter of the device changes (see <see cref="RaiseParameterChanged"/>).</summary>
        public event ParameterChangedEventHandler ParameterChanged;

        /// <summary>
        /// Tells the device editors open on the device that its parameter (of the connector; -1: of the device itself)
        /// changed; the device object's parameters call it when their value changes.
        /// </summary>
        public static void RaiseParameterChanged(int nProjectHandle, Guid deviceGuid, IParameter parameter, int nConnectorId)
        {
            IEditor[] editors = SystemInstances.EngineOrNull?.EditorManager.GetEditors(nProjectHandle, deviceGuid) ?? new IEditor[0];
            foreach (DeviceEditorView view in editors.OfType<DeviceEditorView>())
            {
                var e = new ParameterEventArgs(parameter, nConnectorId, new string[0]);
                EventHandlerCalls.Raise(view.ParameterChanged, "ParameterChanged", handler => handler(view, e));
            }
        }

        /// <summary>Raised by no one: the stand-in's device editor does not go online.</summary>
        public event EventHandler OnlineStateChanged { add { } remove { } }

        /// <summary>The device's connector of the id (of the device to modify when asked); null when it has none.</summary>
        public IConnector GetConnector(int nConnectorId, bool bToModify)
        {
            IDeviceObject device = GetAssociatedDeviceObject(bToModify);
            return device == null ? null : device.Connectors.Cast<IConnector>().FirstOrDefault(c => c.ConnectorId == nConnectorId);
        }

        public IDeviceObject GetDeviceObject(bool bToModify)
        {
            return GetAssociatedDeviceObject(bToModify);
        }

        /// <summary>The connector editors whose pages it shows that are base device editors.</summary>
        public IBaseDeviceEditor[] BaseDeviceEditors
        {
            get { return _connectorEditors.OfType<IBaseDeviceEditor>().ToArray(); }
        }

        public IDeviceObject GetAssociatedDeviceObject(bool bToModify)
        {
            if (ProjectHandle < 0)
                return null;
            return (bToModify ? GetObjectToModify() : GetObjectToRead()).Object as IDeviceObject;
        }

        /// <summary>The device editor the frame shows: this one, on its object and project.</summary>
        IBaseDeviceEditor IConnectorEditorFrame.Editor
        {
            get { return this; }
        }

        /// <summary>The pages shown, those of the connector editors in their order.</summary>
        public IEditorPage[] Pages
        {
            get { return _pages.ToArray(); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && ProjectHandle >= 0)
                SystemInstances.Engine.EditorManager.CloseEditor(this);
            base.Dispose(disposing);
        }
    }
}

/*
 * Base WinForms editor page that shows a WPF configuration view inside a customized element host
 * and supplies page metadata to the connector editor. A subclass creates ConfigPage, and then
 * Initialize puts it into the host and stores the connector context. OnLoad reloads the view.
 * EditorFrame takes the frame from the parameter service and falls back to the connector context.
 * Online status is left to subclasses, which can use a helper that checks that the frame's project
 * is the current one and that its root controller is connected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.CommonUtilities;
using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Resources;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.View
{
    public abstract class FCBaseEditorPage : UserControl, INorvaVoPage, ICustomizedEditorPage
    {
        #region Field
        protected CustomizedElementHost _elementHost;
        #endregion
        #region Interface

        #region IElreViaEditorPage

        /// <summary>
        /// Builds a new list holding only this page on every access.
        /// </summary>
        public IList<Control> OnlineModeExcludeList => new List<Control> { this };

        #endregion

        #region INorvaVoPage
        
        public IParameterService ParameterService
        {
            get;
            set;
        }

        public IConnectorContext ConnectorContext
        {
            get;
            set;
        }
        
        #endregion

        #region IEditorPage
        public string PageName
        {
            get { return Resource.AS00FENLARIA_A_EDITOR_PAGE_NAME; }
        }

        public Icon Icon => null;

        public Control Control => this;

        public bool IsOnline
        {
            get;
            set;
        }

        public bool HasOnlineMode => true;

        #endregion

        #endregion

        #region Property

        /// <summary>
        /// Subclasses override this so that each page type reports its own identifier.
        /// </summary>
        public virtual string PageIdentifier => "FCBaseEditorPage";

        protected System.Windows.Controls.UserControl ConfigPage { get; set; }

        /// <summary>
        /// With no ParameterService, the frame comes from the connector context, and it is null
        /// when that context is also unset.
        /// </summary>
        protected IConnectorEditorFrame EditorFrame
        {
            get
            {
                if (ParameterService == null)
                    return ConnectorContext?.GetConnectorEditorFrame();
                return ParameterService.ConnectorEditorFrame;
            }
        }

        #endregion

        #region Method
        
        /// <summary>
        /// The element host must already exist and ConfigPage should be set before this runs,
        /// because the host's child is taken from ConfigPage here.
        /// </summary>
        public virtual void Initialize(IConnectorEditorFrame editorFrame, IConnectorContext connectorContext)
        {
            _elementHost.Child = ConfigPage;

            ConnectorContext = connectorContext;
        }

        /// <summary>
        /// Does nothing when ConfigPage is unset or does not implement IConfigPage.
        /// </summary>
        public void Reload()
        {
            (ConfigPage as IConfigPage)?.Reload();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.Reload();
        }

        /// <summary>
        /// Gives false for a null frame or for a frame from a project other than the current one.
        /// Otherwise it finds the frame's node, resolves its root controller, and reports that
        /// controller's connection state. An empty root guid also gives false.
        /// </summary>
        protected bool IsEditorFrameOnline(IConnectorEditorFrame connectorEditorFrame)
        {
            if (connectorEditorFrame == null)
                return false;
            var projectHandle = connectorEditorFrame.Editor.ProjectHandle;
            if (projectHandle != APEnvironment.PSHelper.GetCurrentProjectHandle())
                return false;
            var node = APEnvironment.PSHelper.FindNode(connectorEditorFrame.Editor.ObjectGuid, projectHandle);
            var rootGuid = APEnvironment.PSHelper.GetRootControllerGuid(node.ObjectGuid, projectHandle);
            return rootGuid != Guid.Empty && OnlineMgr.GetOnlineDevice(rootGuid).IsConnected;
        }

        #endregion

        #region Online Status

        public abstract void UpdateOnlineStatus();

        #endregion


    }
}

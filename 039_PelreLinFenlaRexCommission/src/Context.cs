/*
 * Gives commissioning code one place to reach the host's online, object, language model and
 * compiler version managers, and, for connector editors, the connector, its device, the active
 * application GUID and the device's tree position. Context accepts each manager through its
 * constructor. For any manager left null, it falls back to the host environment and caches that
 * instance on first read. ConnectorContext adds lookups that start from the connector editor it
 * was built with: the editor's frame gives the connector and device, and the connector's host
 * gives the device whose driver info names the application.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Document;
// using PELTELOR.ElreVia.Document; (no type of it is used; declaring that host namespace in the stand-in would hide names of the host code around it)
using PELTELOR.ElreVia.Engine;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Commission
{
    internal class Context : IContext
    {
        /// <summary>
        /// Each manager field stays null until it is injected or first read through its property,
        /// which then stores the host's instance so later reads reuse it.
        /// </summary>
        private IOnlineManager _onlineMgr;
        private IObjectManager _objectMgr;
        private ILanguageModelManager _languageModelMgr;
        private ICompilerVersionManager6 _compilerVersionMgr;

        public Context(IObjectManager objectMgr = null, IOnlineManager onlineMgr = null, ILanguageModelManager languageModelMgr = null, ICompilerVersionManager6 compilerVersionMgr = null)
        {
            _objectMgr = objectMgr;
            _onlineMgr = onlineMgr;
            _languageModelMgr = languageModelMgr;
            _compilerVersionMgr = compilerVersionMgr;
        }

        public IOnlineManager OnlineMgr
        {
            get
            {
                return _onlineMgr ?? (_onlineMgr = APEnvironment.OnlineMgr);
            }
        }

        public IObjectManager ObjectMgr
        {
            get
            {
                return _objectMgr ?? (_objectMgr = SystemInstances.ObjectMgr);
            }
        }

        public ILanguageModelManager LanguageModelMgr
        {
            get
            {
                return _languageModelMgr ?? (_languageModelMgr = APEnvironment.LanguageModelMgr);
            }
        }

        public ICompilerVersionManager6 CompilerVersionMgr
        {
            get
            {
                return _compilerVersionMgr ?? (_compilerVersionMgr = APEnvironment.CompilerVersionMgr);
            }
        }
    }


    internal class ConnectorContext : Context, IConnectorContext
    {
        protected readonly IConnectorEditor _connectorEditor;

        /// <summary>
        /// The editor is needed by every lookup below, while the manager arguments pass to Context
        /// unchanged, so null still means the host default.
        /// </summary>
        public ConnectorContext(IConnectorEditor editor, IObjectManager objectMgr = null, IOnlineManager onlineMgr = null, ILanguageModelManager languageModelMgr = null, ICompilerVersionManager6 compilerVersionMgr = null) :
            base(objectMgr, onlineMgr, languageModelMgr, compilerVersionMgr)
        {
            _connectorEditor = editor;
        }

        public virtual Guid GetAppGuid()
        {
            return GetAppGuid(_connectorEditor);
        }

        public virtual IDeviceObject GetDevice(bool bToModify)
        {
            return EditorFrame?.GetAssociatedDeviceObject(bToModify);
        }

        public IConnector3 GetConnector(bool bToModify)
        {
            return GetConnector(_connectorEditor, bToModify);
        }

        public IConnectorEditorFrame GetConnectorEditorFrame()
        {
            return _connectorEditor.ConnectorEditorFrame;
        }

        private static IConnector3 GetConnector(IConnectorEditor editor, bool bToModify)
        {
            // The null-conditional steps make a null editor or frame yield null, and the as cast
            // yields null for a connector that is not an IConnector3.
            return editor?.ConnectorEditorFrame?.GetConnector(editor.ConnectorId, bToModify) as IConnector3;
        }

        /// <summary>
        /// Prefers the I/O application named by the driver info of the device that hosts the
        /// connector. If there is no host, the host is not an IDeviceObject2, or that value is
        /// Guid.Empty, it uses the primary project's active application. It returns Guid.Empty when
        /// there is no primary project either.
        /// </summary>
        private static Guid GetAppGuid(IConnectorEditor editor)
        {
            Guid appGuid = Guid.Empty;
            var metaObject = GetHost(editor);
            if (metaObject != null)
            {
                if (metaObject.Object is IDeviceObject2 devObject)
                {
                    appGuid = (devObject.DriverInfo as IDriverInfo2).IoApplication;
                }
            }

            if (appGuid == Guid.Empty)
            {
                var project = APEnvironment.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    appGuid = project.ActiveApplication;
                }
            }

            return appGuid;
        }

        /// <summary>
        /// Reads the connector without asking to modify it and returns its host's meta object, or
        /// null when the connector or host is missing.
        /// </summary>
        private static IMetaObject GetHost(IConnectorEditor editor)
        {
            var connector = GetConnector(editor, false);
            IMetaObject metaObject = null;
            if (connector != null)
            {
                var host = connector.GetHost();
                if (host != null)
                {
                    metaObject = host.MetaObject;
                }
            }

            return metaObject;
        }

        /// <summary>
        /// Looks up the device's node in the host's device tree by its object GUID and returns the
        /// node's index, or -1 when no node matches.
        /// </summary>
        public int GetPosition()
        {
            var device = GetDevice(false);
            var node = APEnvironment.PSHelper.FindNode(device.MetaObject.ObjectGuid);
            if (null == node)
            {
                return -1;
            }
            return node.Index;
        }

        private IConnectorEditorFrame EditorFrame
        {
            get
            {
                return _connectorEditor.ConnectorEditorFrame;
            }
        }
    }
}

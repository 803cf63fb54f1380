using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace FdtIntegrationTests
{
    /// <summary>The connector of a device as the host's device editor hands it to a connector editor.</summary>
    public class TestConnector : IConnector
    {
        readonly IDeviceObject _device;

        public TestConnector(IDeviceObject device, ConnectorRole role, int moduleType)
        {
            _device = device;
            ConnectorRole = role;
            ModuleType = moduleType;
        }

        public int ConnectorId => 1;
        public int HostPath => -1;
        public int ModuleType { get; }
        public string Interface => "Common.DTM." + Dtms.TestBus.ToString().ToUpperInvariant();
        public string VisibleInterfaceName => Interface;
        public ConnectorRole ConnectorRole { get; }
        public bool IsExplicit => false;
        public IParameterSet HostParameterSet => null;
        public IDeviceObject GetDeviceObject() => _device;
    }

    /// <summary>The host's device editor of an object of the project, as the frame of its connector editors.</summary>
    public class TestEditorFrame : IConnectorEditorFrame
    {
        readonly IConnector _connector;

        public TestEditorFrame(int nProjectHandle, Guid objectGuid, IConnector connector)
        {
            _connector = connector;
            Editor = new DeviceEditor(nProjectHandle, objectGuid);
        }

        public event ParameterChangedEventHandler ParameterChanged { add { } remove { } }
        public event EventHandler OnlineStateChanged { add { } remove { } }
        public IConnector GetConnector(int nConnectorId, bool bToModify) => _connector;
        public IDeviceObject GetAssociatedDeviceObject(bool bToModify) => _connector.GetDeviceObject();
        public IBaseDeviceEditor Editor { get; }

        class DeviceEditor : IBaseDeviceEditor, IEditor
        {
            public DeviceEditor(int nProjectHandle, Guid objectGuid)
            {
                ProjectHandle = nProjectHandle;
                ObjectGuid = objectGuid;
            }

            public Guid ObjectGuid { get; }
            public int ProjectHandle { get; }
            public IEditorPage[] Pages => new IEditorPage[0];
            public void Reload() { }
            public void Save(bool bCommit) { }
            public IMetaObject GetObjectToRead() => SystemInstances.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
            public IMetaObject GetObjectToModify() => SystemInstances.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
        }
    }
}

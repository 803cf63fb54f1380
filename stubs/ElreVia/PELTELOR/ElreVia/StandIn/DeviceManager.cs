// Stand-in of the host (IDE core) type DeviceManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The device manager of the stand-in host (a system instance): it looks at the objects the
    /// object manager holds. A device is an object that implements IDeviceObject.
    /// </summary>
    [TypeGuid("{5B0E7C29-8D4A-4F16-9E3B-2A7C1D6F8E45}")]
    [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceManager")]
    public class DeviceManager : IDeviceManager, IDeviceManager2, IDeviceManager9, IDeviceManager10, IDeviceManagerMessageStorage
    {
        class Info : IDeviceManagerInfo
        {
            public Info(IObject obj)
            {
                Object = obj;
            }

            public bool IsDevice
            {
                get { return Object is IDeviceObject; }
            }

            public bool IsExplicitConnector
            {
                get { return Object is IExplicitConnector; }
            }

            public IObject Object { get; }

            public int ProjectHandle
            {
                get { return Object.MetaObject.ProjectHandle; }
            }

            public Guid ObjectGuid
            {
                get { return Object.MetaObject.ObjectGuid; }
            }

            public IList<IConnector> FindConnectors(int nModuleType)
            {
                var connectors = new List<IConnector>();
                IConnectorCollection all = (Object as IDeviceObject)?.Connectors;
                if (all != null)
                {
                    foreach (IConnector connector in all)
                    {
                        if (connector.ModuleType == nModuleType)
                            connectors.Add(connector);
                    }
                }
                return connectors;
            }

            public IList<IConnector> FindConnectors(int nModuleType, ConnectorRole role)
            {
                var connectors = new List<IConnector>();
                IConnectorCollection all = (Object as IDeviceObject)?.Connectors;
                if (all != null)
                {
                    foreach (IConnector connector in all)
                    {
                        if (connector.ModuleType == nModuleType && connector.ConnectorRole == role)
                            connectors.Add(connector);
                    }
                }
                return connectors;
            }
        }

        /// <summary>The buffer asks its filter each time it is read, so it always follows the projects.</summary>
        class Buffer : IDeviceManagerBuffer
        {
            readonly DeviceManager _manager;
            readonly DeviceManagerBufferFilter _filter;

            public Buffer(DeviceManager manager, DeviceManagerBufferFilter filter)
            {
                _manager = manager;
                _filter = filter;
            }

            public IList<Guid> DeviceGuids
            {
                get
                {
                    var guids = new List<Guid>();
                    IEngine engine = SystemInstances.EngineOrNull;
                    if (engine == null)
                        return guids;
                    foreach (IProject project in engine.Projects.Projects)
                    {
                        foreach (Guid guid in ObjectMgr.GetAllObjects(project.Handle))
                        {
                            IDeviceManagerInfo info = _manager.CreateInfo(project.Handle, guid);
                            if (info.IsDevice && _filter(info))
                                guids.Add(guid);
                        }
                    }
                    return guids;
                }
            }
        }

        static IObjectManager ObjectMgr
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IObjectManager>(); }
        }

        readonly Dictionary<Tuple<Guid, Guid, Guid>, List<Core.Messages.IMessage>> _checkMessages = new Dictionary<Tuple<Guid, Guid, Guid>, List<Core.Messages.IMessage>>();

        /// <summary>Forgets the messages of the object's check for that application and host device.</summary>
        public void ClearMessages(Guid applicationGuid, Guid hostGuid, Guid objectGuid)
        {
            lock (_checkMessages)
                _checkMessages.Remove(Tuple.Create(applicationGuid, hostGuid, objectGuid));
        }

        /// <summary>Keeps a message of the object's check (for that application and host device).</summary>
        public void AddMessage(Guid applicationGuid, Guid hostGuid, Guid objectGuid, Core.Messages.IMessage message)
        {
            var key = Tuple.Create(applicationGuid, hostGuid, objectGuid);
            lock (_checkMessages)
            {
                if (!_checkMessages.TryGetValue(key, out List<Core.Messages.IMessage> messages))
                    _checkMessages.Add(key, messages = new List<Core.Messages.IMessage>());
                messages.Add(message);
            }
        }

        /// <summary>The messages kept for the object's check (for that application and host device), in order.</summary>
        public Core.Messages.IMessage[] GetMessages(Guid applicationGuid, Guid hostGuid, Guid objectGuid)
        {
            lock (_checkMessages)
                return _checkMessages.TryGetValue(Tuple.Create(applicationGuid, hostGuid, objectGuid), out List<Core.Messages.IMessage> messages) ? messages.ToArray() : new Core.Messages.IMessage[0];
        }

        public IMetaObjectStub GetPlcDevice(int nProjectHandle, Guid objectGuid)
        {
            if (objectGuid == Guid.Empty || !ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
                return null;
            IMetaObjectStub mos = ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            while (mos.ParentObjectGuid != Guid.Empty)
                mos = ObjectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid);
            return mos;
        }

        public IDeviceManagerInfo CreateInfo(int nProjectHandle, Guid objectGuid)
        {
            return new Info(ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object);
        }

        public IDeviceManagerBuffer CreateDeviceBuffer(DeviceManagerBufferFilter filter)
        {
            if (filter == null)
                throw new ArgumentNullException("filter");
            return new Buffer(this, filter);
        }

        /// <summary>The stand-in does not update devices, so this is never raised.</summary>
        public event DeviceCancelEventHandler DeviceUpdating;

        /// <summary>Raised after a device was updated (by the host's update device command, in the device object stand-in).</summary>
        public event DeviceEventHandler DeviceUpdated;

        /// <summary>Raised after a device was plugged into a slot (by the device object's PlugDevice, in the device object stand-in).</summary>
        public event DeviceEventHandler DevicePlugged;

        public void OnDevicePlugged(DeviceEventArgs e)
        {
            EventHandlerCalls.Raise(DevicePlugged, "DevicePlugged", handler => handler(this, e));
        }

        /// <summary>Tells that the device is about to be updated; false when a handler cancels.</summary>
        public bool OnDeviceUpdating(int nProjectHandle, Guid objectGuid)
        {
            var e = new DeviceCancelEventArgs(nProjectHandle, objectGuid);
            DeviceUpdating?.Invoke(this, e);
            return !e.Cancel;
        }

        public void OnDeviceUpdated(DeviceEventArgs e)
        {
            DeviceUpdated?.Invoke(this, e);
        }

        /// <summary>The stand-in host has no dialog that adds a device of the catalogue (the device tree adds them).</summary>
        public ICreateDeviceDialog GetCreateDeviceDialog(IMetaObject target, IDeviceCatalogueFilter filter)
        {
            throw new NotSupportedException("The stand-in host has no dialog that adds a device of the catalogue.");
        }
    }
}

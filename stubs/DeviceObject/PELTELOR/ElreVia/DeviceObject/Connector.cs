// Stand-in half of the host's device object plug-in (type Connector): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// A connector of a device, made from a connector of the device's description: its id, module type, role and
    /// interface, a copy of its host parameters, and custom items of its own.
    /// </summary>
    internal class Connector : IConnector10
    {
        readonly DeviceObject _device;
        readonly ParameterSet _hostParameterSet = new ParameterSet();
        readonly CustomItemList _customItems = new CustomItemList();
        readonly AdapterList _adapters = new AdapterList();

        public Connector(DeviceObject device, IConnector description)
        {
            _device = device;
            _hostParameterSet.Device = device;
            _hostParameterSet.Connector = this;
            ConnectorId = description.ConnectorId;
            HostPath = description.HostPath;
            ModuleType = description.ModuleType;
            Interface = description.Interface;
            VisibleInterfaceName = description.VisibleInterfaceName;
            ConnectorRole = description.ConnectorRole;
            IsExplicit = description.IsExplicit;
            _hostParameterSet.CopyFrom(description.HostParameterSet);
            var description2 = description as IConnector2;
            if (description2 != null)
            {
                NeedsBusCycle = description2.NeedsBusCycle;
                if (description2.CustomItems != null)
                {
                    foreach (ICustomItem item in description2.CustomItems)
                        _customItems.Add(item.Data, -1);
                }
            }
        }

        public int ConnectorId { get; }

        public int HostPath { get; }

        public int ModuleType { get; }

        public string Interface { get; }

        public string VisibleInterfaceName { get; }

        public ConnectorRole ConnectorRole { get; }

        public bool IsExplicit { get; }

        public IParameterSet HostParameterSet
        {
            get { return _hostParameterSet; }
        }

        public IDeviceObject GetDeviceObject()
        {
            return _device;
        }

        public bool NeedsBusCycle { get; }

        public ICustomItemList CustomItems
        {
            get { return _customItems; }
        }

        public IAdapterList Adapters
        {
            get { return _adapters; }
        }

        /// <summary>Whether the connector's channels are always mapped (not read from the description: off until set).</summary>
        public bool AlwaysMapping { get; set; }

        /// <summary>The other interfaces the connector takes (the stand-in reads none from the description).</summary>
        public System.Collections.ArrayList AdditionalInterfaces { get; } = new System.Collections.ArrayList();

        /// <summary>The stand-in's connectors have no driver info of their own.</summary>
        public IDriverInfo DriverInfo
        {
            get { return null; }
        }

        /// <summary>An iterator of the I/O tree that starts at this connector.</summary>
        public IIoModuleIterator CreateModuleIterator()
        {
            return new ModuleIterator(this);
        }

        /// <summary>The host of the connector: the device at the top of the device's tree (the controller it is below); the device itself at the top.</summary>
        public IDeviceObject GetHost()
        {
            IDeviceObject host = _device;
            while (host.MetaObject != null && host.MetaObject.ParentObjectGuid != Guid.Empty)
            {
                var parent = APEnvironment.ObjectMgr.GetObjectToRead(host.MetaObject.ProjectHandle, host.MetaObject.ParentObjectGuid).Object as IDeviceObject;
                if (parent == null)
                    break;
                host = parent;
            }
            return host;
        }

        /// <summary>Copies the host parameters (with their values) and the custom items to the same connector of a copy of the device.</summary>
        internal void CopyTo(Connector other)
        {
            _hostParameterSet.CopyTo(other._hostParameterSet);
            other._customItems.Clear();
            foreach (ICustomItem item in _customItems)
                other._customItems.Add(item.Data, -1);
        }
    }
}

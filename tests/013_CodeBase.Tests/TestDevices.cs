using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace CodeBase.Tests
{
    /// <summary>A device with one connector and its parameters, added to a project of the stand-in host.</summary>
    static class TestDevices
    {
        static readonly int s_nProject;

        static TestDevices()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            s_nProject = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.CreateProject(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".project"), false).Handle;
        }

        public static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

        /// <summary>Adds a device with the id and a connector of the interface holding the parameters; returns its meta object.</summary>
        public static IMetaObject Add(string deviceId, string connectorInterface, params Parameter[] parameters)
        {
            return Add(null, deviceId, null, connectorInterface, parameters);
        }

        /// <summary>
        /// Adds a module (module id <paramref name="moduleId"/>) of the device <paramref name="deviceId"/> under the device
        /// <paramref name="parent"/>, as the host builds a device's child modules: their identification is a module identification.
        /// </summary>
        public static IMetaObject AddModule(IMetaObject parent, string deviceId, string moduleId, string connectorInterface, params Parameter[] parameters)
        {
            return Add(parent, deviceId, moduleId, connectorInterface, parameters);
        }

        static IMetaObject Add(IMetaObject parent, string deviceId, string moduleId, string connectorInterface, Parameter[] parameters)
        {
            var device = new Device(deviceId, moduleId);
            var connector = new Connector { Device = device, Interface = connectorInterface };
            connector.Parameters.AddRange(parameters);
            ((Connectors)device.Connectors).Add(connector);
            Guid guid = ObjectMgr.AddObject(s_nProject, parent == null ? Guid.Empty : parent.ObjectGuid, Guid.NewGuid(), device, deviceId, -1);
            return ObjectMgr.GetObjectToRead(s_nProject, guid);
        }

        public static Parameter Param(long id, string value, string baseType = "INT", string min = null, string max = null)
        {
            return new Parameter { Id = id, Value = value, DefaultValue = value, BaseType = baseType, MinValue = min, MaxValue = max, IsRangeType = min != null };
        }

        public static IParameterSet ParametersOf(IMetaObject device)
        {
            return ((IDeviceObject)device.Object).Connectors.Cast<IConnector>().First().HostParameterSet;
        }
    }

    class Identification : IDeviceIdentification
    {
        public int Type { get; set; }
        public string Id { get; set; }
        public string Version { get; set; }
    }

    class ModuleIdentification : Identification, IModuleIdentification
    {
        public string ModuleId { get; set; }
    }

    class Parameter : IParameter, IDataElement2
    {
        public readonly Dictionary<string, Parameter> Elements = new Dictionary<string, Parameter>();
        public long Id { get; set; }
        public string Identifier { get; set; }
        public ChannelType ChannelType => ChannelType.NoChannel;
        public string Value { get; set; }
        public string DefaultValue { get; set; }
        public string VisibleName { get; set; }
        public bool HasSubElements => Elements.Count > 0;
        public IDataElementCollection SubElements => new Elements(this);
        public IDataElement this[string stIdentifier] => Elements[stIdentifier];
        public AccessRight GetAccessRight(bool bOnline) => AccessRight.ReadWrite;
        public bool Download => true;
        public string BaseType { get; set; }
        public bool HasBaseType => BaseType != null;
        public bool IsEnumeration => false;
        public bool IsRangeType { get; set; }
        public string MinValue { get; set; }
        public string MaxValue { get; set; }
        public string Description => null;
        public void SetDescription(IStringRef description) { }
        public IIoMapping IoMapping => null;
        public string UserComment { get; set; }
    }

    class Elements : IDataElementCollection
    {
        readonly Parameter _owner;
        public Elements(Parameter owner) { _owner = owner; }
        public int Count => _owner.Elements.Count;
        public bool Contains(string stIdentifier) => _owner.Elements.ContainsKey(stIdentifier);
        public IDataElement this[string stIdentifier] => _owner.Elements.TryGetValue(stIdentifier, out var e) ? e : null;
        public IDataElement this[int nIndex] => _owner.Elements.Values.ElementAt(nIndex);
        public System.Collections.IEnumerator GetEnumerator() => _owner.Elements.Values.GetEnumerator();
    }

    class ParameterSet : List<IParameter>, IParameterSet
    {
        public bool Contains(long lId) => GetParameter(lId) != null;
        public IParameter GetParameter(long lId) => this.FirstOrDefault(p => p.Id == lId);
        public void RemoveParameter(long lId) => RemoveAll(p => p.Id == lId);
        public IParameter AddParameter(long lId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType)
        {
            // As the host builds a parameter of a structured type: the list entries' type has an address.
            var parameter = new Parameter { Id = lId, VisibleName = stName, BaseType = stType };
            if (stType == "ENTRY")
                parameter.Elements["Address"] = TestDevices.Param(0, "0", "UINT");
            Add(parameter);
            return parameter;
        }
    }

    class Connector : IConnector
    {
        public Device Device;
        public readonly ParameterSet Parameters = new ParameterSet();
        public int ConnectorId => 1;
        public int HostPath => -1;
        public int ModuleType => 0;
        public string Interface { get; set; }
        public string VisibleInterfaceName => Interface;
        public ConnectorRole ConnectorRole => default(ConnectorRole);
        public bool IsExplicit => false;
        public IParameterSet HostParameterSet => Parameters;
        public IDeviceObject GetDeviceObject() => Device;
    }

    class Connectors : List<IConnector>, IConnectorCollection
    {
    }

    class Device : IDeviceObject
    {
        public Device(string stId, string stModuleId = null)
        {
            DeviceIdentification = stModuleId == null
                ? new Identification { Type = 4096, Id = stId, Version = "1.0.0.0" }
                : new ModuleIdentification { Type = 4096, Id = stId, Version = "1.0.0.0", ModuleId = stModuleId };
        }
        public IMetaObject MetaObject { get; set; }
        public IDeviceIdentification DeviceIdentification { get; }
        public IDeviceInfo DeviceInfo => null;
        public IConnectorCollection Connectors { get; } = new Connectors();
        public IParameterSet DeviceParameterSet { get; } = new ParameterSet();
        public ICommunicationSettings CommunicationSettings => null;
        public bool Disable { get; set; }
    }
}

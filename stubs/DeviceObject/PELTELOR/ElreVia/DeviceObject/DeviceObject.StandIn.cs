// Stand-in half of the host's device object plug-in (type DeviceObject.StandIn): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// The device object (a device of the project's device tree), the host's half: its state, the
    /// device interfaces and the language model it gives the compiler. Part 028 holds the other half
    /// (AddIoLanguageModel). The stand-in device has no logical devices, no address assignment
    /// strategy and no I/O mappings of its own.
    /// </summary>
    [TypeGuid("{3F8A2D61-9C4B-4E17-B2A5-6D0E8F1C7A39}")]
    public partial class DeviceObject : IIoProvider, ILanguageModelProvider, ICloneable
    {
        internal const string GVL_IOCONFIG_GLOBALS = "IoConfig_Globals";
        internal const string GVL_IOCONFIG_GLOBALS_MAPPING = "IoConfig_Globals_Mapping";
        internal const string GVL_IOCONFIG_GLOBALS_MODULELIST = "IoConfig_Globals_ModuleList";
        internal const string GVL_IOCONFIG_GLOBALS_FORCES = "IoConfig_Globals_Forces";

        IMetaObject _metaObject;
        int _nProjectHandle = -1;
        readonly DriverInfo _driverInfo = new DriverInfo();
        readonly ParameterSet _parameterSet = new ParameterSet();
        readonly ConnectorCollection _connectors = new ConnectorCollection();
        readonly LDictionary<IIoProvider, bool> _logicalGVLProviders = new LDictionary<IIoProvider, bool>();

        Guid _guidLmIoConfigGlobals = Guid.NewGuid();
        Guid _guidLmIoConfigErrorPou = Guid.NewGuid();
        Guid _guidLmIoConfigGlobalsMapping = Guid.Empty;
        Guid _guidLmIoConfigVarConfig = Guid.Empty;

        public DeviceObject()
        {
            _parameterSet.Device = this;
        }

        public DeviceObject(IDeviceIdentification deviceIdentification)
        {
            _parameterSet.Device = this;
            DeviceIdentification = deviceIdentification;
            ReadDescription();
        }

        IDeviceDescription _description;

        /// <summary>
        /// The device's description in the device repository (when the program has one that describes the device):
        /// the device takes its device info and its connectors (with their host parameters, read from its XML) from it.
        /// </summary>
        void ReadDescription()
        {
            if (DeviceIdentification == null)
                return;
            // The repository's connectors give their host parameters through a device it makes of the description
            // (the host's device object reads them from the description's XML). Such a device, made while this one
            // reads the same description, would read it again without end: it reads none.
            string stKey = DescriptionKey(DeviceIdentification);
            if (s_descriptionsBeingRead == null)
                s_descriptionsBeingRead = new List<string>();
            if (s_descriptionsBeingRead.Contains(stKey))
                return;
            s_descriptionsBeingRead.Add(stKey);
            try
            {
                try
                {
                    IDeviceRepository repository = APEnvironment.DeviceRepository;
                    _description = repository == null ? null : repository.GetDevice(DeviceIdentification);
                }
                catch (Exception)
                {
                    _description = null;
                }
                IConnectorCollection connectors = _description == null ? null : _description.Connectors;
                if (connectors == null)
                    return;
                // The repository's connector takes its host parameters from such a device (above), which reads none: this
                // device reads those of the description's XML, connector by connector in their order.
                XmlNode node = (APEnvironment.DeviceRepository as IDeviceRepository4)?.GetXmlDeviceNode(DeviceIdentification);
                XmlNodeList connectorNodes = node?.SelectNodes("Connector");
                int nIndex = 0;
                foreach (IConnector connector in connectors)
                {
                    var own = new Connector(this, connector);
                    if (connectorNodes != null && nIndex < connectorNodes.Count)
                        ((ParameterSet)own.HostParameterSet).ReadFrom(connectorNodes[nIndex]["HostParameterSet"]);
                    _connectors.Add(own);
                    nIndex++;
                }
            }
            finally
            {
                s_descriptionsBeingRead.Remove(stKey);
            }
        }

        /// <summary>The descriptions the devices of this thread are reading now (by <see cref="DescriptionKey"/>).</summary>
        [ThreadStatic]
        static List<string> s_descriptionsBeingRead;

        static string DescriptionKey(IDeviceIdentification identification)
        {
            var module = identification as IModuleIdentification;
            return identification.Type + "|" + identification.Id + "|" + identification.Version + "|" + (module == null ? null : module.ModuleId);
        }

        /// <summary>A disabled device is left out of the configuration that is built for the controller.</summary>
        public bool Disable { get; set; }

        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set
            {
                _metaObject = value;
                _nProjectHandle = value == null ? -1 : value.ProjectHandle;
            }
        }

        /// <summary>Set again when the device is updated to another description (the host's update device command).</summary>
        public IDeviceIdentification DeviceIdentification { get; internal set; }

        /// <summary>
        /// The identification as a project file stores the device: type, id, version and module id (none for a device).
        /// Set on a device read from a project file, it makes the device that of the description again; the values of
        /// its parameters are not stored.
        /// </summary>
        [DefaultSerialization("DeviceIdentification")]
        string[] StoredIdentification
        {
            get
            {
                IDeviceIdentification identification = DeviceIdentification;
                if (identification == null)
                    return null;
                return new[] { identification.Type.ToString(CultureInfo.InvariantCulture), identification.Id, identification.Version, (identification as IModuleIdentification)?.ModuleId };
            }
            set
            {
                if (value == null)
                    return;
                DeviceIdentification = DeviceObjectFactory.Identify(value);
                ReadDescription();
            }
        }

        /// <summary>A copy of the device as it is now (identification, switch, parameter values and driver settings), not placed in a project.</summary>
        public object Clone()
        {
            var copy = new DeviceObject(DeviceIdentification) { Disable = Disable };
            _parameterSet.CopyTo(copy._parameterSet);
            _driverInfo.CopyTo(copy._driverInfo);
            foreach (Connector connector in _connectors)
            {
                foreach (Connector copied in copy._connectors)
                {
                    if (copied.ConnectorId == connector.ConnectorId)
                        connector.CopyTo(copied);
                }
            }
            return copy;
        }

        /// <summary>The stand-in does not simulate devices.</summary>
        public bool SimulationMode
        {
            get { return false; }
        }

        /// <summary>The stand-in does not simulate devices: the same identification.</summary>
        public IDeviceIdentification DeviceIdentificationNoSimulation
        {
            get { return DeviceIdentification; }
        }

        /// <summary>The info of the device's description in the device repository; null without one.</summary>
        public IDeviceInfo DeviceInfo
        {
            get { return _description == null ? null : _description.DeviceInfo; }
        }

        public IConnectorCollection Connectors
        {
            get { return _connectors; }
        }

        public IParameterSet DeviceParameterSet
        {
            get { return _parameterSet; }
        }

        public IDriverInfo DriverInfo
        {
            get { return _driverInfo; }
        }

        /// <summary>The stand-in device was never found by a network scan nor given a gateway: none.</summary>
        public ICommunicationSettings CommunicationSettings
        {
            get { return null; }
        }

        /// <summary>The name space of the device's name: that of the device object factory.</summary>
        public Guid Namespace
        {
            get { return new Guid("{1ee21fdd-5562-44a0-a3ce-665d74916d50}"); }
        }

        readonly DeviceAttributesCollection _attributes = new DeviceAttributesCollection();
        readonly CustomItemList _customItems = new CustomItemList();

        /// <summary>The attributes its description in the device repository gives the device.</summary>
        public IDeviceAttributesCollection Attributes
        {
            get { _attributes.Identification = DeviceIdentification; return _attributes; }
        }

        /// <summary>The stand-in device reads no description, so it has no custom items.</summary>
        public ICustomItemList CustomItems
        {
            get { return _customItems; }
        }

        #region IIoProvider

        public IMetaObject GetMetaObject()
        {
            return _metaObject;
        }

        /// <summary>The device type of its description (0 without one).</summary>
        public int TypeId
        {
            get { return DeviceIdentification == null ? 0 : DeviceIdentification.Type; }
        }

        public IParameterSet ParameterSet
        {
            get { return _parameterSet; }
        }

        /// <summary>The devices below this one in the project.</summary>
        public IIoProvider[] Children
        {
            get
            {
                var children = new List<IIoProvider>();
                if (_metaObject != null)
                {
                    foreach (Guid guid in _metaObject.SubObjectGuids)
                    {
                        IIoProvider child = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, guid).Object as IIoProvider;
                        if (child != null)
                            children.Add(child);
                    }
                }
                return children.ToArray();
            }
        }

        /// <summary>The device above this one in the project (null at the top, or when the object above is no I/O provider).</summary>
        public IIoProvider Parent
        {
            get
            {
                if (_metaObject == null || _metaObject.ParentObjectGuid == Guid.Empty)
                    return null;
                return APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _metaObject.ParentObjectGuid).Object as IIoProvider;
            }
        }

        /// <summary>
        /// The stand-in reads no device descriptions, so its devices have no slots and nothing is plugged into one:
        /// there is no device to take out.
        /// </summary>
        public void UnplugDeviceFromSlot(Guid slotObjectGuid)
        {
            throw new NotSupportedException("The stand-in's devices have no slots to unplug a device from.");
        }

        /// <summary>
        /// The stand-in's slot is a device node of the project: plugging makes it a device of that identification (its
        /// connectors and parameters those of the installed description) and renames it (when a name is given).
        /// </summary>
        public void PlugDevice(Guid slotObjectGuid, IDeviceIdentification deviceId, string stName)
        {
            if (deviceId == null)
                throw new ArgumentNullException(nameof(deviceId));
            int nProjectHandle = _nProjectHandle;
            IMetaObject slot = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, slotObjectGuid);
            var device = slot.Object as DeviceObject;
            if (device == null)
            {
                APEnvironment.ObjectMgr.SetObject(slot, false, null);
                throw new ArgumentException("The slot object is no device object.", nameof(slotObjectGuid));
            }
            device.DeviceIdentification = deviceId;
            device._connectors.Clear();
            device.ReadDescription();
            APEnvironment.ObjectMgr.SetObject(slot, true, null);
            if (!string.IsNullOrEmpty(stName))
                APEnvironment.ObjectMgr.RenameObject(nProjectHandle, slotObjectGuid, stName);
            (ComponentManager.Singleton.TryGetSystemInstance<IDeviceManager>() as StandIn.DeviceManager)?.OnDevicePlugged(new DeviceEventArgs(nProjectHandle, slotObjectGuid, deviceId));
        }

        /// <summary>The application the device's I/O is mapped in: the first application object below the device; null without one.</summary>
        public IMetaObject GetApplication()
        {
            if (_metaObject == null)
                return null;
            foreach (Guid guid in _metaObject.SubObjectGuids)
            {
                IMetaObject child = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, guid);
                if (child.Object is IApplicationObject)
                    return child;
            }
            return null;
        }

        #endregion

        /// <summary>Logical devices whose I/O goes through this device (none in the stand-in).</summary>
        internal LDictionary<IIoProvider, bool> LogicalGVLProviders
        {
            get { return _logicalGVLProviders; }
        }

        /// <summary>The address assignment strategy of the device (none in the stand-in).</summary>
        internal object Strategy
        {
            get { return null; }
        }

        /// <summary>
        /// The I/O language model of the device for the compiler: that of the first application
        /// below the device's PLC logic. Empty when the device has no PLC logic or application.
        /// </summary>
        public string GetLanguageModel()
        {
            IPlcLogicObject logic = FindChild<IPlcLogicObject>(_metaObject);
            IApplicationObject app = logic == null ? null : FindChild<IApplicationObject>(logic.MetaObject);
            var writer = new StringWriter();
            using (XmlWriter xmlWriter = XmlWriter.Create(writer, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment }))
            {
                AddIoLanguageModel(xmlWriter, null, null, logic, app, new List<List<string>>(), false, false, false, true, _driverInfo);
            }
            return writer.ToString();
        }

        T FindChild<T>(IMetaObject parent) where T : class
        {
            if (parent == null)
                return null;
            foreach (Guid guid in parent.SubObjectGuids)
            {
                T child = APEnvironment.ObjectMgr.GetObjectToRead(parent.ProjectHandle, guid).Object as T;
                if (child != null)
                    return child;
            }
            return null;
        }

        /// <summary>
        /// Collects the I/O mappings of the device's channels into the map list. The parameters of the
        /// stand-in device carry no mappings, so nothing is collected and no address is set by hand.
        /// </summary>
        static void CollectMappings(IIoProvider ioProvider, ConnectorMapList connectorMapList, ref int derivedConstantIndex, bool bPlcAlwaysMapping, PlcAlwaysMappingMode plcAlwaysMappingMode, Hashtable lmIdentifierCache, bool bMotorolaBitfield, LList<IIoProvider> allLogicalDevices, ref bool bManualAddressSettingOccurred)
        {
        }

        /// <summary>Adds the tasks the device's I/O needs to the application (the stand-in device needs none).</summary>
        static void CollectRequiredTasks(IIoProvider ioProvider, Guid applicationGuid, ILanguageModelBuilder3 lmBuilder)
        {
        }
    }
}

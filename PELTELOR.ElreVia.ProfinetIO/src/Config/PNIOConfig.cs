// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (the configuration of one controller).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// The PROFINET configuration of one controller device: its station name, and its devices (the devices below it with a
    /// connector of module type <see cref="ProfinetModuleTypes.Device"/>) with their modules (the devices below them).
    /// </summary>
    internal class PNIOConfig : PNDevice
    {
        public MasterConfig masterConfig = new MasterConfig();
        /// <summary>The options of the controller (those of this build's controllers: none set).</summary>
        public ConfigOptions configOptions = new ConfigOptions();
        /// <summary>The interfaces of the redundant controller (ports configured apart, see <see cref="PDevConfig.PortConfigIdR"/>).</summary>
        public List<PDevConfig> pdevsR = new List<PDevConfig>();

        public override string StationName
        {
            get { return masterConfig.StationName; }
        }

        /// <summary>The controller, the redundant controller or the device of the station name (case-insensitive), or null.</summary>
        public PNDevice FindDevice(string stationName)
        {
            if (string.Equals(StationName, stationName, StringComparison.InvariantCultureIgnoreCase))
                return this;
            if (IsPlcRedundancyActive && string.Equals(masterConfig.StationNameR, stationName, StringComparison.InvariantCultureIgnoreCase))
                return new PNControllerR(this);
            return slaveDevices.Find(s => string.Equals(s.StationName, stationName, StringComparison.InvariantCultureIgnoreCase));
        }
        public List<SlaveConfig> slaveDevices = new List<SlaveConfig>();

        public Guid Guid
        {
            get { return guid; }
        }

        /// <summary>System redundancy of the controller: not configured by this build's controllers.</summary>
        public bool IsPlcRedundancyActive
        {
            get { return !string.IsNullOrEmpty(masterConfig.StationNameR); }
        }

        /// <summary>The cyclic data of the devices that are not excluded, with their modules that are not excluded.</summary>
        public ConfigManager.IODataLen CalcIOLenght()
        {
            var len = new ConfigManager.IODataLen();
            foreach (SlaveConfig slave in slaveDevices)
            {
                if (slave.exclude)
                    continue;
                len += slave.ioData;
                foreach (PNDevice module in slave.modules)
                {
                    if (!module.exclude)
                        len += module.ioData;
                }
            }
            return len;
        }

        /// <summary>Reads the configuration of the controller <paramref name="mo"/> from the project tree.</summary>
        internal static PNIOConfig Read(int projectHandle, IMetaObject mo, IDeviceObject controller)
        {
            var config = new PNIOConfig { guid = mo.ObjectGuid, deviceName = mo.Name, exclude = controller.Exclude, projectHandle = projectHandle, deviceID = controller.DeviceIdentification };
            config.masterConfig.StationName = StationNameOf(controller, ProfinetModuleTypes.Controller, mo.Name);
            IParameterSet parameters = ConfigController.FindConnector(controller, ProfinetModuleTypes.Controller).HostParameterSet;
            config.masterConfig.IPAddress = IPOf(parameters, ProfinetMasterConstants.PARAMETERIPADDRESS);
            config.masterConfig.StationNameR = TextOf(parameters, ProfinetMasterConstants.StationNameR);
            config.pdevs = PDevConfig.ReadPDevs(parameters, false);
            long cycleTime = 0;
            var busDevice = controller as IDeviceObject16;
            config.masterConfig.busCycleTaskGuid = busDevice == null ? Guid.Empty : busDevice.GetBusTask(out cycleTime);
            config.masterConfig.busCycleTime = cycleTime;
            config.pdevsR = PDevConfig.ReadPDevs(parameters, true);
            foreach (Guid child in ChildDevices(projectHandle, mo.ObjectGuid))
                AddSlaves(config, projectHandle, child, config.exclude);
            config.IsIRT = config.slaveDevices.Exists(s => s.IsIRT && !s.exclude);
            return config;
        }

        static void AddSlaves(PNIOConfig config, int projectHandle, Guid objectGuid, bool parentExcluded)
        {
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
            var device = mo.Object as IDeviceObject;
            if (device == null)
                return;
            bool exclude = parentExcluded || device.Exclude;
            if (ConfigController.FindConnector(device, ProfinetModuleTypes.Device) == null)
            {
                foreach (Guid child in ChildDevices(projectHandle, objectGuid))
                    AddSlaves(config, projectHandle, child, exclude);
                return;
            }
            config.slaveDevices.Add(ReadSlave(projectHandle, mo, device, exclude));
        }

        /// <summary>The device <paramref name="mo"/> (a device with a PROFINET device connector) with its modules.</summary>
        internal static SlaveConfig ReadSlave(int projectHandle, IMetaObject mo, IDeviceObject device, bool exclude)
        {
            Guid objectGuid = mo.ObjectGuid;
            var slave = new SlaveConfig { guid = objectGuid, deviceName = mo.Name, exclude = exclude, ioData = IOData(device), projectHandle = projectHandle, deviceID = device.DeviceIdentification };
            slave.slaveCom.StationName = StationNameOf(device, ProfinetModuleTypes.Device, mo.Name);
            IParameterSet parameters = ConfigController.FindConnector(device, ProfinetModuleTypes.Device).HostParameterSet;
            slave.slaveCom.IPAddress = IPOf(parameters, ProfinetMasterConstants.PARAMETERIPADDRESS);
            slave.slaveCom.SubnetMask = IPOf(parameters, ProfinetMasterConstants.PARAMETERNETMASK);
            slave.slaveCom.DefaultGateway = Util.IPTool.ParseIP(TextOf(parameters, ProfinetMasterConstants.PARAMETERGATEWAY));
            slave.pdevs = PDevConfig.ReadPDevs(parameters, false);
            var slaveParameters = new DeviceEditor.Util.ParameterSetAdapter(parameters).ReadStruct(Parameters.SlaveParameters.Id);
            slave.IsIRT = slaveParameters.Exists && slaveParameters.ReadNumberOrZero<ushort>("RTClass") == (ushort)RT_Class.RT_CLASS_3;
            SlaveData.Read(slaveParameters, slave.slaveParams);
            slave.slaveParams.vendorID = (uint)NumberOf(parameters, ProfinetMasterConstants.PARAMETERVENDORID);
            slave.slaveParams.deviceID = (uint)NumberOf(parameters, ProfinetMasterConstants.PARAMETERDEVICEID);
            slave.internalSubmodules.Add(new Submodule { subslotNumber = 1, ioData = slave.ioData });
            foreach (Guid child in ChildDevices(projectHandle, objectGuid))
                AddModules(slave, projectHandle, child, exclude, null);
            var slaveLimits = new DeviceEditor.Util.ParameterSetAdapter(parameters).ReadStruct(Parameters.SlaveParameters.Id);
            slave.slaveParams.MaxInputLength = Limit(slaveLimits, "MaxInputLength", 1440);
            slave.slaveParams.MaxOutputLength = Limit(slaveLimits, "MaxOutputLength", 1440);
            slave.slaveParams.MaxDataLength = Limit(slaveLimits, "MaxDataLength", 2880);
            return slave;
        }

        /// <summary>The number of the parameter (decimal or IEC 16#), 0 when the set has none.</summary>
        internal static ulong NumberOf(IParameterSet parameters, long id)
        {
            string text = TextOf(parameters, id);
            if (string.IsNullOrEmpty(text))
                return 0;
            text = text.Replace("_", string.Empty);
            if (text.StartsWith("16#"))
                return Convert.ToUInt64(text.Substring(3), 16);
            return ulong.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The IP address of the parameter (0.0.0.0 when it has none).</summary>
        static byte[] IPOf(IParameterSet parameters, long id)
        {
            return Util.IPTool.ParseIP(TextOf(parameters, id)) ?? new byte[4];
        }

        /// <summary>The value of the parameter without string quotes, null when the set has none.</summary>
        internal static string TextOf(IParameterSet parameters, long id)
        {
            if (parameters == null || !parameters.Contains(id))
                return null;
            return parameters.GetParameter(id).Value?.Trim('\'');
        }

        /// <summary>The member of the device's limits (0 or absent: the PROFINET limit <paramref name="fallback"/>).</summary>
        static int Limit(DeviceEditor.Util.StructParameter limits, string member, int fallback)
        {
            int value = limits.Exists ? limits.ReadNumberOrZero<int>(member) : 0;
            return value > 0 ? value : fallback;
        }

        /// <summary>
        /// The devices below a device are its modules (in slot order), those below a module its submodules (to any depth);
        /// <see cref="SlaveConfig.modules"/> lists all of them. A module's own channels are its internal submodule.
        /// </summary>
        static void AddModules(SlaveConfig slave, int projectHandle, Guid objectGuid, bool parentExcluded, ModuleConfig parentModule)
        {
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
            var device = mo.Object as IDeviceObject;
            if (device == null)
                return;
            bool exclude = parentExcluded || device.Exclude;
            var module = new ModuleConfig { guid = objectGuid, deviceName = mo.Name, exclude = exclude, ioData = IOData(device), projectHandle = projectHandle, deviceID = device.DeviceIdentification };
            slave.modules.Add(module);
            if (parentModule == null)
            {
                module.module.slotNumber = (ushort)(slave.moduleDevices.Count + 1);
                if (module.ioData.inputLen + module.ioData.outputLen > 0)
                    module.internalSubmodules.Add(new Submodule { subslotNumber = 1, ioData = module.ioData });
                slave.moduleDevices.Add(module);
            }
            else
            {
                var submodule = new Submodule { subslotNumber = (ushort)(parentModule.internalSubmodules.Count + parentModule.submoduleDevices.Count + 1), ioData = module.ioData };
                parentModule.submoduleDevices.Add(new SubmoduleConfig { guid = objectGuid, exclude = exclude, enabled = !exclude, submodule = submodule });
            }
            foreach (Guid child in ChildDevices(projectHandle, objectGuid))
                AddModules(slave, projectHandle, child, exclude, parentModule ?? module);
        }

        internal static IEnumerable<Guid> ChildDevices(int projectHandle, Guid objectGuid)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            foreach (Guid child in mos.SubObjectGuids)
            {
                if (typeof(IDeviceObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, child).ObjectType))
                    yield return child;
            }
        }

        /// <summary>The station name parameter of the connector, or <paramref name="fallback"/> when it has none.</summary>
        static string StationNameOf(IDeviceObject device, int moduleType, string fallback)
        {
            string value = TextOf(ConfigController.FindConnector(device, moduleType)?.HostParameterSet, ProfinetMasterConstants.PARAMETERSTATIONNAME);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        /// <summary>
        /// The cyclic data of one device or module (one submodule): the bytes of its input and output channels, and one
        /// status byte each way for each direction it has data in (the provider status with the data, the consumer
        /// status against it).
        /// </summary>
        static ConfigManager.IODataLen IOData(IDeviceObject device)
        {
            long inBits = 0, outBits = 0;
            if (device.Connectors != null)
            {
                foreach (IConnector connector in device.Connectors)
                {
                    if (connector.HostParameterSet == null)
                        continue;
                    foreach (IParameter parameter in connector.HostParameterSet)
                    {
                        long bits = BitSize(parameter);
                        if (parameter.ChannelType == ChannelType.Input)
                            inBits += bits;
                        else if (parameter.ChannelType == ChannelType.Output)
                            outBits += bits;
                    }
                }
            }
            var len = new ConfigManager.IODataLen();
            if (inBits > 0)
            {
                len.inIOxS++;
                len.outIOxS++;
            }
            if (outBits > 0)
            {
                len.outIOxS++;
                len.inIOxS++;
            }
            len.inputLen = (int)((inBits + 7) / 8) + len.inIOxS;
            len.outputLen = (int)((outBits + 7) / 8) + len.outIOxS;
            return len;
        }
        /// <summary>
        /// The size in bits of a channel: the element's own size where it tells it, else that of its IEC elementary type, or
        /// the sum of its members.
        /// </summary>
        static long BitSize(IDataElement element)
        {
            if (element is IDataElement4 sized)
                return sized.GetBitSize();
            if (element.HasSubElements)
            {
                long bits = 0;
                foreach (IDataElement member in element.SubElements)
                    bits += BitSize(member);
                return bits;
            }
            string type = (element as IDataElement2)?.BaseType ?? string.Empty;
            int colon = type.LastIndexOf(':');
            switch (type.Substring(colon + 1).ToUpperInvariant())
            {
                case "BIT": case "BOOL": return 1;
                case "BYTE": case "SINT": case "USINT": return 8;
                case "WORD": case "INT": case "UINT": return 16;
                case "DWORD": case "DINT": case "UDINT": case "REAL": return 32;
                case "LWORD": case "LINT": case "ULINT": case "LREAL": return 64;
                default: return 0;
            }
        }
    }

    /// <summary>Options of a controller.</summary>
    internal class ConfigOptions
    {
        /// <summary>Whether the controller's own IP parameters are edited on its page (the bus cycle is then not checked).</summary>
        public bool ShowControllerIPParameterEditor;
    }

    /// <summary>A device or module of a configuration.</summary>
    internal class PNDevice
    {
        public Guid guid;
        public string deviceName;
        public bool exclude;
        internal ConfigManager.IODataLen ioData;
        public int projectHandle;
        /// <summary>The identification of the device's description.</summary>
        public Core.Device.IDeviceIdentification deviceID;
        /// <summary>The interfaces with their ports (see <see cref="PDevConfig"/>).</summary>
        public List<PDevConfig> pdevs = new List<PDevConfig>();
        /// <summary>Whether the device communicates in RT class 3 (IRT): the RTClass member of its parameters (1024) is 3.</summary>
        public bool IsIRT;

        /// <summary>The device's PROFINET station name (a module: its name).</summary>
        public virtual string StationName
        {
            get { return deviceName; }
        }
    }
}

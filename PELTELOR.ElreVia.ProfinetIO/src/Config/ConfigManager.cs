// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (loads and writes the
// configuration of controllers and devices in the project).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    internal class ConfigManager
    {
        /// <summary>
        /// Lengths in bytes of the cyclic data of one direction each; the lengths include the status bytes (IOxS) counted
        /// apart in <see cref="inIOxS"/> and <see cref="outIOxS"/>.
        /// </summary>
        internal struct IODataLen
        {
            public int inputLen;
            public int outputLen;
            public int inIOxS;
            public int outIOxS;

            public static IODataLen operator +(IODataLen a, IODataLen b)
            {
                return new IODataLen
                {
                    inputLen = a.inputLen + b.inputLen,
                    outputLen = a.outputLen + b.outputLen,
                    inIOxS = a.inIOxS + b.inIOxS,
                    outIOxS = a.outIOxS + b.outIOxS
                };
            }
        }

        /// <summary>The cyclic data of the submodules together.</summary>
        internal IODataLen GetIODataLen(List<Submodule> submodules)
        {
            var len = new IODataLen();
            foreach (Submodule submodule in submodules)
                len += submodule.ioData;
            return len;
        }

        /// <summary>The device of a device manager info: the device itself, or the device of an explicit connector.</summary>
        static IDeviceObject DeviceOf(IDeviceManagerInfo info)
        {
            if (info.IsExplicitConnector)
                return ((IConnector)info.Object).GetDeviceObject();
            return info.Object as IDeviceObject;
        }

        /// <summary>The devices of the controller.</summary>
        internal List<SlaveConfig> LoadSlaves(IDeviceManagerInfo masterInfo)
        {
            IDeviceObject master = DeviceOf(masterInfo);
            IMetaObject mo = master.MetaObject;
            return PNIOConfig.Read(mo.ProjectHandle, mo, master).slaveDevices;
        }

        /// <summary>The controller's settings: station name, IP address, the devices' subnet mask, ident numbers in scans.</summary>
        internal MasterConfig LoadMasterConfig(IDeviceManagerInfo masterInfo)
        {
            IDeviceObject master = DeviceOf(masterInfo);
            IParameterSet parameters = ConfigController.FindConnector(master, ProfinetModuleTypes.Controller)?.HostParameterSet;
            var config = new MasterConfig();
            config.StationName = PNIOConfig.TextOf(parameters, ProfinetMasterConstants.PARAMETERSTATIONNAME) ?? master.MetaObject.Name;
            config.IPAddress = IPTool.ParseIP(PNIOConfig.TextOf(parameters, ProfinetMasterConstants.PARAMETERIPADDRESS)) ?? new byte[4];
            config.DefaultSlaveSubnetMask = IPTool.ParseIP(PNIOConfig.TextOf(parameters, ProfinetMasterConstants.PARAMETERDEFAULTNETMASK)) ?? new byte[4];
            string identNr = PNIOConfig.TextOf(parameters, ProfinetMasterConstants.ScanModuleIdentNrSupported);
            config.ScanModuleIdentNrSupported = string.Equals(identNr, "TRUE", StringComparison.OrdinalIgnoreCase) || identNr == "1";
            return config;
        }

        /// <summary>The configuration of the device, null when it is no PROFINET device.</summary>
        internal SlaveConfig LoadSlaveConfig(IDeviceManagerInfo slaveInfo)
        {
            IDeviceObject device = slaveInfo.IsDevice ? slaveInfo.Object as IDeviceObject : null;
            if (device == null || ConfigController.FindConnector(device, ProfinetModuleTypes.Device) == null)
                return null;
            IMetaObject mo = device.MetaObject;
            return PNIOConfig.ReadSlave(mo.ProjectHandle, mo, device, device.Exclude);
        }

        /// <summary>The controller above the device (the nearest device with a PROFINET controller connector), null for none.</summary>
        internal IDeviceManagerInfo GetMasterForSlave(int projectHandle, Guid slaveGuid)
        {
            Guid guid = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, slaveGuid).ParentObjectGuid;
            while (guid != Guid.Empty)
            {
                var device = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid).Object as IDeviceObject;
                if (device != null && ConfigController.FindConnector(device, ProfinetModuleTypes.Controller) != null)
                    return APEnvironment.DeviceMgr.CreateInfo(projectHandle, guid);
                guid = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid).ParentObjectGuid;
            }
            return null;
        }

        /// <summary>Writes the identity the station reported (station name, IP address, subnet mask) into the device.</summary>
        internal void InitSlaveIdentification(int projectHandle, Guid guid, PNScanInfo scanInfo)
        {
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, guid);
            try
            {
                IParameterSet parameters = ConfigController.FindConnector((IDeviceObject)mo.Object, ProfinetModuleTypes.Device).HostParameterSet;
                Write(parameters, ProfinetMasterConstants.PARAMETERSTATIONNAME, "StationName", scanInfo.StationName);
                Write(parameters, ProfinetMasterConstants.PARAMETERIPADDRESS, "IPAddress", FormatUtil.CreateIP(scanInfo.IPAddress));
                Write(parameters, ProfinetMasterConstants.PARAMETERNETMASK, "SubnetMask", FormatUtil.CreateIP(scanInfo.SubnetMask));
            }
            finally
            {
                APEnvironment.ObjectMgr.SetObject(mo, true, null);
            }
        }

        /// <summary>
        /// Writes the neighbour of the port of the controller or device <paramref name="guid"/> (an empty station: none) into
        /// the project (<paramref name="portData"/>, read before, stays as it was read); the line delay stays as configured when none is given, and goes with
        /// the neighbour. False when the device has no PROFINET connector or no configuration of that port.
        /// </summary>
        internal bool UpdatePortConfig(int projectHandle, Guid guid, PortData portData, string peerStationName, ushort peerPortNr, uint? lineDelay)
        {
            IObjectManager objectMgr = APEnvironment.ObjectMgr;
            if (!objectMgr.ExistsObject(projectHandle, guid))
                return false;
            IMetaObject mo = objectMgr.GetObjectToModify(projectHandle, guid);
            bool written = false;
            try
            {
                var device = (IDeviceObject)mo.Object;
                IConnector con = ConfigController.FindConnector(device, ProfinetModuleTypes.Controller) ?? ConfigController.FindConnector(device, ProfinetModuleTypes.Device);
                if (con == null || !con.HostParameterSet.Contains(PDevConfig.PortConfigId(portData.portSubmoduleNr)))
                    return false;
                PeerPortConfig old = PDevConfig.ReadPortConfig(portData.portSubmoduleNr, new DeviceEditor.Util.ParameterSetAdapter(con.HostParameterSet)) ?? new PeerPortConfig();
                bool none = string.IsNullOrEmpty(peerStationName);
                var peer = new PeerPortConfig
                {
                    StationName = peerStationName ?? string.Empty,
                    portNr = none ? (ushort)0 : peerPortNr,
                    CableDelay = none ? 0 : (lineDelay ?? old.CableDelay),
                    MAUType = none ? (ushort)0 : old.MAUType
                };
                SubModuleData2.UpdatePortConfig(con, portData.portSubmoduleNr, peer.StationName, peer.portNr, peer.CableDelay, peer.MAUType);
                written = true;
                return true;
            }
            finally
            {
                objectMgr.SetObject(mo, written, null);
            }
        }

        static void Write(IParameterSet parameters, long id, string name, string value)
        {
            IParameter parameter = parameters.Contains(id)
                ? parameters.GetParameter(id)
                : parameters.AddParameter(id, name, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:STRING");
            parameter.Value = value;
        }
    }
}

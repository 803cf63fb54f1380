// Stand-in of the host (IDE core) type EthercatService: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>The EtherCAT fieldbus plug-in's access to the slaves of a master on a controller.</summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{5A0D3C77-2E41-4B8F-9C3D-6F1E2B7A9D40}")]
    public class EthercatService : PELTELOR.ElreVia.DeviceEditorEthercat.IEtherCATServices2
    {
        /// <summary>The services' read: without an online device, the one of the master's object is used.</summary>
        bool PELTELOR.ElreVia.DeviceEditorEthercat.IEtherCATServices2.ReadMemory(IOnlineDevice onlineDevice, Guid masterGuid, ushort usAddress,
            bool bUseAutoincrementAddress, bool bUseBroadCast, ushort usMemOffset, int iSize, out ushort usWorkingCounter, out byte[] byData)
        {
            if (onlineDevice == null)
                onlineDevice = PELTELOR.ElreVia.Core.SystemInstances.OnlineMgr.GetOnlineDevice(masterGuid);
            return ReadMemory(onlineDevice, masterGuid, usAddress, bUseAutoincrementAddress, bUseBroadCast, usMemOffset, iSize, out usWorkingCounter, out byData);
        }

        /// <summary>
        /// Writes the alias through the master's controller: the device must be connected; the stand-in has no EtherCAT master,
        /// so a connected device gives NotSupportedException.
        /// </summary>
        public bool SendAliasAddressService(IOnlineDevice onlineDevice, Guid masterGuid, ushort usAddress, bool bUseAutoincrementAddress, ushort usAlias)
        {
            if (onlineDevice == null)
                onlineDevice = PELTELOR.ElreVia.Core.SystemInstances.OnlineMgr.GetOnlineDevice(masterGuid);
            if (onlineDevice == null)
                throw new ArgumentNullException("onlineDevice");
            if (!onlineDevice.IsConnected)
                throw new DeviceNotConnectedException();
            throw new NotSupportedException("The stand-in has no EtherCAT master.");
        }

        /// <summary>
        /// Reads <paramref name="iSize"/> bytes of a slave's memory. The device must be connected;
        /// the stand-in has no EtherCAT master, so a connected device gives NotSupportedException.
        /// </summary>
        public bool ReadMemory(IOnlineDevice onlineDevice, Guid masterGuid, ushort usAddress, bool bUseAutoincrementAddress,
            bool bUseBroadCast, ushort usMemOffset, int iSize, out ushort usWorkingCounter, out byte[] byData)
        {
            if (onlineDevice == null)
                throw new ArgumentNullException("onlineDevice");
            if (!onlineDevice.IsConnected)
                throw new DeviceNotConnectedException();
            throw new NotSupportedException("The stand-in has no EtherCAT master.");
        }
    }
}

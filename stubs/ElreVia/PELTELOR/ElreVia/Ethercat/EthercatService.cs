// Stand-in of the host (IDE core) type EthercatService: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>The EtherCAT fieldbus plug-in's access to the slaves of a master on a controller.</summary>
    public class EthercatService
    {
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

// Stand-in of the host (IDE core) type IEtherCATServices2: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
    /// <summary>The EtherCAT services of the fieldbus plug-in (a system instance).</summary>
    public interface IEtherCATServices2
    {
        /// <summary>
        /// Reads bytes of a slave's memory through the master (onlineDevice null: the online device of the master's
        /// controller); true when the slave answered.
        /// </summary>
        bool ReadMemory(IOnlineDevice onlineDevice, Guid masterGuid, ushort usAddress, bool bUseAutoincrementAddress,
            bool bUseBroadCast, ushort usMemOffset, int iSize, out ushort usWorkingCounter, out byte[] byData);

        /// <summary>
        /// Writes the station alias to the EEPROM of the slave at the address through the master (onlineDevice null: the online
        /// device of the master's controller); true when the slave took it.
        /// </summary>
        bool SendAliasAddressService(IOnlineDevice onlineDevice, Guid masterGuid, ushort usAddress, bool bUseAutoincrementAddress, ushort usAlias);
    }
}

/*
 * Syncs station ids for a fieldbus, or for one Ethernet adapter using an address byte array.
 */
using System;

namespace PelreLin.FenlaRex.Core.Interface
{
    public interface IStationIdParamsSynchronizer
    {
        void SyncStationId(Guid fieldbusId);
        void SyncEthernetAdapterStationId(Guid objectGuid, byte[] address);
    }
}

/*
 * Archive of a slave adapter bridge that refers to its master adapter and to its paired nodes by
 * GUID, and converts back to a slave adapter.
 */
using PelreLin.FenlaRex.Devices.Interface;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface ISlaveBridgeArchive : IBridgeArchive, IDeltaArchive
    {
        Guid MasterAdapterGuid { get; set; }
        List<Guid> PairNodeGuidList { get; set; }
        ISlaveBridgeArchive ConvertFrom(ISlaveAdapter slave);
        ISlaveAdapter ConvertTo();
    }
}

/*
 * Archive of a port that names its bridges by GUID and converts back to any port type that has a
 * parameterless constructor.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.Devices.Interface;
using System;

namespace PelreLin.FenlaRex.Core.Interface.Archive
{
    public interface IPortArchive : IDeltaArchive
    {
        List<Guid> BridgeGuidList { get; set; }
        IPortArchive ConvertFrom(IPort port);
        T ConvertTo<T>() where T: IPort, new();
    }
}

// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Finds the EtherCAT master connector above a slave.</summary>
    public interface IECATSlaveConnectorHelper
    {
        IConnector GetConnectorECATMaster(IConnector connector);
        IConnector GetConnectorMaster(Guid guidObject, int nProjectHandle);
    }
}

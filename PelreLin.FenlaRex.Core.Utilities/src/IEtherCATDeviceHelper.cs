// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using System;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>EtherCAT slave helpers: master connector and automatic address.</summary>
    public interface IEtherCATDeviceHelper : IECATSlaveConnectorHelper
    {
        int CalculateAutoAddress(Guid guidObject, int nProjectHandle);
    }
}

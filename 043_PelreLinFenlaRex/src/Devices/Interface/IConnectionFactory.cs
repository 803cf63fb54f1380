/*
 * Declares one factory method that builds a connection from a device Guid, a port number, a bus
 * type and a fieldbus Guid.
 */
using System;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// Connection factory.
    /// </summary>
    public interface IConnectionFactory
    {
        IConnection Create(Guid deviceGuid, int portId, FBusType fieldbusType, Guid fieldbusGuid);
    }
}

/*
 * Declares one factory method that builds a fieldbus from a unique name, a bus type and a Guid.
 */
using System;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// Fieldbus factory.
    /// </summary>
    public interface IFieldbusFactory
    {
        IFieldbus Create(string uniqueName, FBusType type, Guid fieldbusGuid);
    }
}

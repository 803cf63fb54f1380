/*
 * Declares creation of a port from a number, a port type, a bus type and a Guid. The derived
 * interface adds a lookup of the default port type for each bus type.
 */
using System;

using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// Port factory.
    /// </summary>
    public interface IPortFactory
    {
        IPort Create(int id, PortType type, FBusType fieldbusType, Guid portId);
    }

    /// <summary>
    /// Port factory 2.
    /// </summary>
    public interface IPortFactory2 : IPortFactory
    {
        PortType GetDefaultPortType(FBusType busType);
    }
}

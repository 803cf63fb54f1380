/*
 * Declares the contract for one node of the device tree. It covers identification, display data, a
 * parent Guid, the device's ports and the connections attached to them, and a search by Guid.
 * Several port queries take a bus type as well as a port number.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// Device interface. Device represent an actual device in the physical
    /// device.
    /// </summary>
    public interface IDevice : IDeltaObject, ICloneable
    {
        #region interface methods
        /// <summary>
        /// This returns IDevice instead of ICloneable's object, so an implementing class supplies
        /// one Clone explicitly.
        /// </summary>
        IDevice Clone();
        #endregion

        #region interface properties
        IDiaDeviceIdentification Id { get; set; }
        string Annotation { get; set; }
        string DisplayName { get; set; }
        int Position { get; set; }
        Guid ParentId { get; set; }
        /// <summary>
        /// Connections and OriginalPorts are get-only, so callers change their contents or use
        /// AddConnection, RemoveConnection and AddPort, but cannot replace the lists.
        /// </summary>
        List<IConnection> Connections { get; }
        List<IPort> OriginalPorts { get; }
        #endregion

        #region interface methods
        IConnection GetConnection(int portId);
        void AddConnection(IConnection connection);
        bool RemoveConnection(IConnection connection);
        List<IPort> GetPorts();
        List<IPort> GetInUsePorts(FBusType busType);
        IPort GetPort(int portId);
        IPort GetPort(int portId, FBusType busType);
        bool IsOverlapPort(int portId, FBusType busType);
        void AddPort(IPort port);
        bool IsPortInUse(int portId);
        void SetDisplayName(string name);
        void UpdateDevice(IDiaDeviceIdentification id);
        IPort GetUnusedPort(FBusType fbType);
        void Cleanup();
        IDevice FindDevice(Guid objectGuid);
        #endregion
    }
}

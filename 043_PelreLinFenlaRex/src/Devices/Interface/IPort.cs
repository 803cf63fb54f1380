using System;

using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// Port interface. This interface represent physical ports in a device.
    /// </summary>
    public interface IPort : IDeltaObject
    {
        #region interface properties
        PortType Type { get; set; }
        /// <summary>
        /// The fieldbus and PortType are separate: one physical type can serve different buses.
        /// </summary>
        FBusType Fieldbus { get; set; }
        int PortId { get; set; }
        string IPAddress { get; set; }
        string StationInfo { get; set; }
        string StationSubInfo { get; set; }
        // Specify that a port as a master port.
        bool IsMaster { get; set; }
        // Tell which device connected to this port.
        IConnection Connection { get; set; }
        /// <summary>
        /// Marks ports that belong to the device itself.
        /// </summary>
        bool IsBuiltin { get; set; }
        /// <summary>
        /// A port sharing the same physical connector on another bus; GetOverlapPort picks it out
        /// by bus type.
        /// </summary>
        IPort OverlapPort { get; set; }
        #endregion

        #region interface methods
        IPort Clone();
        IPort GetOverlapPort(FBusType fbType);
        #endregion
    }
}

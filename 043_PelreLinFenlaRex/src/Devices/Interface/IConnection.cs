using System;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// Connection interface, it is used to communicate between
    /// the host and its descendants.
    /// </summary>
    public interface IConnection : IDeltaObject
    {
        #region interface properties
        Guid DeviceId { get; set; }
        int PortId { get; set; }
        Guid FieldbusId { get; set; }
        string FieldbusUniqueName { get; set; }
        /// <summary>
        /// Read-only, so it is set at creation, as in IConnectionFactory.Create.
        /// </summary>
        FBusType FieldbusType { get; }
        /// <summary>
        /// Adapter holding the master and slave links of this connection; replaced only through
        /// UpdateAdapter.
        /// </summary>
        IAdapter Adapter { get; }
        bool MarkAsMaster { get; }
        #endregion

        #region interface methods
        void UpdateAdapter(IAdapter adapter);
        IConnection Clone();
        #endregion
    }
}

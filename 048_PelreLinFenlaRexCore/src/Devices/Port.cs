/*
 * Represents a device port: its number, physical type, fieldbus flags, addressing strings, master
 * flag and optional connection. Equals and GetHashCode use InstanceId alone. Ports may be chained
 * through OverlapPort, and GetOverlapPort walks that chain to find one serving a given bus. The
 * copy constructor and Clone both give the new port a fresh InstanceId, so a copy never equals its
 * source. Clone also clones the connection, while the copy constructor leaves it null.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Devices
{
    [TypeGuid("{A0D65FB4-7DAD-4035-88F4-DFF2E8FC196B}")]
    [StorageVersion("1.0.0.1")]
    public class Port : GenericObject2, IPort
    {
        #region member variables

        [DefaultSerialization("Connection"), StorageVersion("1.0.0.1")] protected IConnection _connection;

        #endregion

        #region properties

        [DefaultSerialization("PortId"), StorageVersion("1.0.0.1")]
        public int PortId { get; set; }

        [DefaultSerialization("InstanceId"), StorageVersion("1.0.0.1")]
        public Guid InstanceId { get; set; }

        [DefaultSerialization("PortType"), StorageVersion("1.0.0.1")]
        public PortType Type { get; set; }

        [DefaultSerialization("FieldbusType"), StorageVersion("1.0.0.1")]
        public FBusType Fieldbus { get; set; }

        [DefaultSerialization("IPAddress"), StorageVersion("1.0.0.1")]
        public string IPAddress { get; set; }

        [DefaultSerialization("StationInfo"), StorageVersion("1.0.0.1")]
        public string StationInfo { get; set; }

        [DefaultSerialization("StationSubInfo"), StorageVersion("1.0.0.1")]
        public string StationSubInfo { get; set; }

        [DefaultSerialization("IsMaster"), StorageVersion("1.0.0.1")]
        public bool IsMaster { get; set; }

    public IConnection Connection
    {
        get { return _connection; }
        set { _connection = value; }
    }

        /// <summary>
        /// 是否出厂自带的设备附件
        /// </summary>
        public bool IsBuiltin { get; set; }

        /// <summary>
        /// 自动重叠端口列表
        /// </summary>
        public IPort OverlapPort { get; set; }

    public IPort GetOverlapPort(FBusType fbType)
    {
        // Starts at OverlapPort, not at this port, and returns the first port whose Fieldbus
        // shares any flag bit with fbType. For example, asking for EtherCAT on a chain of LAN then
        // EtherCAT returns the second port; null comes back when none match.
        for (var port = OverlapPort; port != null; port = port.OverlapPort)
        {
            if ((port.Fieldbus & fbType) != 0) return port;
        }

        return null;
    }

        #endregion

        #region Constructors
        public Port()
        {
        }

        public Port(int id, PortType portType, FBusType fieldbusType, Guid portId)
        {
            PortId = id;
            Type = portType;
            Fieldbus = fieldbusType;
            // An empty Guid is replaced with a new one; the strings start empty rather than null,
            // and IsMaster stays false.
            InstanceId = (portId != Guid.Empty) ? portId : Guid.NewGuid();
            IPAddress = string.Empty;
            StationInfo = string.Empty;
            StationSubInfo = string.Empty;
            IsBuiltin = false;
            OverlapPort = null;
        }

        public Port(IPort src)
        {
            if (src == null)
            {
                throw new ArgumentNullException("src");
            }
            PortId = src.PortId;
            // Unlike the Fieldbus copy constructor, the source Guid is not carried over.
            InstanceId = Guid.NewGuid();
            Type = src.Type;
            Fieldbus = src.Fieldbus;
            IPAddress = src.IPAddress;
            StationInfo = src.StationInfo;
            StationSubInfo = src.StationSubInfo;
            IsMaster = src.IsMaster;
            IsBuiltin = src.IsBuiltin;
            // The overlap chain is shared by reference, not copied.
            OverlapPort = src.OverlapPort;
        }
        #endregion

        #region override methods

        public override bool Equals(object obj)
        {
            var src = obj as Port;

            if (src == null)
            {
                return false;
            }

            return (InstanceId == src.InstanceId) ? true : false;
        }

        public override int GetHashCode()
        {
            return InstanceId.GetHashCode();
        }

        public IPort Clone()
        {
            // MemberwiseClone copies every field, including the OverlapPort reference; a null
            // Connection stays null.
            var obj = MemberwiseClone() as Port;
            obj.InstanceId = Guid.NewGuid();
            obj.Connection = this.Connection?.Clone();
            return obj;
        }
        #endregion
    }
}

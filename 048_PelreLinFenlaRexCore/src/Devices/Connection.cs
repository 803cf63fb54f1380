using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Devices
{
    /// <summary>
    /// Persisted link between one port of a device and a fieldbus, carrying the adapter on that
    /// link; identity is InstanceId, not the endpoints.
    /// </summary>
    [StorageVersion("1.0.0.1")]
    [TypeGuid("{FA0C6A5F-5C9E-4AA4-817A-1F171DE44DB8}")]
    public class Connection : GenericObject2, IConnection
    {
        #region Initialization

        /// <summary>
        /// A constructor for old object which was serialized by session/xml file.
        /// Note: Each attribute when it declare as property must have a public or protected default serialization access level,
        /// or DIAS object manager will not serialize it.
        /// </summary>
        public Connection()
        { }
        
        /// <summary>
        /// The constructor is used to the object that didn't serialized before.
        /// </summary>
        /// <param name="deviceGuid">The device GUID.</param>
        /// <param name="portId">The port id.</param>
        /// <param name="fieldbusType">Type of the field bus.</param>
        /// <param name="fieldbusGuid">The fieldbus GUID.</param>
        public Connection(Guid deviceGuid, int portId, FBusType fieldbusType, Guid fieldbusGuid)
        {
            DeviceId = deviceGuid;
            PortId = portId;
            FieldbusType = fieldbusType;
            FieldbusId = fieldbusGuid;
            FieldbusUniqueName = string.Empty;
            Adapter = new Adapter();
            // Each new connection gets its own identity; Equals and GetHashCode rely on it.
            InstanceId = Guid.NewGuid();
        }
        

        /// <summary>
        /// The connection copy constructor for "Copy" / "Paste" operation.
        /// </summary>
        /// <param name="src"></param>
        public Connection(Connection src)
        {
            if (src == null)
            {
                throw new ArgumentException(nameof(src));
            }
            else
            {
                DeviceId = src.DeviceId;
                PortId = src.PortId;
                FieldbusId = src.FieldbusId;
                FieldbusUniqueName = src.FieldbusUniqueName;
                // Unlike Clone(), this keeps the source InstanceId, so the copy compares equal to
                // the source and hashes the same.
                InstanceId = src.InstanceId;
                FieldbusType = src.FieldbusType;
                // When the source has no adapter, Adapter stays null here, unlike the
                // parameterized constructor which always creates one.
                if (src.Adapter != null)
                {
                    //deep copy since we are cloning
                    Adapter = src.Adapter.Clone();
                }
            }
        }
        #endregion

        #region Serialization properties

        /// <summary>
        /// The device GUID.
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerializationAttribute("DeviceId")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        public Guid DeviceId { get; set; }

        [StorageVersion("1.0.0.1")]
        [DefaultSerializationAttribute("PortId")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        public int PortId { get; set; }

        /// <summary>
        /// The fieldbus GUID.
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerializationAttribute("FieldbusId")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        public Guid FieldbusId { get; set; }

        /// <summary>
        /// The fieldbus unique only in DIAStudio.
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerializationAttribute("FieldbusUniqueName")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        public string FieldbusUniqueName { get; set; }       

        /// <summary>
        /// The instance GUID.
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerializationAttribute("ConnectionGuid")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        public Guid InstanceId { get; set; }

        /// <summary>
        /// The field bus type of previous fieldbus instance.
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerializationAttribute("FieldbusType")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        public FBusType FieldbusType { get; private set; }

        /// <summary>
        /// Gets the adapter of the connection.
        /// </summary>
        [StorageVersion("1.0.0.1")]
        [DefaultSerializationAttribute("Adapter")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        public IAdapter Adapter { get; private set; }

        /// <summary>
        /// True only when an adapter exists and lists at least one master adapter; a null adapter
        /// reads as not master.
        /// </summary>
        public bool MarkAsMaster
        {
            get
            {
                if (this.Adapter == null)
                {
                    return false;
                }

                return this.Adapter.MasterAdapters.Count > 0;
            }
        }
        #endregion

        /// <summary>
        /// Two connections are equal when their InstanceId matches, even if device, port or
        /// fieldbus differ; GetHashCode must stay in step with this.
        /// </summary>
        public override bool Equals(object obj)
        {
            Connection p = obj as Connection;
            if (p == null)
                return false;
            if (InstanceId == p.InstanceId)
                return true;
            return false;
        }

        public IConnection Clone()
        {
            // MemberwiseClone copies every field, so InstanceId and Adapter are replaced below to
            // keep the clone from sharing identity or adapter state with the source.
            Connection clone = (Connection)this.MemberwiseClone();
            // A fresh id keeps the clone unequal to its source under Equals and GetHashCode.
            clone.InstanceId = Guid.NewGuid();
            clone.Adapter = Adapter?.Clone();
            return clone;
        }

        public override int GetHashCode()
        {
            return InstanceId.GetHashCode();
        }

        /// <summary>
        /// Update the adapter instance with the given adatper.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public void UpdateAdapter(IAdapter adapter)
        {
            // The caller's adapter is cloned so later changes to it do not reach this connection;
            // a null argument throws here.
            this.Adapter = adapter.Clone();
        }
        
        /// <summary>
        /// Sets the type of the fieldbus.
        /// </summary>
        /// <param name="type">The type.</param>
        public void SetFieldbusType(FBusType type)
        {
            FieldbusType = type;
        }
    }
}

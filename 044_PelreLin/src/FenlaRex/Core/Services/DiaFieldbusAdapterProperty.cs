/*
 * Describes a fieldbus adapter by its id, fieldbus type, node role, device series and compatible
 * version. It can also hold a list of sub-adapter descriptions. A new version can be applied
 * either by cloning into a new object or by changing this object in place.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Services
{
    internal class DiaFieldbusAdapterProperty : DiaPropertyBase, IDiaFieldbusAdapterProperty2, IDiaFieldbusAdapterProperty
    {
        public IDiaDeviceIdentification Id
        {
            get
            {
                return DeviceId;
            }
        }

        public FBusType FieldbusType { get; private set; }
        public FieldbusNodeRole NodeRole { get; private set; }
        public string DeviceSeries { get; private set; }
        public IList<IDiaFieldbusAdapterProperty2> SubAdapterPropertyList { get; private set; } = new List<IDiaFieldbusAdapterProperty2>();

        /// <summary>
        /// Creates a placeholder with unknown fieldbus type and role, an empty series and an empty
        /// compatible version.
        /// </summary>
        public DiaFieldbusAdapterProperty(IDiaDeviceIdentification id)
            : base(id, string.Empty)
        {
            FieldbusType = FBusType.UnKnown;
            NodeRole = FieldbusNodeRole.Unknown;
            DeviceSeries = string.Empty;
        }

        public DiaFieldbusAdapterProperty(FBusType fieldbusType, FieldbusNodeRole nodeRole, string deviceSeries,
            IDiaDeviceIdentification id, string stCompatibleVer)
            : base(id, stCompatibleVer)
        {
            this.FieldbusType = fieldbusType;
            this.NodeRole = nodeRole;
            this.DeviceSeries = deviceSeries;
        }

        public void SetFieldbusType(FBusType type)
        {
            FieldbusType = type;
        }

        /// <summary>
        /// Produces a new adapter with a new id, but the clone reuses the same
        /// SubAdapterPropertyList instance, so adding a sub-adapter to either object shows up in
        /// both.
        /// </summary>
        public DiaFieldbusAdapterProperty CloneWithVersion(string version)
        {
            IDiaDeviceIdentification id = this.DeviceId.Clone(version);
            return new DiaFieldbusAdapterProperty(this.FieldbusType, this.NodeRole, this.DeviceSeries, id, this.CompatibleVersion)
            {
                SubAdapterPropertyList = this.SubAdapterPropertyList
            };
        }

        /// <summary>
        /// Unlike CloneWithVersion, this replaces the id on this object itself, so anything holding
        /// this adapter sees the new version.
        /// </summary>
        public void UpdateVersion(string version)
        {
            this.DeviceId = this.DeviceId.Clone(version);
        }
    }
}

// Stand-in half of the host's device object plug-in (type Parameter): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A parameter of a device.</summary>
    internal class Parameter : IParameter
    {
        public Parameter(long lId, string stVisibleName, ChannelType channelType, DataElementBase dataElement)
        {
            Id = lId;
            VisibleName = stVisibleName;
            ChannelType = channelType;
            DataElementBase = dataElement;
        }

        public long Id { get; }

        public string VisibleName { get; }

        public ChannelType ChannelType { get; }

        public string Value { get; set; }

        public string DefaultValue { get; set; }

        public DataElementBase DataElementBase { get; }

        /// <summary>The stand-in's parameters are not structured.</summary>
        public bool HasSubElements
        {
            get { return false; }
        }

        public IDataElementCollection SubElements { get; } = new DataElementCollection();

        public IDataElement this[string stIdentifier]
        {
            get { return SubElements[stIdentifier]; }
        }

        public bool HasBaseType
        {
            get { return DataElementBase.HasIecType; }
        }

        internal AccessRight OnlineAccess { get; set; }

        internal AccessRight OfflineAccess { get; set; }

        public AccessRight GetAccessRight(bool bOnline)
        {
            return bOnline ? OnlineAccess : OfflineAccess;
        }

        /// <summary>A parameter of the stand-in device is written on download.</summary>
        public bool Download
        {
            get { return true; }
        }

        /// <summary>The path by which the parameter is reached symbolically.</summary>
        public string SymbolicAccess { get; set; }
    }
}

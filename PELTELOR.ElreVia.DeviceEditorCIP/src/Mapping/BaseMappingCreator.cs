// Written for this build: part of the EtherNet/IP (CIP) device editor's code that was not shipped with 022 (the base of the creators of an adapter's I/O channels).
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Mapping
{
    /// <summary>
    /// Makes the I/O channels of a connector's connections (parameters of its host parameter set). The direction of a
    /// channel follows from its id: inputs of connections from 0x10000, outputs from 0x20000; inputs of a module of the
    /// local adapter 10000..19999, outputs 20000..29999 (this build's own ranges).
    /// </summary>
    public abstract class BaseMappingCreator
    {
        protected BaseMappingCreator(IConnector connector)
        {
            Connector = connector;
        }

        public IConnector Connector { get; }

        /// <summary>Makes the channels of the connection; the counters give the next channel ids and move on with each channel made.</summary>
        public abstract void CreateMapping(EthernetIpConnection connection, ref long lLastInputChannel, ref long lLastOutputChannel);

        /// <summary>The direction of the channel of the id (Undefined outside the channel ranges).</summary>
        internal static ChannelType ChannelTypeOfId(long lChannelId)
        {
            if ((lChannelId >= 0x10000 && lChannelId < 0x20000) || (lChannelId >= 10000 && lChannelId < 20000))
                return ChannelType.Input;
            if ((lChannelId >= 0x20000 && lChannelId < 0x30000) || (lChannelId >= 20000 && lChannelId < 30000))
                return ChannelType.Output;
            return ChannelType.Undefined;
        }

        /// <summary>A channel of the type, name and direction (the parameter there is replaced), marked with the connection's number.</summary>
        protected IParameter AddParameter(long lParameterId, string stDataType, string stName, ChannelType channelType, AccessRight accessRight, EthernetIpConnection connection)
        {
            Connector.HostParameterSet.RemoveParameter(lParameterId);
            IParameter parameter = Connector.HostParameterSet.AddParameter(lParameterId, stName, accessRight, accessRight, channelType, stDataType);
            IParameter16 channel = parameter as IParameter16;
            if (channel != null && connection != null)
                channel.DriverSpecific = connection.ConnectionNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return parameter;
        }

        /// <summary>
        /// The channel of an assembly member (the parameter there is replaced): of the IEC type, named after the member,
        /// its direction by its id; marked with the member (so its state can be taken again); the user's state the member
        /// keeps (name, unit, description, comment, address, variables) is restored onto it.
        /// </summary>
        protected IParameter AddChannelMappingParameter(long lChannelId, string stIecType, EthernetIpConnection connection, AssemblyParameter assemblyParameter, IStringTable stringTable)
        {
            ChannelType channelType = ChannelTypeOfId(lChannelId);
            AccessRight onlineAccess = channelType == ChannelType.Output ? AccessRight.ReadWrite : AccessRight.Read;
            Connector.HostParameterSet.RemoveParameter(lChannelId);
            IParameter parameter = Connector.HostParameterSet.AddParameter(lChannelId, assemblyParameter.ParameterName, onlineAccess, AccessRight.Read, channelType, stIecType);
            IParameter16 channel = parameter as IParameter16;
            if (channel != null && assemblyParameter.MappingKey != null)
                channel.DriverSpecific = assemblyParameter.MappingKey;
            if (assemblyParameter.IoMapping != null && parameter is IDataElement)
            {
                if (stringTable == null)
                    stringTable = ((IParameterSet2)Connector.HostParameterSet).StringTable;
                assemblyParameter.IoMapping.RestoreChannel((IDataElement)parameter, stringTable);
            }
            return parameter;
        }
    }
}

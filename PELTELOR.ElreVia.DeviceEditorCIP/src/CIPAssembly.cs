// Written for this build: part of the EtherNet/IP (CIP) device editor's code that was not shipped with 022 (an assembly of an EDS file).
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.DeviceEditorCIP.Mapping;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// An assembly (a block of data of a connection): its key in the EDS file (AssemN, ProxyAssemN, ProxiedAssemN), its
    /// name, its instance (from its path, class 4) and its members in order.
    /// </summary>
    public class CIPAssembly
    {
        readonly List<AssemblyParameter> _parameters = new List<AssemblyParameter>();

        public CIPAssembly(string stKey)
        {
            Key = stKey ?? string.Empty;
            if (Key.StartsWith("ProxiedAssem", System.StringComparison.OrdinalIgnoreCase))
                Type = AssemblyType.ProxiedAssem;
            else if (Key.StartsWith("ProxyAssem", System.StringComparison.OrdinalIgnoreCase))
                Type = AssemblyType.ProxyAssem;
            else
                Type = AssemblyType.Assem;
        }

        /// <summary>The assembly's key in its EDS file.</summary>
        public string Key { get; }

        public string Name { get; set; } = string.Empty;

        public AssemblyType Type { get; }

        /// <summary>The instance of the assembly object (null when its path names none).</summary>
        public uint? AssemblyInstance { get; set; }

        /// <summary>The members, in their order in the assembly.</summary>
        public IList<AssemblyParameter> AssemblyParameters
        {
            get { return _parameters; }
        }

        /// <summary>Adds a member (it is marked with the assembly's key and its place, as its channel will be).</summary>
        public void AddParameter(AssemblyParameter parameter)
        {
            parameter.MappingKey = Key + "/" + _parameters.Count.ToString(CultureInfo.InvariantCulture);
            _parameters.Add(parameter);
        }

        /// <summary>
        /// Takes the user's state of the channels the members are mapped to now (their channels are marked with the member;
        /// the channels of a member's filling bytes follow it), so that a new mapping keeps it. Members without a channel
        /// keep none.
        /// </summary>
        public void ReloadIoMapping(IConnector connector)
        {
            IParameterSet parameterSet = connector == null ? null : connector.HostParameterSet;
            if (parameterSet == null)
                return;
            Dictionary<string, long> channels = new Dictionary<string, long>();
            foreach (IParameter parameter in parameterSet)
            {
                IParameter16 channel = parameter as IParameter16;
                if (channel != null && !string.IsNullOrEmpty(channel.DriverSpecific) && parameter.ChannelType != ChannelType.Undefined)
                    channels[channel.DriverSpecific] = parameter.Id;
            }
            foreach (AssemblyParameter member in _parameters)
            {
                long lChannelId;
                member.FillingBytesIoMapping.Clear();
                if (member.MappingKey == null || !channels.TryGetValue(member.MappingKey, out lChannelId))
                {
                    member.IoMapping = null;
                    continue;
                }
                member.IoMapping = IoChannelMetaInfo.LoadFromConfig(connector, lChannelId);
                int nFillingBytes = (member.AssemblyBitSize - member.DataSize * 8 + 7) / 8;
                for (int i = 0; i < nFillingBytes; i++)
                {
                    IoChannelMetaInfo filling = IoChannelMetaInfo.LoadFromConfig(connector, lChannelId + 1 + i);
                    if (filling != null)
                        member.FillingBytesIoMapping[i] = filling;
                }
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}

// Written for this build: part of the EtherNet/IP (CIP) device editor's code that was not shipped with 022 (a parameter, a member, of an assembly).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorCIP.Mapping;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// A member of an assembly: the parameter (name, help, CIP data type, data size in bytes, read-only) and the bits the
    /// assembly gives it (which may be more than its data: the rest are filling bytes). It keeps the user's state of its
    /// channel (and of its filling bytes) while the mapping is made anew.
    /// </summary>
    public class AssemblyParameter : ICloneable
    {
        /// <summary>The online parameter of a channel has the channel's id plus this (a remote connection's channel)...</summary>
        internal const long ONLINE_PARAM_OFFSET = 0x10000000;
        /// <summary>...or plus this (a channel of a module of the local adapter).</summary>
        internal const long LOCAL_ONLINE_PARAM_OFFSET = 0x30000000;
        /// <summary>The offline parameter of a channel has the channel's id plus this.</summary>
        internal const long OFFLINE_PARAM_OFFSET = 0x20000000;

        public AssemblyParameter(string stParameterName, CipDataType dataType, int nAssemblyBitSize)
        {
            ParameterName = stParameterName ?? string.Empty;
            Datatype = dataType;
            AssemblyBitSize = nAssemblyBitSize;
            DataSize = dataType.ByteSize();
        }

        public string ParameterName { get; }

        public CipDataType Datatype { get; }

        /// <summary>The bits the assembly gives the parameter.</summary>
        public int AssemblyBitSize { get; set; }

        /// <summary>The bytes of the parameter's data (its type's size unless the EDS file gives another).</summary>
        public int DataSize { get; set; }

        public string HelpString { get; set; } = string.Empty;

        public bool IsReadOnly { get; set; }

        /// <summary>The user's state of the parameter's channel, to restore when the channel is made anew (null: none).</summary>
        public IoChannelMetaInfo IoMapping { get; set; }

        /// <summary>The user's state of the channels of the parameter's filling bytes, by their place (from 0).</summary>
        public Dictionary<int, IoChannelMetaInfo> FillingBytesIoMapping { get; } = new Dictionary<int, IoChannelMetaInfo>();

        /// <summary>The assembly and place the parameter has in it ("key/index"; set by its assembly), which its channel is marked with.</summary>
        internal string MappingKey { get; set; }

        /// <summary>A copy (the I/O states are shared: they are replaced, not changed).</summary>
        public object Clone()
        {
            AssemblyParameter copy = (AssemblyParameter)MemberwiseClone();
            return copy;
        }

        /// <summary>The id of the online parameter of the channel (of a module of the local adapter when asked).</summary>
        public static long CalculateOnlineParamIdByChannelId(long lChannelId, bool bLocal = false)
        {
            return lChannelId + (bLocal ? LOCAL_ONLINE_PARAM_OFFSET : ONLINE_PARAM_OFFSET);
        }

        /// <summary>The id of the offline parameter of the channel.</summary>
        public static long CalculateOfflineParamIdByChannelId(long lChannelId)
        {
            return lChannelId + OFFLINE_PARAM_OFFSET;
        }
    }
}

using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorProfibus.Controls;
using PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter;

namespace PELTELOR.ElreVia.Safety.GSDConverter.Tests
{
    // GSD data of a slave as the PROFIBUS device import hands it to the converter.

    class GsdData : IGSDData
    {
        public ChannelInfo Channels = new ChannelInfo();
        public ParamInfo FParameters;
        public IIOChannelInfo GetIOChannnelInfo() => Channels;
        public IParameterInfo GetFParameterInfo() => FParameters;
    }

    class ChannelInfo : IIOChannelInfo2
    {
        public List<IChannelData> In = new List<IChannelData>();
        public List<IChannelData> Out = new List<IChannelData>();
        public uint Version = 1;
        public uint StructureDescCRC;
        public List<IChannelData> GetInChannels() => In;
        public List<IChannelData> GetOutChannels() => Out;
        public uint GetInputLength() => Length(In);
        public uint GetOutputLength() => Length(Out);
        public uint GetVersion() => Version;
        public uint GetIOStructureDescCRC() => StructureDescCRC;
        static uint Length(List<IChannelData> channels) { uint n = 0; channels.ForEach(c => n += c.GetLength()); return n; }
    }

    class Channel : IChannelData
    {
        readonly ChannelType _type;
        readonly uint _offset, _length;
        public Channel(ChannelType type, uint offset, uint length) { _type = type; _offset = offset; _length = length; }
        public uint GetLength() => _length;
        public uint GetOffset() => _offset;
        public ChannelType GetChannelType() => _type;
        public List<IChannelData> GetSubChannels() => new List<IChannelData>();
    }

    class ParamInfo : IParameterInfo
    {
        public List<IRefData> Refs = new List<IRefData>();
        public ushort ParamDescCRC;
        public List<IRefData> GetRefParameters() => Refs;
        public List<IConstData> GetConstParameters() => new List<IConstData>();
        public uint GetParameterLength() => 10;
        public ushort GetParamDescCRC() => ParamDescCRC;
    }

    class RefParam : IRefData, IInteger, IRange
    {
        readonly string _name;
        readonly uint _offset;
        readonly long _default;
        public long[] Values;
        public RefParam(string name, uint offset, long defaultValue) { _name = name; _offset = offset; _default = defaultValue; }
        public string GetName() => _name;
        public uint GetOffset() => _offset;
        public bool IsVisible() => true;
        public bool IsEditable() => true;
        public string GetRangeText() => "1..65534";
        public long GetDefault() => _default;
        public IInteger GetInteger() => this;
        public IBitField GetBitField() => null;
        public IEnumValue[] GetEnumValues() => null;
        public IRange GetRange() => Values == null ? this : null;
        public long[] GetValues() => Values;
        public uint GetSize() => 2;
        public bool IsSigned() => false;
        public long GetMin() => 1;
        public long GetMax() => 65534;
    }
}

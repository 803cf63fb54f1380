// Stand-in of the host (IDE core) type IChannelData : a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorProfibus.Controls;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter
{
    /// <summary>An IO channel; length and offset in bits; structures and arrays have sub-channels.</summary>
    public interface IChannelData
    {
        uint GetLength();

        uint GetOffset();

        ChannelType GetChannelType();

        List<IChannelData> GetSubChannels();
    }
}

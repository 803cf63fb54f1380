// Stand-in of the host (IDE core) type IIOChannelInfo : a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter
{
    /// <summary>The IO channels of a slave; lengths and offsets in bits.</summary>
    public interface IIOChannelInfo
    {
        List<IChannelData> GetInChannels();

        List<IChannelData> GetOutChannels();

        uint GetInputLength();

        uint GetOutputLength();

        /// <summary>Version of the IO structure description (F_IO_StructureDescVersion).</summary>
        uint GetVersion();
    }
}

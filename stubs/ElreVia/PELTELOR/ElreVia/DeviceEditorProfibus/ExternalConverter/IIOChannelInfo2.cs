// Stand-in of the host (IDE core) type IIOChannelInfo2 : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter
{
    public interface IIOChannelInfo2 : IIOChannelInfo
    {
        /// <summary>The CRC of the IO structure description that the GSD file states (F_IO_StructureDescCRC).</summary>
        uint GetIOStructureDescCRC();
    }
}

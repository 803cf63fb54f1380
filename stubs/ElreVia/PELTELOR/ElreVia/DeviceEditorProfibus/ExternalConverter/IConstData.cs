// Stand-in of the host (IDE core) type IConstData : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter
{
    /// <summary>Constant bytes at a byte offset of the parameter block.</summary>
    public interface IConstData
    {
        uint GetOffset();

        byte[] GetData();
    }
}

// Stand-in of the host (IDE core) type IInteger : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter
{
    public interface IInteger
    {
        /// <summary>Size in bytes.</summary>
        uint GetSize();

        bool IsSigned();
    }
}

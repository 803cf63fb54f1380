// Stand-in of the host (IDE core) type IRange : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter
{
    public interface IRange
    {
        long GetMin();

        long GetMax();
    }
}

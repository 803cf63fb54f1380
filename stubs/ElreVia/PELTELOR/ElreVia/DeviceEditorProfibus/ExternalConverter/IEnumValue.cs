// Stand-in of the host (IDE core) type IEnumValue : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter
{
    public interface IEnumValue
    {
        string GetSymbol();

        long GetValue();
    }
}

// Stand-in of the host (IDE core) type IBitField : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter
{
    /// <summary>The first and last bit (within the byte) of a bit field parameter.</summary>
    public interface IBitField
    {
        uint GetFirst();

        uint GetLast();
    }
}

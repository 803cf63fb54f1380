// Stand-in of the host (IDE core) type ISingleLineIECTextEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>A one-line IEC expression editor control.</summary>
    public interface ISingleLineIECTextEditor
    {
    }
}

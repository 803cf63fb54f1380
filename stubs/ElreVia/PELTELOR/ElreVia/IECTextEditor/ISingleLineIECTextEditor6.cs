// Stand-in of the host (IDE core) type ISingleLineIECTextEditor6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>Sixth version: whether the editor takes the TAB key.</summary>
    public interface ISingleLineIECTextEditor6 : ISingleLineIECTextEditor
    {
        bool AcceptsTab { get; set; }
    }
}

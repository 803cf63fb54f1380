// Stand-in of the host (IDE core) type IIECTextEditor6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>Sixth version: whether errors of the precompile are marked in the text.</summary>
    public interface IIECTextEditor6 : IIECTextEditor5
    {
        bool ShowPrecompileErrors { get; set; }
    }
}

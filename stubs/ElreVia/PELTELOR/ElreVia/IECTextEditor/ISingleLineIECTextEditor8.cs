// Stand-in of the host (IDE core) type ISingleLineIECTextEditor8: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface ISingleLineIECTextEditor8 : ISingleLineIECTextEditor6
    {
        /// <summary>Whether the editor's IntelliSense follows the user's IntelliSense options.</summary>
        bool ConsiderIntelliSenseOptions { get; set; }
    }
}

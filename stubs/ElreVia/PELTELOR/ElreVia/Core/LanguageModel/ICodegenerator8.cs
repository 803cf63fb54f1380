// Stand-in of the host (IDE core) type ICodegenerator8: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A later version of the code generator interface (no member is asked for through it here).</summary>
    public interface ICodegenerator8 : ICodegenerator7
    {
    }
}

// Stand-in of the host (IDE core) type ICodeGeneratorAttributes: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Attributes of a node for the code generator.</summary>
    public interface ICodeGeneratorAttributes
    {
    }
}

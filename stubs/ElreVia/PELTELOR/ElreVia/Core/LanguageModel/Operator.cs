// Stand-in of the host (IDE core) type Operator: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The operator (kind) of a language model node, e.g. of a toolbox item's element.</summary>
    public enum Operator
    {
        FunctionBlock,
        SFC,
    }
}

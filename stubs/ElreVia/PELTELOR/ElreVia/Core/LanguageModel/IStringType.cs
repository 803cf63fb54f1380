// Stand-in of the host (IDE core) type IStringType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A STRING or WSTRING type, with the expression of its length when one is given.</summary>
    public interface IStringType : IType
    {
        /// <summary>The length expression; null when the type gives none.</summary>
        IExpression LengthExpression { get; }
    }
}

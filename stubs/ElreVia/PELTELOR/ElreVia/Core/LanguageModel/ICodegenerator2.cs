// Stand-in of the host (IDE core) type ICodegenerator2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Code generation of conversions and CASE statements.</summary>
    public interface ICodegenerator2 : ICodegenerator
    {
        bool Generate(IConversionExpression conv);

        bool Generate(ICaseRangeExpression caserange);

        bool Generate(ICaseLabelStatement caselabel);

        bool Generate(ICaseStatement casest);
    }
}

// Stand-in of the host (IDE core) type ICodeAdapter2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A code adapter that keeps the code generator's notes on the nodes itself.</summary>
    public interface ICodeAdapter2 : ICodeAdapter
    {
        ICodeGeneratorAttributes GetCGAttributes(IExprement expr);

        void SetCGAttributes(IExprement expr, ICodeGeneratorAttributes attributes);
    }
}

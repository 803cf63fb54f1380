// Stand-in of the host (IDE core) type ICodeAdapter4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICodeAdapter4 : ICodeAdapter3
    {
        /// <summary>True for a type that is no scalar but is handled like one (e.g. a small structure held in a register).</summary>
        bool IsLikeScalar(ICompiledType type);
    }
}

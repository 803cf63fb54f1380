// Stand-in of the host (IDE core) type ICompiledPOU4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A compiled POU of the code generation.</summary>
    public interface ICompiledPOU4 : ICompiledPOU
    {
    }
}

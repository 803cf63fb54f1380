// Stand-in of the host (IDE core) type IPreCompileContext7: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Seventh version of a precompile context: whether its POUs may only be named with their namespace (a library's setting).</summary>
    public interface IPreCompileContext7 : IPreCompileContext2
    {
        bool QualifiedAccessOnly { get; }
    }
}

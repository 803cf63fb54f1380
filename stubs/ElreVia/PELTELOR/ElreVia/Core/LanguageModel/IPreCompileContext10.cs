// Stand-in of the host (IDE core) type IPreCompileContext10: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A precompile context, tenth version: its signatures as <see cref="ISignature4"/>.</summary>
    public interface IPreCompileContext10 : IPreCompileContext
    {
        new ISignature4[] GetAllSignaturesFlat();
    }
}

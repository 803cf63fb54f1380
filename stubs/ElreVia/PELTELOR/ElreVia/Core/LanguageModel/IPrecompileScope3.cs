// Stand-in of the host (IDE core) type IPrecompileScope3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Newer face of a precompile scope.</summary>
    public interface IPrecompileScope3 : IPrecompileScope
    {
        /// <summary>The signature the expression names globally, or null; <paramref name="stUsedName"/> is the name that found it.</summary>
        ISignature FindSignatureGlobal(IExpression nameExpression, out string stUsedName);
    }
}

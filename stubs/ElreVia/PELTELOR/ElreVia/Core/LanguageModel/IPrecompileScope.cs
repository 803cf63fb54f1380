// Stand-in of the host (IDE core) type IPrecompileScope: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A scope of the precompiled application in which names are looked up.</summary>
    public interface IPrecompileScope
    {
        /// <summary>The global signature of the (upper-case) name, or null.</summary>
        ISignature FindSignatureGlobal(string stName);
    }
}

// Stand-in of the host (IDE core) type IPrecompileScope2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPrecompileScope2 : IPrecompileScope
    {
        /// <summary>The signature the (qualified) name expression names globally, or null.</summary>
        ISignature FindSignatureGlobal(IExpression nameExpression);
    }
}

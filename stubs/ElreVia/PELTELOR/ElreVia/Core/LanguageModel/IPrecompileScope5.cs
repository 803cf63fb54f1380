// Stand-in of the host (IDE core) type IPrecompileScope5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPrecompileScope5 : IPrecompileScope3
    {
        /// <summary>What the identifier names, seen from the scope (its own variables first, then the global ones).</summary>
        IIdentifierInfo[] GetIdentifierInfo(string stIdentifier);
    }
}

// Stand-in of the host (IDE core) type IPrecompileScope5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPrecompileScope5 : IPrecompileScope3
    {
        /// <summary>What the identifier names, seen from the scope (its own variables first, then the global ones).</summary>
        IIdentifierInfo[] GetIdentifierInfo(string stIdentifier);

        /// <summary>The declaration a name stands for in the scope: the variable, the signature and the scope it is declared in.</summary>
        new bool FindDeclaration(string stName, out IVariable variable, out ISignature signature, out IPrecompileScope scope);
    }
}

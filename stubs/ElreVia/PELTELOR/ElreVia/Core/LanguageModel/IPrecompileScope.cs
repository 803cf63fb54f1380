// Stand-in of the host (IDE core) type IPrecompileScope: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A scope of the precompiled application in which names are looked up.</summary>
    public interface IPrecompileScope
    {
        /// <summary>The global signature of the (upper-case) name, or null.</summary>
        ISignature FindSignatureGlobal(string stName);

        /// <summary>The signature of that name declared in the scope's own POU (a method, an action, ...), or null.</summary>
        ISignature FindSignatureLocal(string stName);

        /// <summary>The declaration a name stands for in the scope: the variable, the signature and the scope it is declared in.</summary>
        bool FindDeclaration(string stName, out IVariable variable, out ISignature signature, out IPrecompileScope scope);
    }
}

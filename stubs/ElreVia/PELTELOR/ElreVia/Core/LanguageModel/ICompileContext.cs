// Stand-in of the host (IDE core) type ICompileContext: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The compiled state of an application.</summary>
    public interface ICompileContext : ICompileContextCommon
    {
        IScope CreateGlobalIScope();

        ISignature GetSignatureById(int nSignatureId);

        /// <summary>The code generator the application was compiled with (of its target).</summary>
        ICodegenerator11 Codegenerator { get; }

        /// <summary>The compiled POU of the object, or null when it was not compiled.</summary>
        ICompiledPOU GetCompiledPOU(System.Guid objectGuid);

        /// <summary>The signature of the object (a POU, a GVL); null when the context has none.</summary>
        ISignature GetSignature(System.Guid objectGuid);

        /// <summary>The application compiled.</summary>
        System.Guid ApplicationGuid { get; }
    }
}

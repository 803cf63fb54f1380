// Stand-in of the host (IDE core) type IIdentifierInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>What an identifier (or access path) of a precompile context stands for: a variable or a signature, its type and comment.</summary>
    public interface IIdentifierInfo
    {
        string Name { get; }

        IdentifierFlags Flags { get; }

        IVariable Variable { get; }

        /// <summary>The signature the identifier names, or (for a variable) the one that declares it.</summary>
        ISignature Signature { get; }

        IType Type { get; }

        string Comment { get; }
    }
}

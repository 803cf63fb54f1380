// Stand-in of the host (IDE core) type IVarDeclaration: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VarDeclObject
{
    /// <summary>One variable declaration. Implemented by parts (013, 249): a member added here must be in every implementer. (Members are added as parts need them.)</summary>
    public interface IVarDeclaration
    {
        VarDeclarationScope Scope { get; }

        string Name { get; }

        string Type { get; }

        /// <summary>The initial value; null when none.</summary>
        string InitValue { get; }

        /// <summary>The address (AT %...); null when none.</summary>
        string Address { get; }
    }
}

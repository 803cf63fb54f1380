// Stand-in of the host (IDE core) type IVarDeclObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VarDeclObject
{
    /// <summary>The declaration part of an object, embedded in it. (Members are added as parts need them.)</summary>
    public interface IVarDeclObject : IEmbeddedObject
    {
        /// <summary>Adds the variable to the declaration (to the first section of its scope; a new section when there is none).</summary>
        void Declare(IVarDeclaration declaration);

        /// <summary>The declaration text of the object (its variable lists).</summary>
        string GetDeclarationSnippet();
    }
}

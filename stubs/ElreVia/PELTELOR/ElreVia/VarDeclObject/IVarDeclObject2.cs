// Stand-in of the host (IDE core) type IVarDeclObject2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VarDeclObject
{
    /// <summary>The declaration part of an object, second version. (Members are added as parts need them.)</summary>
    public interface IVarDeclObject2 : IVarDeclObject, PELTELOR.ElreVia.Core.Objects.IEmbeddedObject
    {
        /// <summary>Replaces the declaration of the variable of that name by the declaration (in the section of its scope).</summary>
        void ReplaceDeclaration(string stName, IVarDeclaration declaration);

        /// <summary>Removes the declaration of the variable of that name (nothing when there is none).</summary>
        void RemoveDeclaration(string stName);
    }
}

// Stand-in of the host (IDE core) type IDUTObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DUTObject
{
    /// <summary>A data unit type (structure, enumeration, ...) of a project.</summary>
    public interface IDUTObject : IObject
    {
        /// <summary>The declaration of the type (a text declaration: PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject).</summary>
        object Interface { get; }
    }
}

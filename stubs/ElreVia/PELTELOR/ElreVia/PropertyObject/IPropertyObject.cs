// Stand-in of the host (IDE core) type IPropertyObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.PropertyObject
{
    /// <summary>A property (with get and set accessors below it) of a function block or program.</summary>
    public interface IPropertyObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        /// <summary>The property's textual declaration (ITextVarDeclObject).</summary>
        PELTELOR.ElreVia.Core.Objects.IObject Interface { get; }
    }
}

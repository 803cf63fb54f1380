// Stand-in of the host (IDE core) type IPOUMethodObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.MethodObject
{
    /// <summary>A method of a POU: a declaration and an implementation, like the POU itself.</summary>
    public interface IPOUMethodObject : IObject
    {
        /// <summary>The declaration part (e.g. a textual declaration).</summary>
        IObject Interface { get; }

        /// <summary>The implementation part (e.g. an ST implementation).</summary>
        IObject Implementation { get; set; }
    }
}

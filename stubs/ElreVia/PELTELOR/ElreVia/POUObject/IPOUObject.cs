// Stand-in of the host (IDE core) type IPOUObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.POUObject
{
    /// <summary>A POU (program, function block, function). (Members are added as parts need them.)</summary>
    public interface IPOUObject : IObject
    {
        /// <summary>The implementation part (e.g. a CFC implementation).</summary>
        IObject Implementation { get; set; }

        /// <summary>The declaration part (e.g. a textual declaration).</summary>
        IObject Interface { get; }

        POULevel Level { get; set; }
    }
}

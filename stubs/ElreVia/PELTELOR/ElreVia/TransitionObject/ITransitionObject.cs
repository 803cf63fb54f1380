// Stand-in of the host (IDE core) type ITransitionObject: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.TransitionObject
{
    public interface ITransitionObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        /// <summary>The implementation of the transition's condition (e.g. an ST implementation).</summary>
        PELTELOR.ElreVia.Core.Objects.IObject Implementation { get; }
    }
}

// Stand-in of the host (IDE core) type IActionObject: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ActionObject
{
    public interface IActionObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        /// <summary>The implementation of the action (e.g. its structured text).</summary>
        PELTELOR.ElreVia.Core.Objects.IObject Implementation { get; }
    }
}

// Stand-in of the host (IDE core) type IPropertyAccessorObject: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.PropertyObject
{
    public interface IPropertyAccessorObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        /// <summary>The implementation of the accessor (e.g. its structured text), set by its creator.</summary>
        PELTELOR.ElreVia.Core.Objects.IObject Implementation { get; set; }

        /// <summary>True for the get accessor, false for the set accessor.</summary>
        bool IsGetAccessor { get; set; }
    }
}

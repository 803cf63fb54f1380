// Stand-in of the host (IDE core) type GenericObjectCloning: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia
{
    /// <summary>
    /// The host's IGenericObject.Clone as parts call it on the interface (in the root namespace, so that code in every
    /// PELTELOR.ElreVia namespace finds it); the stand-in's interface has implementers in
    /// the repository without it, so it is an extension member (the objects' own Clone, or a GenericObject's).
    /// </summary>
    public static class GenericObjectCloning
    {
        extension(IGenericObject genericObject)
        {
            /// <summary>A copy of the object.</summary>
            public object Clone()
            {
                if (genericObject is ICloneable cloneable)
                    return cloneable.Clone();
                if (genericObject is GenericObject generic)
                    return generic.Clone();
                throw new NotSupportedException("The object can't be copied.");
            }
        }
    }
}

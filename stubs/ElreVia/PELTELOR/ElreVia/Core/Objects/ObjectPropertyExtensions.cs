// Stand-in of the host (IDE core) type ObjectPropertyExtensions: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Copies of object properties: the host's IObjectProperty is cloneable; the stand-in's interface leaves Clone out.</summary>
    public static class ObjectPropertyExtensions
    {
        /// <summary>A copy of the property; NotSupportedException when it can't be copied.</summary>
        public static object Clone(this IObjectProperty property)
        {
            if (property == null)
                throw new ArgumentNullException("property");
            ICloneable cloneable = property as ICloneable;
            if (cloneable == null)
                throw new NotSupportedException(string.Format("Properties of type {0} can't be copied.", property.GetType().FullName));
            return cloneable.Clone();
        }
    }
}

// Stand-in of the host (IDE core) type ObjectCloneExtensions: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// Copies of objects and meta objects. The host's IObject and IMetaObject are cloneable; the stand-in's
    /// interfaces leave Clone out (parts and tests implement them), so a copy is made through ICloneable.
    /// </summary>
    public static class ObjectCloneExtensions
    {
        /// <summary>A copy of the object; NotSupportedException when it can't be copied.</summary>
        public static object Clone(this IObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");
            ICloneable cloneable = obj as ICloneable;
            if (cloneable == null)
                throw new NotSupportedException(string.Format("Objects of type {0} can't be copied.", obj.GetType().FullName));
            return cloneable.Clone();
        }

        /// <summary>A copy of the meta object; NotSupportedException when it can't be copied.</summary>
        public static object Clone(this IMetaObject metaObject)
        {
            if (metaObject == null)
                throw new ArgumentNullException("metaObject");
            ICloneable cloneable = metaObject as ICloneable;
            if (cloneable == null)
                throw new NotSupportedException(string.Format("Meta objects of type {0} can't be copied.", metaObject.GetType().FullName));
            return cloneable.Clone();
        }
    }
}

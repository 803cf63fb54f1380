// Missing vendor code (CodeObject), written for this build with only the members that parts 030, 166 and 213 use; not
// the vendor's own library.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeObject
{
    /// <summary>Questions about an object of the object tree.</summary>
    public static class ObjectExtension
    {
        /// <summary>The stub of the object; null when it is null or stands in no project.</summary>
        public static IMetaObjectStub ToStub(this IObject obj)
        {
            if (obj == null || obj.MetaObject == null)
                return null;
            return Stubber.ToStub(obj.MetaObject.ProjectHandle, obj.MetaObject.ObjectGuid);
        }
    }
}

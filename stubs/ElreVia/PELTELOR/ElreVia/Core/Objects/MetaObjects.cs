// Stand-in of the host (IDE core) type MetaObjects: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Members of the host's IMetaObject that the stand-in's interface leaves out: adding and removing the object's properties.</summary>
    public static class MetaObjects
    {
        extension(IMetaObject metaObject)
        {
            /// <summary>Adds the property (one per property type guid) to an object got to be modified.</summary>
            public void AddProperty(IObjectProperty property)
            {
                Of(metaObject).AddProperty(property);
            }

            /// <summary>Removes the property of the type guid from an object got to be modified.</summary>
            public void RemoveProperty(Guid propertyTypeGuid)
            {
                Of(metaObject).RemoveProperty(propertyTypeGuid);
            }
        }

        static PELTELOR.ElreVia.StandIn.MetaObject Of(IMetaObject metaObject)
        {
            if (metaObject == null)
                throw new ArgumentNullException("metaObject");
            var standIn = metaObject as PELTELOR.ElreVia.StandIn.MetaObject;
            if (standIn == null)
                throw new NotSupportedException("Only the object manager's meta objects hold properties.");
            return standIn;
        }
    }
}

// Stand-in of the host (IDE core) type MetaObjectStubs: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// Members of IMetaObjectStub as parts call them; IMetaObjectStub has an implementer in the repository
    /// without them (a test's stub), so they are extension members.
    /// </summary>
    public static class MetaObjectStubs
    {
        extension(IMetaObjectStub metaObjectStub)
        {
            /// <summary>The objects below keep the order they were given; the stand-in's objects have no fixed order.</summary>
            public bool OrderedSubObjects
            {
                get { return false; }
            }

            /// <summary>The property of the object with the type guid, or null.</summary>
            public IObjectProperty GetProperty(Guid propertyTypeGuid)
            {
                foreach (IObjectProperty property in metaObjectStub.Properties ?? new IObjectProperty[0])
                {
                    TypeGuidAttribute typeGuid = TypeGuidAttribute.FromObject(property);
                    if (typeGuid != null && typeGuid.Guid == propertyTypeGuid)
                        return property;
                }
                return null;
            }
        }
    }
}

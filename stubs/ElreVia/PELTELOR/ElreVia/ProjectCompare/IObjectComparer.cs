// Stand-in of the host (IDE core) type IObjectComparer: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A plug-in that tells whether two objects of the types it accepts are equal (asked by the project compare).</summary>
    public interface IObjectComparer
    {
        bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes);

        bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);
    }
}

// Stand-in of the host (IDE core) type IEmbeddedObjectComparer: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A plug-in that tells whether two embedded objects of the type it accepts are equal.</summary>
    public interface IEmbeddedObjectComparer
    {
        bool AcceptsObjectType(Type embeddedObjectType);

        bool CheckEquality(IEmbeddedObject leftEmbeddedObject, IEmbeddedObject rightEmbeddedObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);
    }
}

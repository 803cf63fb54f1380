// Stand-in of the host (IDE core) type IObjectPropertyComparer: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A plug-in that tells whether two object properties of the type (guid) it accepts are equal.</summary>
    public interface IObjectPropertyComparer
    {
        bool AcceptsObjectProperty(Guid propertyTypeGuid);

        bool CheckEquality(IObjectProperty leftProperty, IObjectProperty rightProperty, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);
    }
}

// Stand-in of the host (IDE core) type IPlaceholderLibManItem2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A placeholder reference with its resolver.</summary>
    public interface IPlaceholderLibManItem2 : IPlaceholderLibManItem
    {
        /// <summary>The type guid of the placeholder resolution that resolves it.</summary>
        Guid ResolverGuid { get; set; }
    }
}

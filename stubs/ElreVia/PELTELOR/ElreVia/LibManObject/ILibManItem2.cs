// Stand-in of the host (IDE core) type ILibManItem2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library reference that can be loaded again (by <see cref="ILibManItem.Load"/>).</summary>
    public interface ILibManItem2 : ILibManItem
    {
        /// <summary>Loads the library; the failure, or null.</summary>
        Exception TryLoad();
    }
}

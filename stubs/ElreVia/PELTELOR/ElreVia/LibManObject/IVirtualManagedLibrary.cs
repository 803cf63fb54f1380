// Stand-in of the host (IDE core) type IVirtualManagedLibrary: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library that exists only in memory, made from a project source (implemented by part 146's VirtualManagedLibrary).</summary>
    public interface IVirtualManagedLibrary : IManagedLibrary
    {
        /// <summary>A project made from the library's source.</summary>
        IProject GetProject();
    }
}

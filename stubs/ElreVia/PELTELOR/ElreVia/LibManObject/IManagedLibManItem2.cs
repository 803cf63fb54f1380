// Stand-in of the host (IDE core) type IManagedLibManItem2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A reference to a library of a repository, face 2 (implemented by part 180's ManagedLibManItem).</summary>
    public interface IManagedLibManItem2 : IManagedLibManItem
    {
        /// <summary>The referenced library found within the context, or null when it is not installed.</summary>
        IManagedLibrary GetManagedLibrary(ILibraryResolutionContext ctx);
    }
}

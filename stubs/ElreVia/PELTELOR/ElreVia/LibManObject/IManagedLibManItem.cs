// Stand-in of the host (IDE core) type IManagedLibManItem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library reference to a library of a repository.</summary>
    public interface IManagedLibManItem : ILibManItem
    {
        /// <summary>The referenced library, or null when it is not installed.</summary>
        IManagedLibrary ManagedLibrary { get; }
    }
}

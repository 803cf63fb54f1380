// Stand-in of the host (IDE core) type DocumentationCreationStatus: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The state of the creation of a library's documentation.</summary>
    public enum DocumentationCreationStatus
    {
        Creating,
        Created,
        Failed,
        // A name 141 uses (added for this build).
        Completed = Created
    }
}

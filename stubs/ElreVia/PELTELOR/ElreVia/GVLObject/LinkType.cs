// Stand-in of the host (IDE core) type LinkType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>The direction of a list's link to a file: written to the file, or read from it.</summary>
    [Core.Components.TypeGuid("{6418BFF5-8256-4E61-A4EE-CBD09EEC6BAF}")]
    public enum LinkType
    {
        Write,
        Read,
        // Other names of the members above.
        Export = Write,
        Import = Read
    }
}

// Stand-in of the host (IDE core) type IRepositorySource: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A source (folder) of the device repository.</summary>
    public interface IRepositorySource
    {
        /// <summary>The name; setting it on an internal source throws.</summary>
        string RepositoryName { get; set; }

        /// <summary>Where the source is, as a URL (a file URL of its folder); setting it on an internal source throws.</summary>
        string LocationUrl { get; set; }

        /// <summary>Whether the source is the program's own (its name and location are fixed).</summary>
        bool Internal { get; }
    }
}

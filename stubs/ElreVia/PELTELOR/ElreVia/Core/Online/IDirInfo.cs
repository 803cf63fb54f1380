// Stand-in of the host (IDE core) type IDirInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An entry (file or directory) of a directory of the controller's file system.</summary>
    public interface IDirInfo
    {
        /// <summary>Name of the entry.</summary>
        string Name { get; }

        /// <summary>Kind of the entry: 0 a file, 2 a directory.</summary>
        uint Flag { get; }
    }
}

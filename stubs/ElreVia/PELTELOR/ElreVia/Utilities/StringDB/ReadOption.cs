// Stand-in of the host (IDE core) type ReadOption: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Utilities.StringDB
{
    /// <summary>How a string database reads its file.</summary>
    public enum ReadOption
    {
        /// <summary>Keys asked for that the file lacks are written into it.</summary>
        WriteMissingLines
    }
}

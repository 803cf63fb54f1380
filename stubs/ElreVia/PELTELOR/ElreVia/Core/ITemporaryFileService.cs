// Stand-in of the host (IDE core) type ITemporaryFileService: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>Temporary files of the program (removed when it ends).</summary>
    public interface ITemporaryFileService
    {
        /// <summary>The path of an empty temporary file of that name.</summary>
        string GetTempFile(string stName);

        /// <summary>A new empty temporary file named after <paramref name="stName"/> with the extension.</summary>
        string GetTempFile(string stName, string stExtension);

        /// <summary>A temporary folder for <paramref name="stName"/> (created).</summary>
        string GetTempFolder(string stName);
    }
}

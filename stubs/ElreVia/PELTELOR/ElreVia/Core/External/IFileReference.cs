// Stand-in of the host (IDE core) type IFileReference: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.External
{
    /// <summary>A reference to a file that a project uses.</summary>
    public interface IFileReference
    {
        /// <summary>The file's full path; <paramref name="bResolveEnvironment"/>: environment variables in it expanded.</summary>
        string GetAbsolutePath(bool bResolveEnvironment);

        /// <summary>Reads the file again (after it changed).</summary>
        void Update();
    }
}

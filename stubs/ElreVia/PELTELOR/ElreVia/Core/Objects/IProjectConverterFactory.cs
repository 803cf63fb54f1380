// Stand-in of the host (IDE core) type IProjectConverterFactory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A converter of project or library files of another format (a plug-in; the stand-in host brings none).</summary>
    public interface IProjectConverterFactory
    {
        ProjectType ProjectType { get; }

        /// <summary>The file dialog filter of the files it converts ("description|pattern").</summary>
        string FileFilter { get; }
    }
}

// Stand-in of the host (IDE core) type ProjectTemplate: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.FileCommands
{
    /// <summary>A project template offered by the New Project dialog: a project file in the templates folder.</summary>
    public class ProjectTemplate
    {
        public ProjectTemplate(string stPath)
        {
            Path = stPath;
        }

        /// <summary>The full path of the template's project file.</summary>
        public string Path { get; }

        /// <summary>The file name a new project made from this template gets by default.</summary>
        public string DefaultFileName
        {
            get { return System.IO.Path.GetFileName(Path); }
        }
    }
}

// Stand-in of the host (IDE core) type ProjectTemplate: a plain replacement so the parts compile and run; not the real host.
using System;
using System.IO;
using System.IO.Compression;

namespace PELTELOR.ElreVia.FileCommands
{
    /// <summary>
    /// A project template offered by the New Project dialog: a project file in the templates folder. A template whose
    /// project file has the entry "ProjectWizard" (the type guid of an IProjectWizard, as text) is made by that wizard.
    /// </summary>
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

        /// <summary>The type guid of the project wizard that makes a project of this template; Guid.Empty when it names none.</summary>
        public Guid WizardGuid
        {
            get
            {
                using (ZipArchive archive = ZipFile.OpenRead(Path))
                {
                    ZipArchiveEntry entry = archive.GetEntry("ProjectWizard");
                    if (entry == null)
                        return Guid.Empty;
                    using (var reader = new StreamReader(entry.Open()))
                        return new Guid(reader.ReadToEnd().Trim());
                }
            }
        }
    }
}

// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: creating projects.
using PELTELOR.ElreVia.Core;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>Creates projects from templates, also temporary ones (part 086, ProjectHelper: the system interface "ALDARIO.Combivis.Utilities.IProjectHelper").</summary>
    public interface IProjectHelper
    {
        IProject6 CreateNewProject(string defaultProjectName, string defaultProjectDirectory, string templateName = "EmptyProject.template");

        /// <summary>A project that is deleted when the next primary project is switched.</summary>
        IProject6 CreateNewTemporaryProject(string projectName = "Temp_Project", string directory = null, string templateName = "EmptyProject.template", bool setExplicitlySaved = true, bool setReadOnly = true);

        string GetDefaultProjectDirectory();

        void CleanRecentProjectsList(bool removeNotExistingFiles = true, bool removeTemporaryProjects = true);
    }
}

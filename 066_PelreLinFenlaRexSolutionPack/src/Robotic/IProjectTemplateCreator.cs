using System.Windows;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.SolutionPack.Robotic
{
    /// <summary>Makes a project from a template and sets it up with the choices of a wizard page.</summary>
    public interface IProjectTemplateCreator
    {
        /// <summary>True when a file the template needs is missing.</summary>
        bool IsPrerequisiteFilesInvalid();

        /// <summary>Copies the template project to the path and opens it as the primary project.</summary>
        IProject CreateTemplateProject(string path);

        /// <summary>Runs the template's setup script with the choices of the wizard page.</summary>
        void ExecuteScriptFile(FrameworkElement wizardPage);
    }
}

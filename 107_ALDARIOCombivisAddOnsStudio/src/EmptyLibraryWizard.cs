/*
 * Creates a primary project that provides a language model, resets its path to the project
 * directory joined with the project name, runs one fixed command and returns the project.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NavigatorControl;
using System;
using System.IO;

namespace ALDARIO.Combivis.AddOns.Studio
{
    [TypeGuid("{B1575B46-E1A9-457B-9158-88FA5634862F}")]
    public class EmptyLibraryWizard : IProjectWizard
    {
        public IProject Execute(string projectName, string projectLocation)
        {
            var projectCreated = SystemInstances.Engine.Projects.CreateProject(projectLocation, projectName,
                new[] {ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel});

            var fileInfo = new FileInfo(projectCreated.Path);

            // Example: a created path of dir/Lib.project with the name Lib becomes dir/Lib.
            var correctProjectPath = System.IO.Path.Combine(fileInfo.DirectoryName, projectName);
            projectCreated.Path = correctProjectPath;

            APEnvironment.CommandManager.ExecuteCommand(new Guid("{4581a3ae-8888-4afa-8c65-4db81cb66597}"), new string[0]);

            return projectCreated;
        }
    }
}

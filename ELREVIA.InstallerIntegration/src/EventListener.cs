using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>
    /// Follows the primary project for the plug-in (a system instance, created at start): its required add-ons
    /// worker looks at each new primary project.
    /// </summary>
    [TypeGuid("{6F0B3D27-8C41-4A5E-9B7D-2E1C5A8F4D63}")]
    [SystemInterface("ELREVIA.InstallerIntegration.EventListener")]
    public class EventListener : ISystemInstanceRequiresInitialization
    {
        internal RequiredAddOnsWorker RequiredAddOnsWorker { get; } = new RequiredAddOnsWorker();

        /// <summary>Projects opened from a project archive: the extracted project's path to the archive's path.</summary>
        internal IDictionary<string, string> ProjectToArchive { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public void OnAllSystemInstancesAvailable()
        {
            IProjects projects = APEnvironment.Engine.Projects;
            projects.PrimaryProjectSwitched += (oldProject, newProject) => RequiredAddOnsWorker.SetProject(newProject);
            RequiredAddOnsWorker.SetProject(projects.PrimaryProject);
        }
    }
}

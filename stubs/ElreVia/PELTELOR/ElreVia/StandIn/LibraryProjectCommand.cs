// Stand-in of the host (IDE core) command that 107's empty library wizard runs on its new project: a plain replacement so
// the parts compile and run; not the real host.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's command that 107's empty library wizard runs, without arguments, once it has given the new primary
    /// project its path. Its caller shows only that it acts on the primary project at that path; nothing in the
    /// repository says more, so the stand-in takes that project and changes nothing in it. It is in no menu.
    /// </summary>
    [TypeGuid("{4581a3ae-8888-4afa-8c65-4db81cb66597}")]
    public class LibraryProjectCommand : IStandardCommand
    {
        public Guid Category { get { return new Guid("{933FD0D8-81EA-4955-B480-24146F7DDD40}"); } }

        public string Name { get { return "Library project"; } }

        public string Description { get { return "Acts on the new primary project at its path"; } }

        public string ToolTipText { get { return Name; } }

        public Icon SmallIcon { get { return null; } }

        public Icon LargeIcon { get { return null; } }

        public string[] BatchCommand { get { return new string[0]; } }

        public bool Enabled { get { return SystemInstances.EngineOrNull?.Projects.PrimaryProject != null; } }

        public bool IsVisible(bool bContextMenu)
        {
            return false;
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(params string[] arguments)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null || string.IsNullOrEmpty(project.Path))
                throw new InvalidOperationException("No primary project with a path is open.");
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
    }
}

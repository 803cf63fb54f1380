// Stand-in of the host (IDE core) command that saves the primary project: a plain replacement so the parts compile and run;
// not the real host.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>Saves the open editors and the primary project to its file.</summary>
    [TypeGuid("{C5F08A31-7E62-4B9D-8D14-2A6E9F0B7C58}")]
    public class SaveProjectCommand : IStandardCommand
    {
        public Guid Category { get { return new Guid("{933FD0D8-81EA-4955-B480-24146F7DDD40}"); } }

        public string Name { get { return "Save Project"; } }

        public string Description { get { return "Saves the project to its file"; } }

        public string ToolTipText { get { return Name; } }

        public Icon SmallIcon { get { return null; } }

        public Icon LargeIcon { get { return null; } }

        public string[] BatchCommand { get { return new[] { "file", "save" }; } }

        public bool Enabled { get { return SystemInstances.EngineOrNull?.Projects.PrimaryProject != null; } }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(params string[] arguments)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null)
                throw new InvalidOperationException("No project is open.");
            SystemInstances.Engine.EditorManager.SaveAllEditors(true);
            project.Save();
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
    }
}

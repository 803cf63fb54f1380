// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type UpdateInstancesCommand: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>
    /// Updates the module instances of the primary project to their modules as declared now (batch: composer update):
    /// each instance gets a slot object for each slot its module declares and it has none of.
    /// </summary>
    [TypeGuid("{D7716E93-8620-433e-BCB4-E0E2C5FB9ED9}")]
    public class UpdateInstancesCommand : IStandardCommand
    {
        public Guid Category { get { return new Guid("{42645D08-79C8-4c26-8194-D34A74605945}"); } }

        public string Name { get { return "Update module instances"; } }

        public string Description { get { return "Updates the module instances to the declarations of their modules"; } }

        public string ToolTipText { get { return Name; } }

        public Icon SmallIcon { get { return null; } }

        public Icon LargeIcon { get { return null; } }

        public string[] BatchCommand { get { return new[] { "composer", "update" }; } }

        public bool Enabled
        {
            get { return SystemInstances.Engine.Projects.PrimaryProject != null; }
        }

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
            IProject primary = SystemInstances.Engine.Projects.PrimaryProject;
            if (primary == null)
                throw new InvalidOperationException("There is no primary project.");
            ModuleRepository.Clear();
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            int nProj = primary.Handle;
            foreach (Guid guid in objectMgr.GetAllObjects(nProj).ToList())
            {
                var instance = objectMgr.GetObjectToRead(nProj, guid).Object as ModuleInstanceObject;
                if (instance == null || instance.MetaData == null)
                    continue;
                var existing = instance.Slots.Select(s => s.SlotId).ToList();
                foreach (IModuleSlotDecl slot in instance.MetaData.Slots.Where(s => !existing.Any(id => string.Equals(id, s.Id, StringComparison.OrdinalIgnoreCase))))
                    objectMgr.AddObject(nProj, guid, Guid.NewGuid(), new ModuleSlotObject { SlotId = slot.Id }, slot.Id, -1);
            }
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
    }
}

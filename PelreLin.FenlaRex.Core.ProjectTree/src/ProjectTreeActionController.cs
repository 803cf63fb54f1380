// Written for this build: the family's project-tree action controller (not shipped), the system instance of 043's
// IProjectTreeActionController that 189's patch reaches; written from its callers in its plainest working form.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.ProjectTree
{
    /// <summary>
    /// Pastes the objects copied to the clipboard (the project tree's copy format) below a node of the primary project.
    /// Unless <see cref="SuppressUpgradeDialog"/> is set, it then offers to upgrade the pasted devices for which a newer
    /// version is installed (a prompt of the message service) and upgrades them through the device converter.
    /// </summary>
    [TypeGuid("{6E1B4F27-9C3A-4D85-B0E6-2A7D5C9F1E43}")]
    [SystemInterface("PelreLin.FenlaRex.Core.Interface.IProjectTreeActionController")]
    public class ProjectTreeActionController : IProjectTreeActionController
    {
        /// <summary>The clipboard format of the objects copied in the project tree (a stream of the project structure's copy).</summary>
        public const string CLIPBOARD_FORMAT = "PELTELOR.ElreVia.ProjectStructure.Objects";

        public bool SuppressUpgradeDialog { get; set; }

        public void Paste(Guid parentGuid)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            Stream stream = Clipboard.GetData(CLIPBOARD_FORMAT) as Stream;
            if (project == null || stream == null)
                return;
            IProjectStructure structure = SystemInstances.ObjectMgr.GetProjectStructure(project.Handle);
            var pasted = new List<Guid>();
            if (parentGuid == Guid.Empty)
                structure.PasteFromStream(stream, (s, e) => pasted.Add(e.ObjectGuid), null);
            else
                structure.FindNode(parentGuid, true)?.PasteFromStream(stream, (s, e) => pasted.Add(e.ObjectGuid), null);
            if (!SuppressUpgradeDialog)
                OfferUpgrade(project.Handle, pasted);
        }

        /// <summary>The pasted devices with a newer installed version: after a "yes", each is updated to the newest.</summary>
        static void OfferUpgrade(int nProjectHandle, IEnumerable<Guid> pasted)
        {
            IDeviceRepository repository = ComponentManager.Singleton.TryGetSystemInstance<IDeviceRepository>();
            if (repository == null)
                return;
            var upgrades = new List<KeyValuePair<Guid, IDeviceIdentification>>();
            foreach (Guid objectGuid in pasted)
            {
                IDeviceObject device = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object as IDeviceObject;
                IDeviceIdentification newest = device == null ? null : Newest(repository, device.DeviceIdentification);
                if (newest != null)
                    upgrades.Add(new KeyValuePair<Guid, IDeviceIdentification>(objectGuid, newest));
            }
            if (upgrades.Count == 0)
                return;
            string stMessage = string.Format("{0} pasted device(s) can be upgraded to a newer installed version. Upgrade them?", upgrades.Count);
            if (SystemInstances.MessageService.Prompt(stMessage, PromptChoice.YesNo, PromptResult.No) != PromptResult.Yes)
                return;
            IDeviceConverter converter = ComponentManager.Singleton.GetSystemInstance<IDeviceConverter>();
            foreach (KeyValuePair<Guid, IDeviceIdentification> upgrade in upgrades)
                converter.UpdateDevices(nProjectHandle, upgrade.Value, upgrade.Key);
        }

        /// <summary>The installed description of the same device with the highest version above the device's; null when none.</summary>
        static IDeviceIdentification Newest(IDeviceRepository repository, IDeviceIdentification id)
        {
            if (id == null || !Version.TryParse(id.Version, out Version current))
                return null;
            return repository.GetAllDevices().Cast<IDeviceDescription>()
                .Select(description => description.DeviceIdentification)
                .Where(other => other.Type == id.Type && other.Id == id.Id && Version.TryParse(other.Version, out Version version) && version > current)
                .OrderByDescending(other => Version.Parse(other.Version))
                .FirstOrDefault();
        }
    }
}

// Stand-in of the host (IDE core) type PersistentGVLService: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The persistent variable service of the stand-in host (under the host plug-in's type guid, by which the
    /// parts create it): an application is in the new mode when a persistent variable list below it (in any open
    /// project) is.
    /// </summary>
    [TypeGuid("{2AD9A10D-931D-49D3-AF15-993186C788D9}")]
    public class PersistentGVLService : IPersistentGVLService2
    {
        /// <summary>Whether a persistent variable list of the primary project is in the new mode.</summary>
        public bool IsNewMode()
        {
            IProject primary = SystemInstances.EngineOrNull?.Projects?.PrimaryProject;
            if (primary == null)
                return false;
            return SystemInstances.ObjectMgr.GetProjectStructure(primary.Handle).GetNodes().Any(node => IsNewModeList(node) || HasNewModeList(node));
        }

        /// <summary>
        /// The controller of the application's online application (which must be there) takes the info file: the stand-in's online
        /// application keeps its code and data id.
        /// </summary>
        public void DownloadPersistentInfoFile(Guid appObjectGuid, Guid codeId, Guid dataId)
        {
            var application = SystemInstances.OnlineMgr.GetApplication(appObjectGuid) as PELTELOR.ElreVia.Core.Online.OnlineApplication;
            if (application == null || !application.IsLoggedIn)
                throw new InvalidOperationException(string.Format("The application {0} is not logged in.", appObjectGuid.ToString("B")));
            application.PersistentInfoCodeId = codeId;
            application.PersistentInfoDataId = dataId;
        }

        /// <summary>The stand-in's language model holds the persistent lists with the application's code: it is compiled anew.</summary>
        public bool TryUpdateLanguageModel(Guid appObjectGuid)
        {
            return SystemInstances.LanguageModelMgr.Compile(appObjectGuid);
        }

        public bool IsNewMode(Guid applicationObjectGuid)
        {
            IEngine engine = SystemInstances.EngineOrNull;
            if (engine == null || engine.Projects == null)
                return false;
            foreach (IProject project in engine.Projects.Projects)
            {
                IPSNode application = SystemInstances.ObjectMgr.GetProjectStructure(project.Handle).FindNode(applicationObjectGuid, true);
                if (application != null)
                    return HasNewModeList(application);
            }
            return false;
        }

        /// <summary>The stand-in host has no generator of persistent variable lists in the new mode: false.</summary>
        public bool CanSupportNewMode()
        {
            return false;
        }

        /// <summary>The stand-in service keeps no addresses of its own, so it clears none: false (the caller clears the declarations).</summary>
        public bool ClearAllAddress(Guid applicationObjectGuid)
        {
            return false;
        }

        readonly System.Collections.Generic.Dictionary<Guid, bool> _memoryModes = new System.Collections.Generic.Dictionary<Guid, bool>();

        /// <summary>Keeps the retain mode told for the controller (see <see cref="IsMemoryMode"/>).</summary>
        public void UpdatePersistentMode(int projectHandle, Guid deviceObjectGuid, bool memoryMode)
        {
            lock (_memoryModes)
                _memoryModes[deviceObjectGuid] = memoryMode;
        }

        /// <summary>The retain mode last told for the controller (true: R/M memory).</summary>
        public bool IsMemoryMode(Guid deviceObjectGuid)
        {
            lock (_memoryModes)
                return _memoryModes.TryGetValue(deviceObjectGuid, out bool memoryMode) && memoryMode;
        }

        static bool HasNewModeList(IPSNode node)
        {
            return node.GetNodes().Any(child => IsNewModeList(child) || HasNewModeList(child));
        }

        static bool IsNewModeList(IPSNode node)
        {
            return typeof(IPersistentGVLObject4).IsAssignableFrom(node.ObjectType) && ((IPersistentGVLObject4)node.GetObject(false)).IsNewMode();
        }
    }
}

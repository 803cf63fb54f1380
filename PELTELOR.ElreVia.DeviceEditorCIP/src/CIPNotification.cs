// Written for this build: part of the EtherNet/IP (CIP) device editor's code that was not shipped with 022 (what the plug-in knows of the EtherNet/IP devices of the project).
namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>The plug-in's view of the EtherNet/IP devices of the primary project.</summary>
    internal static class CIPNotification
    {
        /// <summary>The EtherNet/IP adapters of the primary project; null when no project is open.</summary>
        internal static EthernetIPMasterBuffer EthernetIPMasterBuffer
        {
            get
            {
                PELTELOR.ElreVia.Core.IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                return project == null ? null : new EthernetIPMasterBuffer(project.Handle);
            }
        }
    }
}

// Written for this build: the helpers of 170's generate and export commands (their other halves were not shipped):
// the IEC 61850 server device of the primary project and its open editor, as the part's export-from-extern command
// reaches them.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;

namespace PELTELOR.ElreVia.IEC61850Editor
{
    internal static class ServerDevices
    {
        /// <summary>The type guid of the host's device editor (the editor view the part's export-from-extern command opens).</summary>
        internal static readonly Guid DEVICE_EDITOR_FACTORY = new Guid("{02867743-ec58-47a2-ae84-4eeaa6617bb0}");

        /// <summary>The primary project; there must be one.</summary>
        internal static IProject PrimaryProject()
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null)
                throw new InvalidOperationException("There is no primary project.");
            return project;
        }

        /// <summary>The first IEC 61850 server device (a device with a server connector) of the project; there must be one.</summary>
        internal static Guid FindServer(int nProjectHandle)
        {
            Guid server = ConfigController.GetInstance().ServerGuids.DeviceGuids
                .FirstOrDefault(guid => SystemInstances.ObjectMgr.ExistsObject(nProjectHandle, guid));
            if (server == Guid.Empty)
                throw new InvalidOperationException("The project has no IEC 61850 server device.");
            return server;
        }

        /// <summary>
        /// The editor of the device (opened when there is none), after all open editors were saved; the editor's
        /// configuration page is made the active page.
        /// </summary>
        internal static uiTabMain OpenMainPage(int nProjectHandle, Guid deviceGuid)
        {
            IMetaObject device = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, deviceGuid);
            IEditor[] editors = SystemInstances.Engine.EditorManager.GetEditors(device);
            if (editors.Length == 0)
            {
                SystemInstances.Engine.Frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, deviceGuid), DEVICE_EDITOR_FACTORY, null);
                editors = SystemInstances.Engine.EditorManager.GetEditors(device);
                if (editors.Length == 0)
                    throw new InvalidOperationException("The editor of the IEC 61850 server device could not be opened.");
            }
            SystemInstances.Engine.EditorManager.SaveAllEditors(true);
            ((IEditorTabManager)editors[0]).SelectEditorTab(Strings.UiTabMainPageName);
            var page = ((IEditorFrameBase)editors[0]).GetActiveEditorPage() as uiTabMain;
            if (page == null)
                throw new InvalidOperationException("The editor of the IEC 61850 server device has no configuration page.");
            return page;
        }
    }
}

// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (the editor of the J1939 manager's connector).
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>The manager's settings (such as the path of the J1939 database) are its connector's parameters: it has no page of its own and shows the generic parameter editor.</summary>
    public class J1939ManagerConnectorEditor : IConnectorEditor
    {
        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public int ConnectorId { get; set; }

        public bool HideGenericEditor
        {
            get { return false; }
        }

        public IEditorPage[] Pages
        {
            get { return new IEditorPage[0]; }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public void Reload()
        {
        }

        public void Save(bool bCommit)
        {
        }
    }
}

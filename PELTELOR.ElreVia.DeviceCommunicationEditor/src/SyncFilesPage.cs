// Written for this build: the device communication editor's own page SyncFilesPage (not shipped), in its plainest working form.
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public class SyncFilesPage : UserControl, IEditorPage
    {
        DeviceCommunicationEditor _editor;

        public SyncFilesPage()
        {
            Name = "SyncFilesPage";
        }

        public void Initialize(DeviceCommunicationEditor editor)
        {
            _editor = editor;
        }

        public Control Control { get { return this; } }

        public Icon Icon { get { return null; } }

        public string PageName { get { return Strings.SyncFilesPageName; } }
    }
}

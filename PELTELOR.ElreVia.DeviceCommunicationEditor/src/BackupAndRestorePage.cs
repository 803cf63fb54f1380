// Written for this build: the device communication editor's own page of backup and restore of the controller (not shipped), in its plainest working form.
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public class BackupAndRestorePage : UserControl, IEditorPage
    {
        readonly DeviceCommunicationEditor _editor;

        public BackupAndRestorePage(DeviceCommunicationEditor editor)
        {
            _editor = editor;
            Name = "BackupAndRestorePage";
        }

        public Control Control { get { return this; } }

        public Icon Icon { get { return null; } }

        public string PageName { get { return Strings.BackupAndRestorePageName; } }
    }
}

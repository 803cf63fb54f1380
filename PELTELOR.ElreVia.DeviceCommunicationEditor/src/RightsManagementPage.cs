// Written for this build: the device communication editor's own page of the access rights of the device's users (not shipped), in its plainest working form.
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public class RightsManagementPage : UserControl, IEditorPage
    {
        DeviceCommunicationEditor _editor;
        UserManagementPage _userPage;

        public RightsManagementPage()
        {
            Name = "RightsManagementPage";
        }

        public void Initialize(DeviceCommunicationEditor editor, UserManagementPage userPage)
        {
            _editor = editor;
            _userPage = userPage;
        }

        public void Reload()
        {
        }

        public void Save(bool bCommit)
        {
        }

        public Control Control { get { return this; } }

        public Icon Icon { get { return null; } }

        public string PageName { get { return Strings.RightsManagementPageName; } }
    }
}

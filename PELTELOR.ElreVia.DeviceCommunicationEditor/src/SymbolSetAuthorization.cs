// Written for this build: the device communication editor's own page of the rights on symbol sets (not shipped), in its plainest working form.
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public class SymbolSetAuthorization : UserControl, IOptionalEditorPage
    {
        IDeviceEditorFrame _frame;
        UserManagementPage _userPage;

        public SymbolSetAuthorization()
        {
            Name = "SymbolSetAuthorization";
        }

        public void Initialize(IDeviceEditorFrame frame, UserManagementPage userManagementPage)
        {
            _frame = frame;
            _userPage = userManagementPage;
        }

        public Control Control { get { return this; } }

        public Icon Icon { get { return null; } }

        public string PageName { get { return Strings.SymbolSetAuthorizationName; } }
    }
}

// Written for this build: the device communication editor's own page of the device's users (not shipped), in its plainest working form.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>The users of the device's user management (read from the device online; none offline).</summary>
    public class UserManagementPage : UserControl, IEditorPage
    {
        DeviceCommunicationEditor _editor;
        RightsManagementPage _rightsPage;

        public UserManagementPage()
        {
            Name = "UserManagementPage";
        }

        public void Initialize(DeviceCommunicationEditor editor)
        {
            _editor = editor;
        }

        /// <summary>The rights page that shows the rights of the users of this page.</summary>
        public void SetRightsManagementPage(RightsManagementPage rightsPage)
        {
            _rightsPage = rightsPage;
        }

        internal RightsManagementPage RightsManagementPage { get { return _rightsPage; } }

        internal DeviceCommunicationEditor Editor { get { return _editor; } }

        public void Reload()
        {
        }

        public void Save(bool bCommit)
        {
        }

        public Control Control { get { return this; } }

        public Icon Icon { get { return null; } }

        public string PageName { get { return Strings.UserManagementPageName; } }
    }
}

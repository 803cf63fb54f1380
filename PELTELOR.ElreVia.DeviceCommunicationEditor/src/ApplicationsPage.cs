// Written for this build: the device communication editor's own page ApplicationsPage (not shipped), in its plainest working form.
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public class ApplicationsPage : UserControl, IEditorPage
    {
        DeviceCommunicationEditor _editor;

        public ApplicationsPage()
        {
            Name = "ApplicationsPage";
        }

        public void Initialize(DeviceCommunicationEditor editor)
        {
            _editor = editor;
        }

        public Control Control { get { return this; } }

        public Icon Icon { get { return null; } }

        public string PageName { get { return Strings.ApplicationsPageName; } }
    }
}

// Written for this build (family code, from its callers in 091's parameter search): the first page of an ALDARIO device editor, naming its editor.
using System.Windows.Forms;

namespace ALDARIO.Combivis.Base.DeviceEditor
{
    /// <summary>The page a device editor shows first; it leads back to its <see cref="ALDARIODeviceEditor"/>.</summary>
    public class ALDARIODeviceEditorPage : UserControl, IKEBDeviceEditorPage
    {
        public ALDARIODeviceEditorPage(ALDARIODeviceEditor editor)
        {
            ALDARIODeviceEditor = editor;
        }

        public ALDARIODeviceEditor ALDARIODeviceEditor { get; private set; }
    }
}

/*
 * Extends event replacement with a method that replaces an editor, given a Windows Forms control.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher
{
    public interface IEditorReplacer : IEventReplacer
    {
        void ReplaceEditor(Control control);

    }



}

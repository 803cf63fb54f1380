/*
 * Declares an Initialize step and the replacement of events on a Windows Forms control.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Events;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher
{
    public interface IEventReplacer
    {
        void Initialize();
        void ReplaceEvent(Control control);
    }
}

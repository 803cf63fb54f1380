/*
 * Adds disposal and a dialog Form setter to event replacement.
 */
using System;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher
{
    public interface IFormEventReplacer:IEventReplacer, IDisposable
    {
        void SetDialog(Form form);
    }
}

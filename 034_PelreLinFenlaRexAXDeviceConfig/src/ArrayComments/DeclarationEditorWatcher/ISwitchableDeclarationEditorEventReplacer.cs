using System.Windows.Forms;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher;

// This interface is applied to replace the events
// with the declaration editor.

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments.DeclarationEditorWatcher
{
    public interface ISwitchableDeclarationEditorEventReplacer : IViewEventReplacer
    {
        /// <summary>
        /// T is limited to disposable subscriber types; the method fires the watcher of type T for
        /// the given control.
        /// </summary>
        void FireViewWatcher<T>(Control control) where T : Itf.EditorWatcher.IBaseDisposableSubscriber;
    }
}

/*
 * Joins editor-open watching, editor subscription and IDisposable, and adds a notification for
 * when all system instances are available.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Events;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher
{
    public interface IBaseDisposableSubscriber : Core.Interface.IEditorOpenWatcher,
        Core.Interface.IBaseEditorSubscriber, IDisposable
    {
        void OnAllSystemInstancesAvailable();
    }
}

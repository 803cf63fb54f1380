using PELTELOR.ElreVia.DeviceObject;
using System;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// IEditorSubscriber interface to be implemented by all ideltaeditor instances.
    /// </summary>
    public interface IEditorSubscriber : IBaseEditorSubscriber
    {
        /// <summary>
        /// method handling parametermanager events
        /// </summary>
        /// <param name="sender">Parameter value changed</param>
        /// <param name="e">event arguments</param>
        /// <param name="reload">reload remark</param>
        void OnParameterChanged(object sender, ParameterChangedEventArgs e, out bool reload);
    }

    /// <summary>
    /// IEditorWatcherSubscriber interface to be implemented by all ideltaeditor instances.
    /// </summary>
    public interface IEditorWatcherSubscriber : IBaseEditorSubscriber
    {
        /// <summary>
        /// Object is belong to this watcher or not
        /// </summary>
        /// <param name="object">object</param>        
        /// <returns>true if comfirmed</returns>
        bool GetMatch(PELTELOR.ElreVia.Core.Objects.IObject @object);
    }
}

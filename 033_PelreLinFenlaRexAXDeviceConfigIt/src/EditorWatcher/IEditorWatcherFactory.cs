/*
 * Declares a factory with an Initialize step and two lookups that return lists of disposable
 * editor subscribers, one selected by a type parameter and one by a view.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Events;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher
{
    public interface IEditorWatcherFactory
    {
        void Initialize();
        IList<IBaseDisposableSubscriber> GetEditorWatchers<T>()
            where T : IBaseDisposableSubscriber;

        IList<IBaseDisposableSubscriber> GetEditorWatchers(IView view);

    }
}

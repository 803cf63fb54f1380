/*
 * Matches editor-watcher subscribers: subclasses decide for an IObject, and a view is matched
 * through the Object of its meta object.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher
{
    using System;
    using PELTELOR.ElreVia.Core.Objects;
    using ElreViaCoreViews = PELTELOR.ElreVia.Core.Views;

    using PelreLin.FenlaRex.Core.Interface;

    internal abstract class BaseEditorWatcher : IEditorWatcherSubscriber
    {
        public abstract bool GetMatch(IObject @object);

        /// <summary>
        /// Returns false for views that are not editors, or whose meta object or Object is null.
        /// </summary>
        public virtual bool GetMatch(ElreViaCoreViews.IView view)
        {
            if (!Utilities.GetMetaObject(view, out IMetaObject metaObject))
                return false;

            return this.GetMatch(metaObject.Object);
        }
    }
}

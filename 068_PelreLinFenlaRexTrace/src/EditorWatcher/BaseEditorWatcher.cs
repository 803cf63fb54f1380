using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Trace.EditorWatcher
{
    /// <summary>
    /// Abstract editor watcher class.
    /// </summary>
    internal abstract class BaseEditorWatcher : IEditorWatcherSubscriber
    {
        /// <summary>
        /// Determines whether subscriber is for a specific object that existing in the
        /// subscriber's target configuration.
        /// </summary>
        /// <param name="object">Object</param>
        /// <returns>True or false</returns>
        public abstract bool GetMatch(IObject @object);

        /// <summary>
        /// Determines whether subscriber is for a specific view that containing the
        /// subscriber's target configuration.
        /// </summary>
        /// <param name="view">View</param>
        /// <returns>True or false</returns>
        public virtual bool GetMatch(IView view)
        {
            // Views without a meta object never match, so subscribers only consider views backed
            // by a project object.
            if (Utility.GetMetaObject(view, out IMetaObject metaObject))
            {
                // Delegates to the object overload, so subclasses decide matching in one place.
                return this.GetMatch(metaObject.Object);
            }

            return false;
        }
    }
}

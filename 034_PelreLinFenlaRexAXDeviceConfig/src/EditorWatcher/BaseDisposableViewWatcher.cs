/*
 * Base for plugin watchers that register themselves with the editor publisher once all system
 * instances are available, and unregister when disposed. Matching a view is handed to a lazily
 * created subscriber of type T. When a matched view opens, its control's HandleDestroyed event is
 * routed to the subclass's OnControlDestroyed. Subclasses supply the page name that TryGetPage
 * uses to find a control inside a collection.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher
{
    internal abstract class BaseDisposableViewWatcher<T> : IBaseDisposableSubscriber, IEditorOpenWatcher, IBaseEditorSubscriber, IDisposable where T : IEditorWatcherSubscriber
    {
        protected abstract string TargetEditorPageName { get; }

        /// <summary>
        /// The subscriber is created on first access through T's parameterless constructor; if that
        /// yields null, creation is tried again on the next access.
        /// </summary>
        protected IEditorWatcherSubscriber EditorSubscriber => _editorSubscriber ??
                                                               (_editorSubscriber = Activator.CreateInstance(typeof(T)) as IEditorWatcherSubscriber);

        public virtual void OnAllSystemInstancesAvailable()
        {
            APEnvironment.EditorPublisherFactory.Create().Register(this);
        }

        public virtual void OnViewOpened(IView view)
        {
            view.Control.HandleDestroyed += HandleControlDestroyed;
        }

        protected virtual void HandleControlDestroyed(object sender, EventArgs e)
        {
            OnControlDestroyed();
        }

        public virtual bool GetMatch(IView view)
        {
            // A missing subscriber gives false rather than a null dereference.
            return EditorSubscriber != null && EditorSubscriber.GetMatch(view);
        }

        protected bool TryGetPage(Control.ControlCollection controlCollection, out Control page)
        {
            return Utilities.TryGetTargetControl(controlCollection, TargetEditorPageName, out page);
        }

        protected abstract void OnControlDestroyed();

        protected virtual void Dispose(bool disposing)
        {
            // Guards against a second Unregister when Dispose is called more than once.
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                APEnvironment.EditorPublisherFactory.Create().Unregister(this);
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private IEditorWatcherSubscriber _editorSubscriber;
        private bool _disposed;
    }
}

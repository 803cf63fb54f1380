using PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.Trace.EditorWatcher
{
    /// <summary>
    /// Basic disposable editor watcher class.
    /// </summary>
    /// <typeparam name="T">The type of the editor subscriber. </typeparam>
    /// <seealso cref="PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher.IBaseDisposableSubscriber" />
    /// <seealso cref="PelreLin.FenlaRex.Core.Interface.IEditorOpenWatcher"/>
    /// <seealso cref="System.IDisposable" />
    internal abstract class BaseDisposableViewWatcher<T> : IBaseDisposableSubscriber
        where T : IEditorWatcherSubscriber
    {
        /// <summary>
        /// Created on first use through T's public parameterless constructor;
        /// Activator.CreateInstance throws if T has none.
        /// </summary>
        private IEditorWatcherSubscriber _editorSubscriber;

        /// <summary>
        /// To detect redundant calls
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// Gets the target editor page name.
        /// </summary>
        protected abstract string TargetEditorPageName { get; }

        /// <summary>
        /// Gets the editor subscriber.
        /// </summary>
        protected IEditorWatcherSubscriber EditorSubscriber
        {
            get
            {
                return _editorSubscriber ??
                    (_editorSubscriber = Activator.CreateInstance(typeof(T)) as IEditorWatcherSubscriber);
            }
        }

        /// <summary>
        /// Called when [all system instances available].
        /// </summary>
        public virtual void OnAllSystemInstancesAvailable()
        {
            // Registration is deferred until all system instances exist, and it is undone only by
            // Dispose(true).
            APEnvironment.EditorPublisherFactory.Create().Register(this);
        }

        /// <summary>
        /// Called when [view opened].
        /// </summary>
        /// <param name="view">The view.</param>
        public virtual void OnViewOpened(PELTELOR.ElreVia.Core.Views.IView view)
        {
            // The handler is never removed here; each call for the same view adds another
            // subscription, and OnControlDestroyed runs once per subscription.
            view.Control.HandleDestroyed += HandleControlDestroyed;
        }

        /// <summary>
        /// Handles the control destroyed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void HandleControlDestroyed(object sender, EventArgs e)
        {
            OnControlDestroyed();
        }

        /// <summary>
        /// Called when [control destroyed].
        /// </summary>
        protected abstract void OnControlDestroyed();

        /// <summary>
        /// Gets the match.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <returns>true for matching, otherwise false.</returns>
        public virtual bool GetMatch(PELTELOR.ElreVia.Core.Views.IView view)
        {
            // Which views are watched is decided entirely by the subscriber of type T.
            return EditorSubscriber != null &&
                    EditorSubscriber.GetMatch(view);
        }

        /// <summary>
        /// Tries to get page.
        /// </summary>
        /// <param name="controlCollection">The control collection.</param>
        /// <param name="page">The page.</param>
        /// <returns>if found return true and output Control.</returns>
        protected bool TryGetPage(Control.ControlCollection controlCollection, out Control page)
        {
            // Finds the child control named by TargetEditorPageName.
            return Utility.TryGetTargetControl(controlCollection, TargetEditorPageName, out page);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return here, so unregistration happens at most once.
            if (_disposed)
            {
                return;
            }

            // Unregistration runs only on explicit disposal, never when disposing is false.
            if (disposing)
            {
                // Unregister
                APEnvironment.EditorPublisherFactory.Create().Unregister(this);
            }

            _disposed = true;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

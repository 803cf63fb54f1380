using System;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Trace.EditorWatcher
{
    /// <summary>
    /// Abstract class encapsulating subscriber base pattern.
    /// </summary>
    /// <typeparam name="T">Subscriber type</typeparam>
    /// <typeparam name="W">Event replacer type</typeparam>
    internal abstract class BaseDisposableSubscriber<T, W> : BaseDisposableViewWatcher<T>, IBaseEditorEventReplaceSubscriber, IBaseDisposableSubscriber
        where T : IEditorWatcherSubscriber
        where W : IEventReplacer
    {
        #region Fields

        /// <summary>
        /// Event replacer.
        /// </summary>
        protected IEventReplacer _eventReplacer;

        /// <summary>
        /// Watched views not yet closed; they all share the one replacer.
        /// </summary>
        private int _openViewCount;

        #endregion

        #region Properties

        /// <summary>
        /// Get the event replacer.
        /// </summary>
        protected IEventReplacer EventReplacer
        {
            get
            {
                // Created lazily on first use from W's parameterless constructor; if the instance
                // is not an IEventReplacer the field stays null and creation is retried on the
                // next access.
                return _eventReplacer ?? (_eventReplacer = Activator.CreateInstance(typeof(W)) as IEventReplacer);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called when all system instances are known ready. Used to delay control customization
        /// to a moment when all plug-ins and engine or other components have finished their startup code.
        /// </summary>
        public override void OnAllSystemInstancesAvailable()
        {
            base.OnAllSystemInstancesAvailable();
            // Runs after the base has finished its own startup work, so the replacer is
            // initialized only once all other components are ready.
            this.EventReplacer?.Initialize();
        }

        /// <summary>
        /// Replace the given view event handler.
        /// </summary>
        /// <param name="view">View containing control to be replaced</param>
        public virtual void ReplaceEvent(IView view)
        {
            // A replacer made anew after the last view closed is initialized as the first one was.
            if (_eventReplacer == null)
            {
                this.EventReplacer?.Initialize();
            }
            // A blank target name never matches, so only the nested page search below is used
            // then.
            if (!string.IsNullOrWhiteSpace(TargetEditorPageName) && view.Control.Name.Equals(this.TargetEditorPageName, StringComparison.OrdinalIgnoreCase))
            {
                this.EventReplacer.ReplaceEvent(view.Control);
            }
            else
            {
                // When the view's own control is not the target page, look for it among its child
                // controls; no match leaves the view untouched.
                if (TryGetPage(view.Control.Controls, out Control control))
                {
                    this.EventReplacer.ReplaceEvent(control);
                }
            }
        }

        /// <summary>
        /// Counts the view, once for each destroy subscription the base makes.
        /// </summary>
        /// <param name="view">The opened view</param>
        public override void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);
            _openViewCount++;
        }

        /// <summary>
        /// Release all resources once the last watched view has closed.
        /// </summary>
        protected override void OnControlDestroyed()
        {
            if (--_openViewCount > 0)
            {
                return;
            }
            // Reads the field rather than the property so that closing a view never creates a
            // replacer just to dispose it.
            if (_eventReplacer != null)
            {
                if (_eventReplacer is IDisposable disposable)
                {
                    disposable.Dispose();
                }
                // Cleared so the next access to EventReplacer builds a fresh instance.
                _eventReplacer = null;
            }
        }

        #endregion
    }
}

/*
 * Lazily builds one event replacer of type W per subscriber and uses it to swap event handlers on
 * a view's control. ReplaceEvent acts on the view's own control when its name matches
 * TargetEditorPageName. Otherwise it acts on the control that TryGetPage yields from the view's
 * child controls. The replacer is initialized once all system instances are available and is
 * disposed and dropped when the control is destroyed.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher
{
    using ElreViaCoreViews = PELTELOR.ElreVia.Core.Views;

    using PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher;
    using PELTELOR.ElreVia.Core.Views;

    internal abstract class BaseDisposableSubscriber<T, W> : BaseDisposableViewWatcher<T>, IBaseEditorEventReplaceSubscriber
        where T : Core.Interface.IEditorWatcherSubscriber
        where W : IEventReplacer
    {
        protected IEventReplacer _eventReplacer;
        protected IEventReplacer EventReplacer
        {
            get
            {
                // Activator.CreateInstance needs W to have a public parameterless constructor. The
                // instance is cached in _eventReplacer and reused until OnControlDestroyed clears
                // it.
                return this._eventReplacer ?? (this._eventReplacer = System.Activator.CreateInstance(typeof(W)) as IEventReplacer);
            }
        }

        public override void OnAllSystemInstancesAvailable()
        {
            base.OnAllSystemInstancesAvailable();

            // Reading the property here creates the replacer if needed before Initialize runs.
            this.EventReplacer?.Initialize();
        }

        public virtual void ReplaceEvent(ElreViaCoreViews.IView view)
        {
            // The match ignores case. A blank target name skips the direct match and falls through
            // to the child search.
            if (!string.IsNullOrWhiteSpace(this.TargetEditorPageName)
                && view.Control.Name.Equals(this.TargetEditorPageName, System.StringComparison.OrdinalIgnoreCase))
            {
                this.EventReplacer.ReplaceEvent(view.Control);
                return;
            }

            if (this.TryGetPage(view.Control.Controls, out System.Windows.Forms.Control targetControl))
            {
                this.EventReplacer.ReplaceEvent(targetControl);
            }
        }

        protected override void OnControlDestroyed()
        {
            if (null != this._eventReplacer)
            {
                (this._eventReplacer as System.IDisposable)?.Dispose();
                // Clearing the field makes the next EventReplacer access build and return a fresh
                // instance.
                this._eventReplacer = null;
            }
        }
    }
}

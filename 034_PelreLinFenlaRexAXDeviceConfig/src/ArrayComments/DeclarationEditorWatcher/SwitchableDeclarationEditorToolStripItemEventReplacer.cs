/*
 * Hooks the Click event of every item on the toolbar of a switchable declaration editor, and on
 * each click fires the editor watchers again for the editor view that holds the toolbar. The
 * overridden ReplaceEvent accepts only a toolbar whose parent is the switchable editor. It
 * remembers that toolbar and attaches NewEventHandler to each item. On a click, the handler
 * resolves the current object's application. If that application is online, only
 * WatchListViewWatcher subscribers are fired; otherwise every watcher the factory returns for the
 * view is fired. Dispose detaches the handler from the remembered toolbar's items.
 */
using PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments.DeclarationEditorWatcher
{
    class SwitchableDeclarationEditorToolStripItemEventReplacer : BaseEventReplacer, ISwitchableDeclarationEditorEventReplacer
    {
        protected override string SourceControlName { get { return "_toolBar"; } }

        protected override string SourceEventName { get { return "Click"; } }

        private string ToolStripParentName { get { return "SwitchableDeclarationEditor"; } }

        /// <summary>
        /// Toolbar from the latest ReplaceEvent call, kept so Dispose can detach the click handler
        /// from its items.
        /// </summary>
        private ToolStrip ToolStrip { get; set; }

        protected override void NewEventHandler(object sender, EventArgs e)
        {
            try
            {
                var toolStripItem = sender as ToolStripItem;
                if (toolStripItem == null) return;

                var metaObjectStub = Utility.GetMetaObjectStub();
                if (metaObjectStub == null) return;

                // When no ancestor application is found, the primary project's active application
                // is used instead.
                var appGuid = Utility.GetAncestorApplicationGuid(metaObjectStub);
                if (appGuid == Guid.Empty)
                {
                    appGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
                }

                // The toolbar holding the clicked item is the starting point for the walk up to
                // the editor view.
                var control = toolStripItem.GetCurrentParent();
                if (control == null) return;

                // For an online application only the watch list watchers are run, and the general
                // watcher pass below is skipped.
                if (Utility.IsApplicationOnline(appGuid))
                {
                    FireViewWatcher<WatchListViewWatcher>(control);
                    return;
                }

                FireViewWatcher(control);
            }
            catch (Exception exception)
            {
                APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), exception.Message);
            }
        }

        /// <summary>
        /// Notifies every watcher the factory returns for the view. Each is cast to
        /// IEditorOpenWatcher and told the view opened, and those that also replace events hook the
        /// view again. A subscriber that does not implement IEditorOpenWatcher throws on the cast,
        /// which ends the loop; the exception is logged by NewEventHandler.
        /// </summary>
        private void FireViewWatcher(Control control)
        {
            IView targetView = null;
            if (!TryGetEditorView(control, out targetView))
            {
                return;
            }

            var targetSubscribers = EditorWatcherFactory.Instance.GetEditorWatchers(targetView);
            foreach (var disposableSubscriber in targetSubscribers)
            {
                var disposableWatcher = (IEditorOpenWatcher)disposableSubscriber;
                disposableWatcher.OnViewOpened(targetView);

                var disposableEventReplacer = disposableSubscriber as IBaseEditorEventReplaceSubscriber;
                disposableEventReplacer?.ReplaceEvent(targetView);
            }
        }

        /// <summary>
        /// Unlike the private overload, this takes every registered watcher of type T and notifies
        /// only those whose GetMatch accepts the view. SwitchableDeclarationEditorWatcher calls it
        /// through ISwitchableDeclarationEditorEventReplacer.
        /// </summary>
        public void FireViewWatcher<T>(Control control) where T : IBaseDisposableSubscriber
        {
            IView targetView = null;
            if (!TryGetEditorView(control, out targetView))
            {
                return;
            }

            var targetSubscribers = EditorWatcherFactory.Instance.GetEditorWatchers<T>();
            foreach (var disposableSubscriber in targetSubscribers)
            {
                if (!((IBaseEditorSubscriber)disposableSubscriber).GetMatch(targetView)) continue;

                var disposableWatcher = (IEditorOpenWatcher)disposableSubscriber;
                disposableWatcher.OnViewOpened(targetView);

                var disposableEventReplacer = disposableSubscriber as IBaseEditorEventReplaceSubscriber;
                disposableEventReplacer?.ReplaceEvent(targetView);
            }
        }

        /// <summary>
        /// Walks up the parent chain from the control, looking for a control whose name is one of
        /// the four editor names, compared ignoring case. It returns that control when it
        /// implements IView. The walk ends once it steps to a control whose Parent is null, without
        /// testing that control.
        /// </summary>
        private bool TryGetEditorView(Control control, out IView view)
        {
            Control editor = null;
            do
            {
                if (control.Name.Equals("POUEditor", StringComparison.OrdinalIgnoreCase) ||
                    control.Name.Equals("GVLEditor", StringComparison.OrdinalIgnoreCase) ||
                    control.Name.Equals("TasklocalGVLEditor", StringComparison.OrdinalIgnoreCase) ||
                    control.Name.Equals("MethodEditor", StringComparison.OrdinalIgnoreCase))
                {
                    editor = control;
                    break;
                }
                control = control.Parent;
            }
            while (control.Parent != null);

            view = editor as IView;
            return view != null;
        }

        protected override void ReplaceEvent<T>(T control, string eventName, Delegate dNew)
        {
            if (control == null) return;

            var toolStrip = control as ToolStrip;
            if (toolStrip == null) return;
            // Only toolbars whose parent is named as the switchable declaration editor are hooked;
            // any other toolbar is left alone.
            if (!toolStrip.Parent.Name.Equals(ToolStripParentName, StringComparison.OrdinalIgnoreCase)) return;
            if (String.IsNullOrEmpty(eventName)) return;

            try
            {
                ToolStrip = toolStrip;
                foreach (ToolStripItem btn in toolStrip.Items)
                {
                    // Removing before adding keeps one subscription per item when ReplaceEvent
                    // runs again on the same toolbar.
                    btn.Click -= NewEventHandler;
                    btn.Click += NewEventHandler;
                }
            }
            catch (Exception exception)
            {
                APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), exception.Message);
            }
        }

        /// <summary>
        /// Only items present on the remembered toolbar are unhooked; the base class then does its
        /// own disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (ToolStrip != null)
                {
                    foreach (ToolStripItem btn in ToolStrip.Items)
                    {
                        btn.Click -= NewEventHandler;
                    }
                }
            }

            base.Dispose(disposing);
        }
    }
}

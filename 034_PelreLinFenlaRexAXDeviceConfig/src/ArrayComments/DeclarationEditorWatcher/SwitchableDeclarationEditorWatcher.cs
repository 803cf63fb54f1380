/*
 * Watches switchable declaration editors of POU and GVL objects and, when the object's application
 * is online, works on the editor's mode so the tabular and watch list watchers can act on it.
 * ReplaceEvent finds the switchable editor page and hooks its toolbar clicks through
 * SwitchableDeclarationEditorToolStripItemEventReplacer, then checks the application state. The
 * switch runs on the view control's thread through Invoke, both from ReplaceEvent and from the
 * base class timer. It sets the page's private Mode to another value and back, then fires the
 * watchers.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.TabularDeclarationEditor;

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments.DeclarationEditorWatcher
{
    [TypeGuid("{8318337E-AD7D-404A-9503-AE51598CB824}")]
    class SwitchableDeclarationEditorWatcher : BaseDeclarationEditorWatcher<TabularDeclarationEditorMathcer, SwitchableDeclarationEditorToolStripItemEventReplacer>,
        IEditorEventReplaceSubscriber
    {
        protected override string TargetEditorPageName { get { return "SwitchableDeclarationEditor"; } }

        /// <summary>
        /// Delegate type used to marshal SwitchToTabularEditor onto the view control's thread with
        /// Control.Invoke.
        /// </summary>
        private delegate void SwitchEditorDelegate(IView view);

        public override void ReplaceEvent(IView view)
        {
            Control targetPage = null;
            if (!TryGetPage(view.Control.Controls, out targetPage)) return;

            // Toolbar hooks are installed for every matched page, online or not, so later clicks
            // can fire the watchers again.
            EventReplacer.ReplaceEvent(targetPage);

            IfOnlineSwitchToTabularEditor(view);

        }

        private void IfOnlineSwitchToTabularEditor(IView view)
        {
            try
            {
                var editor = view as IEditor;
                if (editor != null)
                {
                    // Here an object with no ancestor application counts as offline; the toolbar
                    // handler instead falls back to the active application.
                    var appGuid = Utility.GetAncestorApplicationGuid(APEnvironment.ObjectMgr.GetMetaObjectStub(editor.ProjectHandle, editor.ObjectGuid));
                    if (appGuid != Guid.Empty && Utility.IsApplicationOnline(appGuid))
                    {
                        // Invoke blocks until SwitchToTabularEditor has finished on the control's
                        // thread; any exception from it ends in the empty catch.
                        view.Control.Invoke(new SwitchEditorDelegate(SwitchToTabularEditor), new object[] { view });
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void SwitchToTabularEditor(IView view)
        {
            Control targetPage = null;
            // Hooks the page again before switching, so the toolbar handlers are in place whether
            // this runs from ReplaceEvent or from the timer.
            if (TryGetPage(view.Control.Controls, out targetPage))
            {
                EventReplacer.ReplaceEvent(targetPage);
            }

            var editorSwitched = SetToTabularMode(view);

            var eventReplacer = EventReplacer as ISwitchableDeclarationEditorEventReplacer;

            // Tabular editor watchers fire only when the mode change actually ran; watch list
            // watchers fire in every case.
            if (editorSwitched)
            {
                eventReplacer.FireViewWatcher<TabularDeclarationEditorWatcher>(view.Control);
            }

            eventReplacer.FireViewWatcher<WatchListViewWatcher>(view.Control);
        }

        private bool SetToTabularMode(IView view)
        {
            if (!GetMatch(view)) return false;
            Control targetPage = null;
            if (!TryGetPage(view.Control.Controls, out targetPage)) return false;

            // _mode must read as an Enum; all values of its enum type are candidates for the
            // temporary mode.
            var mode = Reflection.GetPrivateFieldValue(targetPage, "_mode") as Enum;
            var enumValues = mode.GetType().GetEnumValues();

            var graphicalButton = Reflection.GetPrivateFieldValue(targetPage, "_textualButtonItem") as ToolStripButton;
            // The mode change is skipped unless the button read from _textualButtonItem is
            // checked.
            if (!graphicalButton.Checked) return false;

            // Mode is set to the first enum value whose name differs from the current one and then
            // back to the current value, so the page ends in its original mode after the setter
            // has run twice. For example, with values A and B and current mode B, it sets A, then
            // B.
            foreach (var enumValue in enumValues)
            {
                if (!enumValue.ToString().Equals(mode.ToString()))
                {
                    Reflection.SetProperty(targetPage, "Mode", enumValue);
                    Reflection.SetProperty(targetPage, "Mode", mode);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The timer path does nothing for a view that is a disposed Control; otherwise it marshals
        /// the same switch onto the view's thread.
        /// </summary>
        protected override void TimerDoWork(TimerState state, Control page)
        {
            var editorControl = state.View as Control;
            if (editorControl != null && editorControl.IsDisposed) return;

            state.View.Control.Invoke(new SwitchEditorDelegate(SwitchToTabularEditor), new object[] { state.View });
        }
    }
}

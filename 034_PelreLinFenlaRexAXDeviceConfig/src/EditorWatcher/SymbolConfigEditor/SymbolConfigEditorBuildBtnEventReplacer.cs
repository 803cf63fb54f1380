/*
 * Hooks the Click event of two build controls in a symbol configuration editor and routes both to
 * a handler that compiles and generates code. The two controls are a button found by name and a
 * tool strip item under the top tool strip. ReplaceEvent sets up the handler once and then applies
 * it to both controls. The handler locates the editor through the sender's parent chain and builds
 * the parent object of the edited meta object.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher.SymbolConfigEditor
{
    using System;
    using System.Windows.Forms;

    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Objects;

    using PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher;
    using System.Linq;

    internal class SymbolConfigEditorBuildBtnEventReplacer : BaseEventReplacer
    {
        /// <summary>
        /// Message key passed to MessageService.Error when the build throws.
        /// </summary>
        private const string EXCEPTION_DURING_BUILD_MSG_KEY = "SymbolConfigEditorExceptionDuringBuild";

        private string RefreshHintBuildButtonName => "_lblRefreshHintBuildButton";
        private string TopToolStripName => "_topToolStrip";
        private string BuildToolStripButtonName => "_BuildToolStripButton";

        protected override string SourceControlName => string.Empty;
        protected override string SourceEventName => "Click";

        /// <summary>
        /// Event field that carries NewEventHandler into the base class's ReplaceEvent helpers.
        /// </summary>
        private event EventHandler _eventHandler;

        public override void ReplaceEvent(Control control)
        {
            // The null check means repeated ReplaceEvent calls add NewEventHandler only once, so
            // one click runs one build.
            if (null == this._eventHandler)
                this._eventHandler += this.NewEventHandler;

            this.ReplaceRefreshHintBuildButtonEvent(control);
            this.ReplaceBuildToolStripButtonEvent(control);
        }

        private void ReplaceRefreshHintBuildButtonEvent(Control control)
        {
            this.TryGetCtrlReplaceEvent(control, RefreshHintBuildButtonName, _eventHandler);
        }

        private void ReplaceBuildToolStripButtonEvent(Control control)
        {
            // Recursive name search. If no ToolStrip with that name exists, only the button is
            // hooked.
            if (!Utilities.TryGetTargetControl(control.Controls, TopToolStripName, out ToolStrip toolStrip))
                return;

            // Passing true also searches nested drop-down items.
            var items = toolStrip.Items.Find(BuildToolStripButtonName, true);
            if (items.Length > 0)
            {
                // 只會找到一個同名控件，所以取第一個 item.
                ToolStripItem item = items.First();
                this.ReplaceEvent(item, this.SourceEventName, _eventHandler);
            }
        }

        /// <summary>
        /// Shows the wait cursor for the whole build. The finally block restores the previous
        /// cursor on every exit path, including the early returns.
        /// </summary>
        protected override void NewEventHandler(object sender, EventArgs e)
        {
            var tempCursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // A null editor, for example when the sender's layout is unexpected, ends the
                // handler without building.
                var editor = this.GetEditor(sender);
                if (null == editor)
                    return;

                var editorMetaObj = editor.GetObjectToRead();
                if (null != editorMetaObj)
                {
                    // GenerateCode runs only when Compile returns true. Both calls use the
                    // ParentObjectGuid of the editor's meta object.
                    if (APEnvironment.LanguageModelMgr.Compile(editorMetaObj.ParentObjectGuid))
                    {
                        APEnvironment.LanguageModelMgr.GenerateCode(editorMetaObj.ParentObjectGuid, false, true);
                    }
                }

                return;
            }
            catch (Exception ex)
            {
                // Exceptions are reported to the user and not rethrown, so the click handler never
                // propagates them.
                APEnvironment.MessageService.Error(ex.Message, EXCEPTION_DURING_BUILD_MSG_KEY, ex);
                return;
            }
            finally
            {
                Cursor.Current = tempCursor;
            }
        }

        /// <summary>
        /// For a tool strip item, the editor is expected to be the parent of the item's owning
        /// strip. For a button, the editor is the parent of its TableLayoutPanel. Any other sender
        /// or layout yields null.
        /// </summary>
        private IEditor GetEditor(object sender)
        {
            if (sender is ToolStripItem)
            {
                return ((ToolStripItem)sender).Owner.Parent as IEditor;
            }
            else if (sender is Button)
            {
                var tlp = (sender as Button).Parent as TableLayoutPanel;
                if (null != tlp)
                {
                    return tlp.Parent as IEditor;
                }
            }

            return null;
        }
    }
}

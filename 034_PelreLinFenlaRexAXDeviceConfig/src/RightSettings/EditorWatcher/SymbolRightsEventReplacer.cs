/*
 * Replaces the Click handler of a button named button1 with one that navigates to the symbol
 * rights page of the controller's device editor. The handler takes the active view's object, finds
 * its controller in the project structure, opens that controller's device editor, and walks it
 * with NavigateService: tab control, rights settings page, selection tool strip, combo box, and
 * finally the combo item whose control is named symbolRightsPage. Any step that finds nothing ends
 * the handler quietly, keeping whatever selections were made up to that point.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher;
using PelreLin.FenlaRex.AXDeviceConfig.EventReplacer;
using PelreLin.FenlaRex.AXDeviceConfig.ViewModel.CommandService;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings.EditorWatcher
{
    internal class SymbolRightsEventReplacer : BaseEventReplacer
    {
        private const string TARGET_TAB_NAME = "RightSettingsConfigPage";

        private const string TARGET_CONTROL_TYPE_NAME = "_tabControl";

        private const string RIGHT_SELECTION_TOOLSTRIP_NAME = "rightSelectionToolStrip";

        private const string RIGHT_SELECTION_CBX_NAME = "RightSettingsEditorSelection";

        private const string SYMBOL_RIGHT_NAME = "symbolRightsPage";

        #region Override

        protected override string SourceControlName => "button1";

        protected override string SourceEventName => "Click";

        /// <inheritdoc />
        protected override void NewEventHandler(object sender, EventArgs e)
        {
            // Saved so the finally block puts the cursor back however the handler exits.
            Cursor cursor = Cursor.Current;
            try
            {
                if (!FindEditorControl(out Control editorControl))
                {
                    return;
                }

                // Searches by name ignoring case and accepts only a TabControl; a null result
                // fails the pattern and returns.
                if (!(NavigateService.GetControlByName<TabControl>(editorControl, TARGET_CONTROL_TYPE_NAME) is TabControl source))
                {
                    return;
                }

                // The page must hold an IEditorPage control named RightSettingsConfigPage; that
                // page becomes selected.
                TabPage tabPage = NavigateService.SelectTabPage<IEditorPage>(source, TARGET_TAB_NAME);
                if (null == tabPage)
                {
                    // Fallback: with no rights settings page, the page holding symbolRightsPage is
                    // selected directly and the tool strip steps are skipped.
                    NavigateService.SelectTabPage<IEditorPage>(source, SYMBOL_RIGHT_NAME);
                    return;
                }

                if (!(NavigateService.GetControlByName<ToolStrip>(tabPage, RIGHT_SELECTION_TOOLSTRIP_NAME) is ToolStrip toolStrip))
                {
                    return;
                }

                // Looks only among the tool strip's top-level items.
                ToolStripComboBox comboBox = NavigateService.SelectToolStripItem<ToolStripComboBox>(toolStrip, RIGHT_SELECTION_CBX_NAME);
                if (null == comboBox)
                {
                    return;
                }

                // The return value is discarded; the call is made for its effect of setting
                // SelectedItem.
                _ = NavigateService.SelectToolStripComboBox(comboBox, GetComboBoxItem()) as Control;
            }
            finally
            {
                Cursor.Current = cursor;
            }
        }

        /// <inheritdoc />
        protected override Control GetSourceControl(Control control, string controlName)
        {
            // The name argument is ignored; the search always uses SourceControlName and accepts
            // only a Button.
            return NavigateService.GetControlByName<Button>(control, SourceControlName);
        }
        #endregion Override

        /// <summary>
        /// Predicate for SelectToolStripComboBox: true only for a SymbolAuthorizationPageDelegate,
        /// or a subtype, whose Control is named symbolRightsPage, ignoring case.
        /// </summary>
        private static Func<object, bool> GetComboBoxItem()
        {
            return item =>
            {
                if (!typeof(SymbolAuthorizationPageDelegate).IsAssignableFrom(item.GetType()))
                {
                    return false;
                }

                if ((item as SymbolAuthorizationPageDelegate).Control.Name.Equals(SYMBOL_RIGHT_NAME, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

                return false;
            };
        }

        /// <summary>
        /// Every failed lookup returns false with control left null; only a successfully opened
        /// editor returns true together with its Control.
        /// </summary>
        private bool FindEditorControl(out Control control)
        {
            control = null;

            // The active view is read through IFrame17; without that interface navigation stops
            // here.
            if (!(APEnvironment.Engine.Frame is IFrame17 iframe17))
            {
                return false;
            }

            if (null == iframe17.ActiveView)
            {
                return false;
            }

            if (!AXDeviceConfig.EditorWatcher.Utilities.GetMetaObject(iframe17.ActiveView, out IMetaObject currentMetaObject))
            {
                return false;
            }

            // The active view's object need not be the controller itself; its node's controller
            // GUID leads to the stub that is opened.
            IMetaObjectStub metaObjectStub = GetTargetMetaObjectStub(currentMetaObject.ProjectHandle, currentMetaObject.ObjectGuid);
            if (null == metaObjectStub)
            {
                return false;
            }

            // Opens the controller with the default editor registered for IDeviceObject; only its
            // Control is used.
            IEditorView editor = NavigateService.OpenEditorView<IDeviceObject>(metaObjectStub);
            if (null == editor)
            {
                return false;
            }

            control = editor.Control;
            return true;
        }

        private IMetaObjectStub GetTargetMetaObjectStub(int projectHandle, Guid currentObjectGuid)
        {
            // Null when the current object has no node in this project, which ends the navigation.
            IPSNode node = APEnvironment.PSHelper.FindNode(currentObjectGuid, projectHandle);
            if (null == node)
            {
                return null;
            }

            Guid controllerGuid = APEnvironment.PSHelper.GetControllerGuid(node);
            return APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, controllerGuid);
        }
    }
}

// 283's own code that was not shipped, written for this build: the style editor, here with its strings page.
// Its undo manager is the host's (created through the component model).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    public class StyleControl : UserControl
    {
        static readonly Guid GUID_EDIT_UNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
        static readonly Guid GUID_EDIT_REDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");

        readonly IUndoManager _undoManager;
        readonly StyleControlLocalization _localizationPage;
        StyleModel _model;

        public StyleControl()
        {
            _undoManager = APEnvironment.CreateUndoManager();
            _localizationPage = new StyleControlLocalization(this);
            _localizationPage.Dock = DockStyle.Fill;
            Controls.Add(_localizationPage);
        }

        public StyleModel Model
        {
            get { return _model; }
        }

        public StyleControlLocalization LocalizationPage
        {
            get { return _localizationPage; }
        }

        /// <summary>
        /// Shows the style; the undo history of the previous one is dropped.
        /// </summary>
        public void SetModel(StyleModel model)
        {
            _model = model;
            _undoManager.Clear();
            _localizationPage.SetModel(model);
        }

        /// <summary>
        /// Runs the action and records it for undo; an action that throws is not recorded.
        /// </summary>
        internal object PerformUndoAction(IUndoableAction action)
        {
            object result = action.Redo();
            _undoManager.AddAction(action);
            if (!_undoManager.InCompoundAction)
            {
                _localizationPage.ExecuteOptionalDeferredActions();
            }
            return result;
        }

        internal void BeginCompoundAction()
        {
            _undoManager.BeginCompoundAction(string.Empty);
        }

        internal void EndCompoundAction()
        {
            _undoManager.EndCompoundAction();
            if (!_undoManager.InCompoundAction)
            {
                _localizationPage.ExecuteOptionalDeferredActions();
            }
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == GUID_EDIT_UNDO)
            {
                return _model != null && !_model.ReadOnly && _undoManager.CanUndo;
            }
            if (commandGuid == GUID_EDIT_REDO)
            {
                return _model != null && !_model.ReadOnly && _undoManager.CanRedo;
            }
            return _model != null && _localizationPage.CanExecuteStandardCommand(commandGuid);
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == GUID_EDIT_UNDO)
            {
                _undoManager.Undo();
                _localizationPage.ExecuteOptionalDeferredActions();
            }
            else if (commandGuid == GUID_EDIT_REDO)
            {
                _undoManager.Redo();
                _localizationPage.ExecuteOptionalDeferredActions();
            }
            else
            {
                _localizationPage.ExecuteStandardCommand(commandGuid);
            }
        }
    }
}

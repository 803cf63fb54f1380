// 283's own code that was not shipped, written for this build: base of the style editor's undo actions.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    /// <summary>
    /// An action on one page of the style editor. Redo and Undo run the action's step with the page's
    /// view updates held back; the page's deferred work runs when the step is done.
    /// </summary>
    internal abstract class AbstractUndoAction : IUndoableAction
    {
        readonly IStyleModelDisplayControl _control;

        protected AbstractUndoAction(IStyleModelDisplayControl control)
        {
            _control = control;
            // The style is taken now: the action works on the style it was made for, even if the
            // editor is given another one later.
            _dataModel = control.ParentControl.Model.DataModel;
        }

        readonly StyleDataModel _dataModel;

        protected abstract StyleControlPageType AffectedPage { get; }

        protected StyleDataModel DataModel { get { return _dataModel; } }

        protected StyleControlLocalization LocalizationControl { get { return (StyleControlLocalization)_control; } }

        protected abstract void DoRedo();

        protected abstract void DoUndo();

        public virtual string Description { get { return GetType().Name; } }

        public virtual object Redo()
        {
            _control.BeginUpdate();
            try
            {
                DoRedo();
            }
            finally
            {
                _control.EndUpdate();
            }
            return null;
        }

        public virtual object Undo()
        {
            _control.BeginUpdate();
            try
            {
                DoUndo();
            }
            finally
            {
                _control.EndUpdate();
            }
            return null;
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }
    }
}

// Written for this build: part of 004's own code that was not shipped (an undo step of two procedures).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>An undo step that redoes and undoes by calling its two procedures (as the sequence editor's own change).</summary>
    internal class GenericAction : IUndoableAction
    {
        readonly IModuleStepEditor _mse;
        readonly Action _redo;
        readonly Action _undo;
        readonly string _stRedo;
        readonly string _stUndo;

        public GenericAction(IModuleStepEditor mse, Action redo, Action undo, string stRedoDescription, string stUndoDescription)
        {
            _mse = mse;
            _redo = redo ?? throw new ArgumentNullException("redo");
            _undo = undo ?? throw new ArgumentNullException("undo");
            _stRedo = stRedoDescription;
            _stUndo = stUndoDescription;
        }

        public string Description
        {
            get { return _stRedo; }
        }

        public string UndoDescription
        {
            get { return _stUndo; }
        }

        public object Redo()
        {
            Run(_redo);
            return null;
        }

        public object Undo()
        {
            Run(_undo);
            return null;
        }

        void Run(Action action)
        {
            if (_mse == null)
            {
                action();
                return;
            }
            using (new MSEEditWrapper(_mse))
                action();
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }
    }
}

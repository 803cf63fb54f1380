// Written for this build: the base of the unit-conversion editor's undo actions (the part's own class was not shipped).
namespace PELTELOR.ElreVia.UnitConversionEditor
{
    using System;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>An undoable action of the editor: the host's undo manager calls Undo and Redo, which run the action's DoUndo and DoRedo.</summary>
    public abstract class AbstractUndoAction : IUndoableAction
    {
        protected AbstractUndoAction(UnitConversionEditor editor)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");
            Editor = editor;
        }

        protected UnitConversionEditor Editor { get; private set; }

        public abstract string Description { get; }

        public object Undo()
        {
            return DoUndo();
        }

        public object Redo()
        {
            return DoRedo();
        }

        /// <summary>Each action is undone on its own.</summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        protected abstract object DoUndo();

        protected abstract object DoRedo();
    }
}

/*
 * Wraps an undo/redo action with its directions swapped: undoing this runs the wrapped Redo,
 * redoing runs its Undo, and it never merges.
 */
namespace PELTELOR.ElreVia.CNCEditor {
    internal class InverseAction : IUndoRedoAction {

        private IUndoRedoAction     m_action;


        public InverseAction(IUndoRedoAction a) {
            m_action = a;
        }


        public void Undo() {
            m_action.Redo();
        }

        public void Redo() {
            m_action.Undo();
        }


        public bool Merge(IUndoRedoAction action) {
            return false;
        }

    }
}

/*
 * Declares an undo/redo stack that takes actions through AddAction and can group them between
 * begin and end markers, plus the undo, redo and merge contract for each action.
 */
namespace PELTELOR.ElreVia.CNCEditor {
    /// <summary>Interface for undo/redo stack</summary>
    interface IUndoRedo {
    	void Clear();
    	bool CanUndo { get; }
    	bool CanRedo { get; }
    	void Undo();
    	void Redo();
        void BeginCompoundAction();
        void EndCompoundAction();
        void AddAction(IUndoRedoAction action);
    }
    
    /// <summary>Interface for undoable actions.</summary>
	interface IUndoRedoAction {
		void Undo();
		void Redo();
		bool Merge(IUndoRedoAction action);
	}
	
}

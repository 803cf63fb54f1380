namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Undo manager interface.
    /// </summary>
    public interface IConfigUndoManager
    {
        /// <summary>
        /// Before-undo event
        /// </summary>
        event UndoRedoEventHandler BeforeUndo;

        /// <summary>
        /// After-undo event
        /// </summary>
        event UndoRedoEventHandler AfterUndo;

        /// <summary>
        /// Before-redo event
        /// </summary>
        event UndoRedoEventHandler BeforeRedo;

        /// <summary>
        /// After-redo event
        /// </summary>
        event UndoRedoEventHandler AfterRedo;

        /// <summary>
        /// Transaction is executed with undo
        /// </summary>
        bool IsInExecute { get; }

        /// <summary>
        /// Transaction is executed as undo
        /// </summary>
        bool IsInUndo { get; }

        /// <summary>
        /// Transaction is executed as redo
        /// </summary>
        bool IsInRedo { get; }

        /// <summary>
        /// Checks if an undo transaction is possible.
        /// </summary>
        /// <returns></returns>
        bool CanUndo();

        /// <summary>
        /// Checks if an redo transaction is possible.
        /// </summary>
        /// <returns></returns>
        bool CanRedo();

        /// <summary>
        /// Add transaction to undo list. Clear redo list.
        /// </summary>
        /// <param name="configAction">The config action.</param>
        void AddAction(IEditorConfigAction configAction);

        /// <summary>
        /// Redo last transaction
        /// </summary>
        void Redo();

        /// <summary>
        /// Undo last transaction
        /// </summary>
        void Undo();

        /// <summary>
        /// Removes all undo and redo actions.
        /// </summary>
        void Clear();

        /// <summary>
        /// Generate an action id
        /// </summary>
        /// <returns></returns>
        uint GenerateActionId();

        /// <summary>
        /// Add a compound action 
        /// </summary>
        /// <param name="configAction"></param>
        void AddCompoundAction(IEditorConfigAction configAction);
    }

    /// <summary>
    /// Undo manager factory
    /// </summary>
    public interface IConfigUndoManagerFactory
    {
        /// <summary>
        /// Create one undo manager
        /// </summary>
        /// <returns></returns>
        IConfigUndoManager CreateUndoManager();
    }
}

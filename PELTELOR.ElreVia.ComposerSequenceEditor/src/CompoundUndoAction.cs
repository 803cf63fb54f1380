// Written for this build: part of 004's own code that was not shipped (a scope that makes the undo steps added in it one).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>The actions added to the undo manager while the scope is open are undone and redone as one.</summary>
    internal sealed class CompoundUndoAction : IDisposable
    {
        IUndoManager _undoManager;

        public CompoundUndoAction(IUndoManager undoManager)
        {
            _undoManager = undoManager ?? throw new ArgumentNullException("undoManager");
            _undoManager.BeginCompoundAction(string.Empty);
        }

        public void Dispose()
        {
            if (_undoManager == null)
                return;
            _undoManager.EndCompoundAction();
            _undoManager = null;
        }
    }
}

/*
 * Undo and redo step for one comment edit. It keeps the row node and both comment texts, writes
 * the old or new text onto the node's entry, and then lets the editor repaint and reselect that
 * row.
 */
namespace ALDARIO.Combivis.Base.ParameterList.Editor.UndoRedo
{
    using ALDARIO.Combivis.Base.ParameterList.Editor.ViewModel;

    using ALDARIO.ParameterModel;
    using ALDARIO.Combivis.Base.ParameterList.StorageModel;

    internal class ChangeCommentAction : IEditorUndoRedoAction<ALDARIOParameterListEditor>
    {
        private string _oldComment = string.Empty;
        private string _newComment = string.Empty;
        /// <summary>
        /// Identifies the row by its node reference rather than by its position in the list.
        /// </summary>
        ALDARIOParameterListNode _parameterNode = null;

        public ChangeCommentAction(ALDARIOParameterListNode paraNode, string oldComment, string newComment)
        {
            _parameterNode = paraNode;
            _oldComment = oldComment;
            _newComment = newComment;
        }

        public void Undo(ALDARIOParameterListEditor editor)
        {
            _parameterNode.ParameterListEntry.Comment = _oldComment;
            editor.AfterCommentUndoRedoAction(_parameterNode);
        }

        public void Redo(ALDARIOParameterListEditor editor)
        {
            _parameterNode.ParameterListEntry.Comment = _newComment;
            editor.AfterCommentUndoRedoAction(_parameterNode);
        }
    }
}

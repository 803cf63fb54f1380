/*
 * Reverses or repeats an insertion of entries at recorded list positions. Undo removes the entries
 * at those indices and picks a row to select. Redo puts the entries back by running the inverse of
 * a removal, and both paths end in the editor's view refresh.
 */
namespace ALDARIO.Combivis.Base.ParameterList.Editor.UndoRedo
{
    using System.Collections.Generic;

    using ALDARIO.ParameterModel;
    using ALDARIO.Combivis.Base.ParameterList.StorageModel;

    internal class InsertParametersAction : IEditorUndoRedoAction<ALDARIOParameterListEditor>
    {
        private IList<int> _indizes = null;
        private IList<IParameterListEntry> _parameters;


        public InsertParametersAction(IList<int> indizes, IList<IParameterListEntry> parameters)
        {
            _indizes = indizes;
            _parameters = parameters;
        }


        /// <summary>
        /// Indices are expected in ascending order and are removed from the highest down, so each
        /// removal leaves the lower indices valid. For {2, 5}, removing 2 first would shift the old
        /// 5 to 4. An empty index list throws at the last-index lookup.
        /// </summary>
        public void Undo(ALDARIOParameterListEditor editor)
        {
            var parameterList = editor.getViewModel(true);

            // remove parameters
            // NOTE: remove in an descending index order
            for (int i = _indizes.Count - 1; i >= 0; i--)
            {
                parameterList.Entries.RemoveAt(_indizes[i]);
            }

            var indicesToSelect = new List<int>();

            // The row now sitting at the last removed index is selected. If that index is past the
            // end, the last row is selected instead, and an empty list gets no selection.
            if (parameterList.Entries.Count > _indizes[_indizes.Count - 1])
            {
                // try to select the required parameter
                indicesToSelect.Add(_indizes[_indizes.Count - 1]);
            }
            else if (parameterList.Entries.Count > 0)
            {
                // select the last parameter instead
                indicesToSelect.Add(parameterList.Entries.Count - 1);
            }

            editor.AfterUndoRedoAction(indicesToSelect);
        }

        public void Redo(ALDARIOParameterListEditor editor)
        {
            // Reinserting the entries is exactly what undoing a removal does, so that action is
            // reused with the same indices and entries.
            new RemoveParametersAction(_indizes, _parameters).Undo(editor);
        }
    }
}

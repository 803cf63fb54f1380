/*
 * Records which parameter-list entries were removed and where, so the removal can be undone and
 * redone. Undo puts each entry back at its recorded position, and Redo rebuilds the same index and
 * entry pairs and applies the undo step of an InsertParametersAction to them.
 */
using System;
using System.Collections.Generic;

namespace ALDARIO.Combivis.Base.ParameterList.Editor.UndoRedo
{
    internal class RemoveParametersAction : IEditorUndoRedoAction<ALDARIOParameterListEditor>
    {
        private List<RemovedParameter> _parameters = new List<RemovedParameter>();

        public RemoveParametersAction(IList<int> indizes, IList<IParameterListEntry> parameters)
        {
            // Pairs the i-th index with the i-th entry, so parameters needs at least as many items
            // as indizes.
            for (int i = 0; i < indizes.Count; i++)
                _parameters.Add(new RemovedParameter(indizes[i], parameters[i]));

            // Ascending order lets Undo insert lower positions first. For example, removing
            // indexes 1 and 3 from [a,b,c,d,e] leaves [a,c,e]. Inserting b at 1 gives [a,b,c,e],
            // then d at 3 gives [a,b,c,d,e].
            sortParameters();
        }

        private struct RemovedParameter
        {
            public RemovedParameter(int index, IParameterListEntry para)
                : this()
            {
                Index = index;
                Parameter = para;
            }

            public int Index { get; set; }
            public IParameterListEntry Parameter { get; set; }
        }

        private void sortParameters()
        {
            _parameters.Sort(new Comparison<RemovedParameter>(
                (p1, p2) => Comparer<int>.Default.Compare(p1.Index, p2.Index)));
        }

        public void Undo(ALDARIOParameterListEditor editor)
        {
            IParameterList pl = editor.getViewModel(true);
            List<int> indizes = new List<int>();
            foreach (RemovedParameter param in _parameters)
            {
                // Clamping to the current count turns an index beyond the end into an append. The
                // clamped value is what gets reported to AfterUndoRedoAction.
                indizes.Add(Math.Min(param.Index, pl.Entries.Count));
                pl.Entries.Insert(Math.Min(param.Index, pl.Entries.Count), param.Parameter);
            }
            editor.AfterUndoRedoAction(indizes);
        }

        public void Redo(ALDARIOParameterListEditor editor)
        {
            List<int> indizes = new List<int>();
            List<IParameterListEntry> parameters = new List<IParameterListEntry>();

            foreach (RemovedParameter param in _parameters)
            {
                indizes.Add(param.Index);
                parameters.Add(param.Parameter);
            }

            InsertParametersAction paraRedo = new InsertParametersAction(indizes, parameters);
            paraRedo.Undo(editor);
        }
    }
}

/*
 * Records one insertion into a test script sequence as an undoable step: Undo removes the entry at
 * the stored index and Redo puts the stored element back there, so both rely on the sequence
 * keeping the same layout between calls.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvAutomationPlatform
{
    class AddSequenceElementUndoAction : IUndoableAction
    {
        private readonly ITestScriptSequence _sequence;
        private readonly ITestScriptSequenceElement _elem;
        private readonly int _nIndex;


        internal AddSequenceElementUndoAction(ITestScriptSequence sequence, ITestScriptSequenceElement elem, int nIndex)
        {
            _sequence = sequence;
            _elem = elem;

            // A negative index means the end of the sequence and is fixed to its count now; e.g. a
            // sequence of 3 entries gives index 3 for all later calls.
            if (nIndex < 0)
            {
                nIndex = _sequence.Count;
            }
            _nIndex = nIndex;
        }

        #region IUndoableAction Members

        public string Description
        {
            get { return ""; }
        }

        public object Undo()
        {
            _sequence.RemoveAt(_nIndex);
            return null;
        }

        public object Redo()
        {
            _sequence.Add(_nIndex, _elem);
            return null;
        }

        /// <summary>
        /// Returning false keeps each insertion as its own undo step.
        /// </summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }


        #endregion
    }
}

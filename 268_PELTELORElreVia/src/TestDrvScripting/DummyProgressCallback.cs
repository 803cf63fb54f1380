using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TestDrvScripting
{
    /// <summary>
    /// This class is used to factory a ProgressCallback implementation, which does
    /// nothing when new tasks are announced, progress is templated and which finish
    /// is called.
    /// </summary>
    internal class DummyProgressCallback: IProgressCallback2
    {
        /// <summary>
        /// Factory for a dummy progress callback.
        /// </summary>
        internal static IProgressCallback DummyFactory()
        {
            // Each call returns a new instance; it holds no state, so instances are
            // interchangeable.
            return new DummyProgressCallback();
        }

        #region IProgressCallback Members

        /// <summary>
        ///  /// Here a new task is defined by name and the number of items to be progressed in this task.
        /// </summary>
        /// <param name="stTask"></param>
        /// <param name="nItemsTotal"></param>
        public void NextTask(string stTask, int nItemsTotal, string stItemsUnit) { }
        /// <summary>
        /// Here the end of a task is declared.
        /// </summary>
        public void Finish() { }

        /// <summary>
        /// Use this fuction to declare progess in steps of 1 but possibly in steps each represented by an item of the task-
        /// </summary>
        /// <param name="stItem">A string representation of the item which has been completed.</param>
        /// <param name="nItemsCompletedIncrement">Typically 1 but some items can be counted as more than 1</param>
        public void TaskProgress(string stItem, int nItemsCompletedIncrement) { }
        /// <summary>
        /// In this function progress is declared by the string of the items being processed. 
        /// Mostly a name of a library which is beeing loaded.
        /// </summary>
        /// <param name="stItem">Is an indicator of which name is being processed.</param>

        public void TaskProgress(string stItem) { }

        /// <summary>
        /// Property to Check for Abort state
        /// </summary>
        public bool Aborting => false;

        /// <summary>
        /// Is the selected item abortable
        /// </summary>
        public bool Abortable
        {
            // Always false, so callers never see this progress as abortable.
            get { return false; }
            // Ignores assignments, so reading Abortable after setting it still yields false.
            set { }
        }

        /// <summary>
        /// Like the other members, absolute progress is discarded; nothing is shown or recorded.
        /// </summary>
        public void TaskProgressAbsolute(string stItem, int nItemsCompleted) {}
        
        #endregion
    }
}

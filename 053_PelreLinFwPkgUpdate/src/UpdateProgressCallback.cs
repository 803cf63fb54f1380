/*
 * Receives progress callbacks and writes them into the view model's UpdateProgress and
 * UpdateProgressMessage. A single lock keeps concurrent callbacks from interleaving their updates.
 */
using PELTELOR.ElreVia.Core;

namespace PelreLin.FwPkg.Update
{
    class UpdateProgressCallback : IProgressCallback2
    {
        private readonly FirmwareUpdateVM _fwUpdateVM;

        private readonly object _syncObject = new object();

        public UpdateProgressCallback(FirmwareUpdateVM fwUpdateVM)
        {
            _fwUpdateVM = fwUpdateVM;
        }

        public void Reset()
        {
            Abortable = false;
            Aborting = false;
            _fwUpdateVM.UpdateProgress = 0;
        }

        public bool Abortable { get; set; }

        public bool Aborting { get; set; }


        /// <summary>
        /// Each new task restarts progress at zero; the task name, total and unit are not used.
        /// </summary>
        public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
        {
            lock (_syncObject)
            {
                _fwUpdateVM.UpdateProgress = 0;
            }
        }

        /// <summary>
        /// This overload and TaskProgressAbsolute leave the view model unchanged.
        /// </summary>
        public void TaskProgress(string stItem)
        {
            lock (_syncObject)
            {
            }
        }

        public void TaskProgress(string stItem, int nItemsCompletedIncrement)
        {
            lock (_syncObject)
            {
                // Progress adds up: after NextTask, increments of 10 and 15 leave UpdateProgress
                // at 25.
                _fwUpdateVM.UpdateProgress += nItemsCompletedIncrement;
                _fwUpdateVM.UpdateProgressMessage= stItem;
            }
        }

        public void TaskProgressAbsolute(string stItem, int nItemsCompleted)
        {
            lock (_syncObject)
            {
            }
        }

        public void Finish()
        {
            lock (_syncObject)
            {
                // Finish jumps to the maximum progress constant, whatever total was counted.
                _fwUpdateVM.UpdateProgress = Constants.MAX_UPDATE_PROGRESS_VALUE;
            }
        }
    }
}

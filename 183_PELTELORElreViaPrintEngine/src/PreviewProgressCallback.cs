/*
 * Relays print progress to a preview dialog and keeps the UI responsive during long work by
 * calling Application.DoEvents. NextTask and Finish always pump messages, while item progress and
 * the Aborting check pump at most once every 0.2 s. Aborting pumps first and then reports the
 * dialog's Canceled flag, so a cancel click is seen on the next check.
 */
using System;
using System.Windows.Forms; // Application
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.PInvoke;

namespace PELTELOR.ElreVia.PrintEngine
{
    #region Class PreviewProgressCallback....................................................

    class PreviewProgressCallback : IProgressCallback
    {
        OurPrintPreviewDialog _dialog;
        bool _bAbortable = true;
        bool _bFinished = false;
        long _nLastPumpMessagesTick = 0;

        public PreviewProgressCallback(OurPrintPreviewDialog dialog)
        {
            _dialog = dialog;
        }

        #region IProgressCallback Members

        public bool Abortable { get { return _bAbortable; } set { _bAbortable = value; } }

        public void NextTask(string stTask, int nItemsTotal, string stItemsUnit) { _dialog.NextTask(stTask, nItemsTotal, stItemsUnit); PumpMessages(true); }
        public void TaskProgress(string stItem) { TaskProgress(stItem, 1); }
        public void TaskProgress(string stItem, int nItemsCompletedIncrement) { _dialog.TaskProgress(stItem, nItemsCompletedIncrement); PumpMessages(false); }
        public void Finish() { PumpMessages(true); _bFinished = true; }

        public bool Aborting { get { PumpMessages(false); return _dialog.Canceled; } }
        public bool Finished {get {	return _bFinished; } }

        #endregion

        void PumpMessages(bool bForce)
        {
            // TicksPerSecond * 2 / 10 is 2,000,000 ticks, or 200 ms; a call within that window
            // since the last pump returns without pumping.
            if (!bForce && DateTime.Now.Ticks - _nLastPumpMessagesTick <= TimeSpan.TicksPerSecond * 2 / 10)
                return;
            Application.DoEvents();
            _nLastPumpMessagesTick = DateTime.Now.Ticks;
        }
    }

    #endregion
}

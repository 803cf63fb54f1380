/*
 * Handles a delay entry during upload or download and raises Completed when it is done. A negative
 * offline value starts a wait of that many milliseconds, which a threading timer checks every 50
 * ms while it updates ExpiredDelayTime with change notification. A zero or positive value shows
 * the entry's comment in a message dialog on the primary thread instead. Calling HandleEntry again
 * with the same entry instance does nothing until UpDownloadEntryState is set to NONE, which stops
 * the timer and clears all state. Completed may be raised on a thread-pool thread.
 */
using ALDARIO.Combivis.Base.ParameterList;
using ALDARIO.Combivis.Base.Properties;
using ALDARIO.Combivis.Controls.Dialogs;
using ALDARIO.Utilities.NotifyPropertyChanged;
using System;
using System.Threading;

namespace ALDARIO.Combivis.Base.ParameterList.UpDownload
{
    public class UpDownloadDelayEntryHandler : NPCBase
    {
        #region Fields

        private UpDownloadEntryState _upDownloadEntryState;
        private int _delayTime;
        private int _expiredDelayTime;
        private IDelayParameterListEntry _currentEntry;

        private Timer _delayTimer;
        private DateTime _startTime;

        #endregion

        #region Construction

        public UpDownloadDelayEntryHandler()
        {
            // Created stopped, since both due time and period are Infinite; HandleEntry starts it.
            _delayTimer = new Timer((dummy) => _delayTimer_Tick(), null, Timeout.Infinite, Timeout.Infinite);
        }
        #endregion

        #region Properties
        public UpDownloadEntryState UpDownloadEntryState
        {
            get
            {
                return _upDownloadEntryState;
            }
            set
            {
                this.SetProperty(ref _upDownloadEntryState, value);
                // Setting NONE is the only way back to a clean state; reset runs after the new
                // value is stored.
                if (value == UpDownloadEntryState.NONE)
                {
                    reset();
                }
            }
        }

        public int DelayTime
        {
            get
            {
                return _delayTime;
            }
            set
            {
                this.SetProperty(ref _delayTime, value);
            }
        }

        public int ExpiredDelayTime
        {
            get
            {
                return _expiredDelayTime;
            }
            set
            {
                this.SetProperty(ref _expiredDelayTime, value);
            }
        }

        #endregion

        #region Methods
        private void reset()
        {
            _delayTimer.Change(Timeout.Infinite, Timeout.Infinite);
            // Clearing the current entry lets the same entry instance be handled again.
            _currentEntry = null;
            _startTime = DateTime.MinValue;
            this.DelayTime = 0;
            this.ExpiredDelayTime = 0;
        }

        private void _delayTimer_Tick()
        {
            // Elapsed time is measured from the start time rather than by counting ticks, so late
            // ticks add no error.
            this.ExpiredDelayTime = (int)(DateTime.Now - _startTime).TotalMilliseconds;
            // For example, an offline value of -500 gives a DelayTime of 500, and the first tick
            // that reads 500 ms or more stops the timer.
            if (this.ExpiredDelayTime >= this.DelayTime)
            {
                // The timer is stopped before Completed is raised, so no later tick raises it a
                // second time.
                _delayTimer.Change(Timeout.Infinite, Timeout.Infinite);
                this.OnCompleted();
            }
        }

        private void OnCompleted()
        {
            if (this.Completed != null)
            {
                this.Completed(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Events
        public event EventHandler Completed;
        #endregion

        #region Publics
        public void HandleEntry(IDelayParameterListEntry entry)
        {
            // Only a different instance starts new work, so repeated calls during one delay keep
            // the timer running.
            if (!object.ReferenceEquals(_currentEntry, entry))
            {
                _currentEntry = entry;
                if (entry.OfflineValue < 0)
                {
                    // Negating the offline value turns it into milliseconds, for example -2000
                    // becomes 2000.
                    this.DelayTime = -1 * entry.OfflineValue;
                    this.ExpiredDelayTime = 0;
                    this.UpDownloadEntryState = UpDownloadEntryState.DOWNLOAD_DELAY;
                    // The start time is set before the timer starts with a due time of 0, so the
                    // first tick reads close to zero.
                    _startTime = DateTime.Now;
                    _delayTimer.Change(0, 50);
                }
                else
                {
                    this.UpDownloadEntryState = UpDownloadEntryState.DOWNLOAD_USER_INTERACTION;
                    // The dialog runs on the primary thread, and Completed is raised inside the
                    // same delegate after ShowMessage returns.
                    PELTELOR.ElreVia.Core.SystemInstances.Engine.InvokeInPrimaryThread(new Action(() =>
                    {
                        ALDARIODialogs.ShowMessage(
                                PELTELOR.ElreVia.Core.SystemInstances.FrameForm,
                                Resources.rsUserInput,
                                _currentEntry.Comment,
                                ALDARIODialogImage.Info);
                        this.OnCompleted();
                    }), new object[0], true);
                }

            }
        }
        #endregion
    }
}

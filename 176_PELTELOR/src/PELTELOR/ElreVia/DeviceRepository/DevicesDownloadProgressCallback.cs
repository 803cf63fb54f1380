using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;


namespace PELTELOR.ElreVia.DeviceRepository
{
  /// <summary>
  /// Implements the progress callback for the DeviceDownloadDialog
  /// </summary>
  class DevicesDownloadProgressCallback : IProgressCallback
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public DevicesDownloadProgressCallback(DeviceDownloadDialog dialog)
    {
      _dialog = dialog;
    }

    /// <summary>
    /// Sets the abortable state
    /// </summary>
    public bool Abortable
    {
      get { return _bAbortable; }
      set { _bAbortable = value; }
    }
    /// <summary>
    /// Abortable defaults to true. Nothing in this class reads it.
    /// </summary>
    bool _bAbortable = true;

    /// <summary>
    /// <see cref="IProgressCallback.NextTask"/>
    /// </summary>
    public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
    {
      _dialog.NextTask(stTask, nItemsTotal, stItemsUnit);
      // A task change is pumped at once so the new task shows without waiting for the throttle.
      PumpMessages(true);
    }

    /// <summary>
    /// <see cref="IProgressCallback.TaskProgress"/>
    /// </summary>
    public void TaskProgress(string stItem)
    {
      TaskProgress( stItem, 1 );
    }

    /// <summary>
    /// <see cref="IProgressCallback.TaskProgress"/>
    /// </summary>
    public void TaskProgress(string stItem, int nItemsCompletedIncrement)
    {
      _dialog.TaskProgress(stItem, nItemsCompletedIncrement);
      PumpMessages(false);
    }

    /// <summary>
    /// <see cref="IProgressCallback.Finish"/>
    /// </summary>
    public void Finish()
    {
      // Make sure the last progress is visible
      PumpMessages(true);
      // Setting Finished makes the dialog create a fresh callback for its next download.
      _bFinished = true;
    }

    /// <summary>
    /// <see cref="IProgressCallback.Aborting"/>
    /// </summary>
    public bool Aborting
    {
      get
      {
        // Pumping first lets a pending Cancel click change the dialog state before it is read.
        PumpMessages(false);
        return _dialog.Canceled;
      }
    }

    /// <summary>
    /// Shows if the progress has finished.
    /// </summary>
    public bool Finished
    {
      get { return _bFinished; }
    }
    private bool _bFinished;

    /// <summary>
    /// This method pumps the messages so that the update of the dialog with the current progress
    /// can occur at most every 0.2 seconds.
    /// </summary>
    /// <param name="bForce">Forces the messages to be pumped regardless of the elapsed time.</param>
    private void PumpMessages(bool bForce)
    {
      // Pump the messages.
      if (!bForce)
      {
        System.DateTime timeNow = System.DateTime.Now;
        // DateTime ticks are 100 ns, so 2,000,000 ticks is 0.2 s. The first unforced call always
        // pumps because the last tick starts at 0.
        if (timeNow.Ticks - _nLastPumpMessagesTick <= 2000000)
        {
          return;
        }
      }

      Application.DoEvents();
      // The time is taken after DoEvents, so the interval counts from the end of the previous
      // pump.
      _nLastPumpMessagesTick = System.DateTime.Now.Ticks;
    }
    private long _nLastPumpMessagesTick;

    /// <summary>
    /// The download dialog which receives the progress information.
    /// </summary>
    private DeviceDownloadDialog _dialog;
  }
}

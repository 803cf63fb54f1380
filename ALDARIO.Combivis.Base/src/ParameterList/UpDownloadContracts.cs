// Written for this build: the states and event arguments of the parameter-list upload/download (part 091), from their callers.
using System;

namespace ALDARIO.Combivis.Base.ParameterList.UpDownload
{
    /// <summary>State of an upload or download run (and, for listeners, what a state event reports).</summary>
    public enum UpDownloadState
    {
        Idle = 0,
        UploadActive = 1,
        DownloadActive = 2,
        Aborted = 3,
        Finished = 4,
        // The names of part 091's list editor (another version): a step of a running upload (values change), of a running download, a run the user aborted.
        ProgressChanged = UploadActive,
        StateChanged = DownloadActive,
        CanceledByUser = Aborted,
    }

    /// <summary>What the run does with the current entry.</summary>
    public enum UpDownloadEntryState
    {
        NONE = 0,
        Parameter = 1,
        DOWNLOAD_DELAY = 2,
        DOWNLOAD_USER_INTERACTION = 3,
        // The name of part 091's list editor.
        Delaying = DOWNLOAD_DELAY,
    }

    /// <summary>The user's answer to a communication error of one parameter.</summary>
    public enum UpDownloadErrorAnswer
    {
        Retry = 0,
        AbortUpDownload = 1,
        IgnoreParameter = 2,
        IgnoreAll = 3,
    }

    /// <summary>State and progress of a run, raised on every change of either.</summary>
    public class UpDownloadStateEventArgs : EventArgs
    {
        public UpDownloadStateEventArgs(UpDownloadState state, int currentIndex, int paraCount, UpDownloadEntryState entryState, int delayTime, int expiredDelayTime)
        {
            UpDownloadState = state;
            CurrentIndex = currentIndex;
            ParaCount = paraCount;
            UpDownloadEntryState = entryState;
            DelayTime = delayTime;
            ExpiredDelayTime = expiredDelayTime;
        }

        public UpDownloadState UpDownloadState { get; private set; }
        public int CurrentIndex { get; private set; }
        public int ParaCount { get; private set; }
        public UpDownloadEntryState UpDownloadEntryState { get; private set; }
        public int DelayTime { get; private set; }
        public int ExpiredDelayTime { get; private set; }

        /// <summary>Share of the entries done, in percent (0 for an empty list).</summary>
        public double PercentageCompleted
        {
            get { return ParaCount <= 0 ? 0 : 100.0 * CurrentIndex / ParaCount; }
        }
    }
}

/*
 * Runs the view model for a progress dialog. It hands a Progress<Progress> callback to the
 * supplied IProgressReporter, and each report updates CurrentProgress and ProgressStatus through
 * MvvmLight's Set, so bound controls refresh. When a report reaches MaxProgress or goes negative,
 * OnFinish is invoked, so the view must assign OnFinish before work starts reporting. Cancel
 * answers whether a close request may proceed, and subclasses can override it.
 */
using GalaSoft.MvvmLight;
using System;

namespace PelreLin.FenlaRex.AXDeviceConfig.DIAProgressDialog
{
    public class DIAProgressDialogVM : ViewModelBase
    {
        public delegate void OnFinishDelegate();

        private string _progressStatus = "";
        protected string _title;
        private int _currentImportProgress;
        private OnFinishDelegate _onFinish;
        protected const int MaxProgress = 100;

        public DIAProgressDialogVM(bool canCancel, IProgressReporter progressReporter)
        {
            ProgressReporter = progressReporter;
            CanCancel = canCancel;

            // Progress<T> captures the SynchronizationContext current at construction, so building
            // this view model on the UI thread makes the callback run there even when the reporter
            // raises it from a worker thread.
            Progress<Progress> reporter = new Progress<Progress>(progressValue =>
            {
                this.CurrentProgress = progressValue.per;
                this.ProgressStatus = progressValue.status;
                // Both 100 or more and any negative value end the dialog: per = 100 or per = -1
                // calls OnFinish, while per = 99 does not.
                if (MaxProgress <= CurrentProgress || CurrentProgress < 0)
                {
                    this.OnFinish();
                }
            });

            ProgressReporter.Progress = reporter;
        }

        public DIAProgressDialogVM(string title, bool canCancel, IProgressReporter progressReporter) 
            : this(canCancel, progressReporter)
        {
            _title = title + "...";
        }

        private IProgressReporter ProgressReporter { get; }

        public string Title
        {
            get { return _title; }
            set
            {
                Set(() => Title, ref _title, value);
            }
        }

        public bool ShowTitle => !string.IsNullOrEmpty(Title);

        public OnFinishDelegate OnFinish
        {
            get
            {
                return _onFinish;
            }
            set
            {
                Set(() => OnFinish, ref _onFinish, value);
            }
        }

        public string ProgressStatus
        {
            get { return _progressStatus; }
            set
            {
                Set(() => ProgressStatus, ref _progressStatus, value);
            }
        }

        public int CurrentProgress
        {
            get
            {
                return _currentImportProgress;
            }
            set
            {
                Set(() => CurrentProgress, ref _currentImportProgress, value);
            }
        }

        public bool CanCancel { get; set; }

        public virtual bool Cancel()
        {
            return this.CanCancel;
        }
    }
}

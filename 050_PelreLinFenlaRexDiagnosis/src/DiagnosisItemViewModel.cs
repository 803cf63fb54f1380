/*
 * Represents one row of a diagnosis list by wrapping an IDiagnosis and reporting it to the owning
 * DiagnosisPageViewModel. The constructor subscribes to the diagnosis Changed event and to the
 * watcher's login and logout events. Each of these raises change notifications for ErrorId and
 * Message, which are recomputed on every read, and a diagnosis change also notifies the owner.
 * Dispose removes these subscriptions.
 */
using PelreLin.FenlaRex.Sdk.Online;
using DevExpress.Mvvm;
using System;
using System.Globalization;
using System.Text;

namespace PelreLin.FenlaRex.Diagnosis
{
    internal class DiagnosisItemViewModel : ViewModelBase, IDisposable
    {
        bool _disposed = false;
        readonly DiagnosisPageViewModel _owner;
        readonly IDiagnosis _diagnosis;
        readonly IDiagnosisMessageParser _msgParser;
        
        public DiagnosisItemViewModel(DiagnosisPageViewModel owner, IDiagnosis diagnosis, IDiagnosisMessageParser messageParser, AppStateWatcher appWatcher)
        {
            _owner = owner;
            _diagnosis = diagnosis;
            _diagnosis.Changed += OnChanged;

            _msgParser = messageParser;
            AppWatcher = appWatcher;
            // The row starts out marked as having an error id until a change re-evaluates the
            // flag.
            DeviceWithErrorId = true;

            AppWatcher.AfterLogin += OnAfterLoginout;
            AppWatcher.AfterLogout += OnAfterLoginout;
        }

        private void OnAfterLoginout(object sender, EventArgs e)
        {
            RaisePropertiesChanged("ErrorId", "Message");
        }

        /// <summary>
        /// DeviceWithErrorId is recalculated only while OnlyShowDeviceWithError is set; while
        /// logged out ErrorId is empty, so the flag becomes false. The owner is notified before the
        /// property notifications and may be null.
        /// </summary>
        void OnChanged(IDiagnosis diag)
        {
            if (OnlyShowDeviceWithError)
            {
                if (!string.IsNullOrEmpty(ErrorId))
                {
                    DeviceWithErrorId = true;
                }
                else
                {
                    DeviceWithErrorId = false;
                }
            }

            _owner?.OnDiagnosisItemUpdated(this);
            RaisePropertiesChanged("ErrorId", "Message");
        }

        #region Properties

        private AppStateWatcher AppWatcher { get; }

        public string DeviceName
        {
            get { return _diagnosis.DeviceName; }
        }

        public bool OnlyShowDeviceWithError { get; set; }

        public bool DeviceWithErrorId
        {
            get { return GetProperty(() => DeviceWithErrorId); }
            set { SetProperty(() => DeviceWithErrorId, value); }
        }

        public string ErrorId
        {
            get
            {
                if (!AppWatcher.IsLoggedIn()) return string.Empty;

                long id;
                // Uses the same format as the detail view; for example, id 26 becomes "16#1A".
                if (_msgParser.TryParse(_diagnosis, out id)) return string.Format(CultureInfo.InvariantCulture, "16#{0:X}", id);
                return string.Empty;
            }
        }

        public string Message
        {
            get
            {
                // StatusMessage "A" and RawMessage "B" give "A : B". If only one is non-empty, it
                // appears alone, and if neither is, the result is empty.
                if (AppWatcher.IsLoggedIn())
                {
                    StringBuilder builder = new StringBuilder();
                    if (!string.IsNullOrEmpty(_diagnosis.StatusMessage))
                        builder.Append(_diagnosis.StatusMessage);
                    if (!string.IsNullOrEmpty(_diagnosis.RawMessage))
                    {
                        if (builder.Length > 0)
                            builder.Append(" : ");
                        builder.Append(_diagnosis.RawMessage);
                    }
                    return builder.ToString();
                }

                return Resources.STATUS_DEVICE_OFFLINE;
            }
        }
        #endregion

        #region Interface

        public void Dispose()
        {
            Dispose(true);
            // 确定终结器(析构函数)不会运行
            GC.SuppressFinalize(this);
            
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // Unsubscribing happens only on an explicit Dispose; the finalizer path skips it.
                _diagnosis.Changed -= OnChanged;

                if (AppWatcher != null)
                {
                    AppWatcher.AfterLogin -= OnAfterLoginout;
                    AppWatcher.AfterLogout -= OnAfterLoginout;
                }
            }

            _disposed = true;
        }

        ~DiagnosisItemViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// Gives other code in the assembly the wrapped diagnosis, which stays set after Dispose
        /// because the field is readonly.
        /// </summary>
        internal IDiagnosis Diagnosis { get { return _diagnosis; } }
        #endregion
    }
}

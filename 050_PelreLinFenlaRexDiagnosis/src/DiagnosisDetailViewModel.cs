/*
 * Shows the details of one diagnosis entry: device identity, error id, slot index and two message
 * texts. Address and Position are read once in Initialize, which the constructor calls, and kept
 * as change-notifying properties. Every other property is recomputed on each read from the
 * diagnosis, the message parser and the diagnosis database. A DummyDiagnosis yields empty or zero
 * device and message values, and error id and slot index stay empty unless the AppStateWatcher
 * reports a login. Dispose clears the three references the computed properties depend on, so those
 * properties must be read before Dispose.
 */
using PelreLin.FenlaRex.Sdk.Online;
using DevExpress.Mvvm;
using System;
using System.Globalization;
using System.Linq;

namespace PelreLin.FenlaRex.Diagnosis
{
    internal class DiagnosisDetailViewModel : ViewModelBase, IDisposable
    {
        private bool _disposed = false;
        IDiagnosis _diagnosis;
        IDiagnosisMessageParser _msgParser;
        IDiagnosisDB _diagnosisDB;

        /// <summary>
        /// Initialize is called last so that _diagnosis is already assigned when Address and
        /// Position are read from it.
        /// </summary>
        public DiagnosisDetailViewModel(IDiagnosis diagnosis, IDiagnosisMessageParser msgParser, IDiagnosisDB dignosisDB, AppStateWatcher appWatcher)
        {
            _diagnosis = diagnosis;
            _msgParser = msgParser;
            _diagnosisDB = dignosisDB;
            AppWatcher = appWatcher;
            Initialize();
        }

        #region Properties

        public string DeviceName
        {
            get { return GetDeviceName(_diagnosis); }
        }

        public int DeviceType
        {
            get { return GetDeviceType(_diagnosis); }
        }
        
        public string DeviceId
        {
            get { return GetDeviceId(_diagnosis); }
        }

        public string DeviceVersion
        {
            get { return GetDeviceVersion(_diagnosis); }
        }

        public string GeneralMessage
        {
            get { return GetGenerlaMessage(); }
        }

        public string DiagnosisMessage
        {
            get { return GetDiagnosisMessage(); }
        }

        public string ErrorId
        {
            get { return GetErrorId(_diagnosis); }
        }

        public string SlotIndex
        {
            get { return GetSlotIndex(_diagnosis); }
        }

        /// <summary>
        /// This is a snapshot taken in Initialize; it changes, and SetProperty raises a change
        /// notification, only when Initialize runs again.
        /// </summary>
        public string Address
        {
            get { return GetProperty(() => Address); }
            private set { SetProperty(() => Address, value); }
        }

        public string Position
        {
            get { return GetProperty(() => Position); }
            private set { SetProperty(() => Position, value); }
        }

        private AppStateWatcher AppWatcher { get; }

        #endregion

        #region Interface

        internal void Initialize()
        {
            Address = _diagnosis.GetAddress();
            Position = _diagnosis.GetPosition();
        }

        public void Dispose()
        {
            Dispose(true);
            // 确定终结器(析构函数)不会运行
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated calls do nothing.
            if (_disposed) return;

            // Only the explicit Dispose path clears the references; the finalizer path just sets
            // the flag.
            if (disposing)
            {
                _diagnosis = null;
                _msgParser = null;
                _diagnosisDB = null;
            }

            _disposed = true;
        }

        ~DiagnosisDetailViewModel()
        {
            Dispose(false);
        }

        #endregion

        #region Utility Method

        /// <summary>
        /// When logged in, this returns the looked-up message's Message text, or empty if the
        /// lookup returns null; when logged out, it returns the STATUS_DEVICE_OFFLINE resource.
        /// </summary>
        string GetGenerlaMessage()
        {
            if (_diagnosis is DummyDiagnosis) return string.Empty;

            if (AppWatcher.IsLoggedIn())
            {
                var msg = GetMessage();
                if (msg != null) return msg.Message;
                return string.Empty;
            }

            return Resources.STATUS_DEVICE_OFFLINE;
        }

        /// <summary>
        /// This differs from GetGenerlaMessage only in returning ToString() of the whole message
        /// and in its offline text, DIAGNOSIS_DEVICE_OFFLINE.
        /// </summary>
        string GetDiagnosisMessage()
        {
            if (_diagnosis is DummyDiagnosis) return string.Empty;

            if (AppWatcher.IsLoggedIn())
            {
                var msg = GetMessage();
                if (msg != null) return msg.ToString();
                return string.Empty;
            }

            return Resources.DIAGNOSIS_DEVICE_OFFLINE;
        }

        IDiagnosisMessage GetMessage()
        {
            IDiagnosisMessage msg;
            long errId;
            // A parsed id of -1 is treated like a failed parse, so the lookup falls back to the
            // diagnosis Status.
            if (GetErrorId(_diagnosis, out errId) && errId != -1)
            {
                msg = _diagnosisDB.GetDiagnosisMessage(_diagnosis.DeviceIdentification, errId);
            }
            else
            {
                msg = _diagnosisDB.GetDiagnosisMessage(_diagnosis.Status);
            }
            return msg;
        }
        
        /// <summary>
        /// For example, "PN: Drive 1" splits into "PN" and " Drive 1" and returns "Drive 1";
        /// "A:B:C" returns "B"; a name with no colon is returned unchanged.
        /// </summary>
        string GetDeviceName(IDiagnosis diagnosis)
        {
            var strs = diagnosis.DeviceName.Split(':');
            if (strs.Count() > 1) return strs[1].Trim();
            return diagnosis.DeviceName;
        }

        string GetErrorId(IDiagnosis diagnosis)
        {
            if (!AppWatcher.IsLoggedIn()) return string.Empty;

            long id;
            // For example, id 255 becomes "16#FF". Unlike GetMessage, -1 is not filtered out here
            // and formats as 16#FFFFFFFFFFFFFFFF.
            if (GetErrorId(diagnosis, out id)) return string.Format(CultureInfo.InvariantCulture, "16#{0:X}", id);
            return string.Empty;
        }

        bool GetErrorId(IDiagnosis diagnosis, out long errId) => _msgParser.TryParse(diagnosis, out errId);

        int GetDeviceType(IDiagnosis diagnosis)
        {
            // A dummy entry returns before DeviceIdentification is touched, as do the id and
            // version getters below.
            if (diagnosis is DummyDiagnosis) return 0;
            return diagnosis.DeviceIdentification.Type;
        }

        string GetDeviceId(IDiagnosis diagnosis)
        {
            if (diagnosis is DummyDiagnosis) return string.Empty;
            return diagnosis.DeviceIdentification.Id;
        }

        string GetDeviceVersion(IDiagnosis diagnosis)
        {
            if (diagnosis is DummyDiagnosis) return string.Empty;
            return diagnosis.DeviceIdentification.Version;
        }

        string GetSlotIndex(IDiagnosis diagnosis)
        {
            if (!AppWatcher.IsLoggedIn()) return string.Empty;

            string strSlotIndex;
            // The slot index text comes from the parser unchanged; it is empty when the user is
            // logged out or the parser fails.
            if (_msgParser.TryGetSlotIndex(diagnosis, out strSlotIndex)) return strSlotIndex;
            return string.Empty;
        }

        #endregion
    }
}

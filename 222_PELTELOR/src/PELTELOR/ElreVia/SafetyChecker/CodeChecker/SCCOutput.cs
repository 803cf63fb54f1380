/*
 * Implements the report, message and position types the code checker hands back through IReport.
 * SCCOutputReport accumulates prepared messages through AddMesg, counting FatalError and Error as
 * errors and Warning as warnings. It derives Ok and the execution key from those counts, the abort
 * flag and the attached CheckerParams. Each SCCOutputPreparedMessage captures its severity, key,
 * arguments and its provider's position. SCCOutputPosition records a project handle, an object
 * GUID and a position value.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Declaration;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Messages;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.SafetyChecker.CodeChecker {
	[ConditionalActivateMessagesAttribute("AP.Safety")]
    internal class SCCOutputReport : IReport {	// implementation of facade for use with code checker
		private CheckerParams _chkparms;
        private bool _bAborted = false;
        private int _nNumErrors = 0;
        private int _nNumWarnings = 0;
        /// <summary>
        /// Starts as a new SExecutionKey and is replaced through SetExecutionKey; GetExecutionKey
        /// generates the header from whichever value is current.
        /// </summary>
        private SExecutionKey _key = new SExecutionKey();
        private List<IPreparedMessage> _messages = new List<IPreparedMessage>();
        // hidden default ctor	- shall be created by this code only
		internal SCCOutputReport() {
			// While no CheckerParams are attached, Ok stays false whatever the counts.
			_chkparms = null;
		}
		internal void SetAborted() {
			_bAborted = true;
		}
        //
        // access to input that has been used to check
        //
		internal CheckerParams CheckerParams {
			get { return _chkparms; }
			set { _chkparms = value; }
		}
        internal void SetExecutionKey(SExecutionKey key) {
            _key = key;
        }
        //
        // including counting accesses
        //
        internal void AddMesg(IPreparedMessage mesg) {
            _messages.Add(mesg);
            // Messages of any other severity are stored but change neither count.
            switch (mesg.Severity) {
                case Severity.FatalError:
                case Severity.Error:
                    _nNumErrors++;
                    break;
                case Severity.Warning:
                    _nNumWarnings++;
                    break;
            }
        }
        //
		// IReport access
		//
        public bool Aborted { get { return _bAborted; } }
        /// <summary>
        /// Ok needs CheckerParams, no abort and zero errors; warnings fail it only when
        /// WarningsAsErrors is set, e.g. 0 errors and 3 warnings give Ok unless that flag is true.
        /// </summary>
        public bool Ok { get {
            return _chkparms != null && !_bAborted && _nNumErrors == 0 &&
                (_nNumWarnings == 0 || !_chkparms.WarningsAsErrors);
            } }
        public int NumErrors { get { return _nNumErrors; } }
        public int NumWarnings { get { return _nNumWarnings; } }
        /// <summary>
        /// Returns the live list, so messages added later through AddMesg appear in it.
        /// </summary>
        public List<IPreparedMessage> CollectedMessages { get { return _messages; } }
        /// <summary>
        /// The header is generated only for an Ok report; any other report yields null.
        /// </summary>
        public byte[] GetExecutionKey() { return Ok ? _key.GenerateCodeHeader() : null; }
    }
    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal class SCCOutputPreparedMessage : IPreparedMessage {
        Severity _severity;
        string _stKey;
        object[] _astArgs;
        IMessagePosition _pos;
        // IPreparedMessage
        public Severity Severity { get { return _severity; } }
        public IMessagePosition Position { get { return _pos; } }
        public string Key { get { return _stKey; } }
        /// <summary>
        /// Returns the stored array itself, not a copy.
        /// </summary>
        public object[] GetArgs() { return _astArgs; }
        // ctor
        internal SCCOutputPreparedMessage(Severity sev, IPositionProvider pp, string stKey, object[] astArgs) {
            _severity = sev;
            _stKey = stKey;
            _astArgs = astArgs;
            // The position is read once, at construction; a null provider gives a null Position.
            _pos = pp == null ? null : pp.PPosition;
        }
    }
    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal class SCCOutputPosition : IMessagePosition {
        long _lPosition;
        bool _bPosIsDirect;
        Guid _guidObject = Guid.Empty;
        int _nProjectHandle = -1;
        /// <summary>
        /// This overload always marks the position as direct; the overload below takes that flag
        /// from the caller.
        /// </summary>
        internal SCCOutputPosition(int nProjectHandle, Guid objectGuid, long nPositionIdOrNeg1) {
            _bPosIsDirect = true;
            _lPosition = nPositionIdOrNeg1;
            _guidObject = objectGuid;
            _nProjectHandle = nProjectHandle;
        }
        internal SCCOutputPosition(int nProjectHandle, Guid objectGuid,
            long nPositionIdOrNeg1, bool bPosIsDirect)
        {
            _bPosIsDirect = bPosIsDirect;
            _lPosition = nPositionIdOrNeg1;
            _guidObject = objectGuid;
            _nProjectHandle = nProjectHandle;
        }
        public int ProjectHandle { get { return _nProjectHandle; } }
        public Guid ObjectGuid { get { return _guidObject; } }
        public long Position { get { return _lPosition; } }
    }

}

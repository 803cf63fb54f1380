// Written for this build: the load cell module's commissioning session over CommissionContext: it drives the variables of the
// module's commissioning function block instance (named in LCWizardConst) through the part's OnlineVarWatcher, and imports and
// exports the calibration data of the commissioning object through the part's legacy file importer and exporter.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Threading;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Commission
{
    internal class LCCommissionContext : CommissionContext, ILCCommissionContext
    {
        private readonly IConnectorContext _connectorContext;
        private readonly Dispatcher _dispatcher;
        private bool _started;
        private int _commandsInProgress;

        public LCCommissionContext(IConnectorContext connectorContext, Dispatcher dispatcher, IObjectManager objectMgr = null, IOnlineManager onlineMgr = null,
            ILanguageModelManager languageModelMgr = null, ICompilerVersionManager6 compilerVersionMgr = null, ICommissioningObjectManager commObjMgr = null)
            : base(DeviceOf(connectorContext).MetaObject.ProjectHandle, connectorContext.GetAppGuid(), DeviceOf(connectorContext).MetaObject.ObjectGuid,
                  objectMgr, onlineMgr, languageModelMgr, compilerVersionMgr, commObjMgr)
        {
            _connectorContext = connectorContext;
            _dispatcher = dispatcher;
        }

        /// <summary>Raised on the dispatcher with the state the session saw (communication error, command done).</summary>
        public event EventHandler<StatusChangedEventArgs> StatusChanged;

        public int ChannelId { get; set; }

        public int LocalId { get; set; }

        public int RemoteId { get; set; }

        public override bool Started { get { return _started; } }

        public override bool IsCommandInProgress { get { return _commandsInProgress > 0; } }

        public Version MinimuFirmwareVersion
        {
            get { return new Version(LCWizardConst.MINIMUM_FW_VERSION); }
        }

        /// <summary>Starts the calibration of the selected channel: the points and their weights, then the start flag.</summary>
        public void Start()
        {
            var values = new Dictionary<string, object>
            {
                { LCWizardConst.CALIBRATION_VAR_CHAN_ID, ChannelId },
                { LCWizardConst.CALIBRATION_VAR_START, true }
            };
            if (Write(values))
            {
                _started = true;
                FireStatusChangedEvent(new CommissionStatus { CmdExecuting = false });
            }
        }

        public void Stop()
        {
            Write(new Dictionary<string, object> { { LCWizardConst.CALIBRATION_VAR_START, false } });
            _started = false;
            FireStatusChangedEvent(new CommissionStatus { CmdExecuting = false });
        }

        /// <summary>Measures one point: sets the point and triggers; the raw value the block reports is handed to acceptAct.</summary>
        public void Calibrate(int pointIndex, Action<uint> acceptAct, Action rejectAct)
        {
            var vars = new List<IOnlineVarParameter>
            {
                Var(LCWizardConst.CALIBRATION_VAR_CUR_POINT, pointIndex),
                Var(LCWizardConst.CALIBRATION_VAR_TRIGGER, true)
            };
            RunWithConfirmation(Resources.CALIBRATION_PAGE_NAME, vars, LCWizardConst.CALIBRATION_VAR_TRIGGER, IsFalse,
                varRef => acceptAct?.Invoke(ReadRawData()), rejectAct);
        }

        public void TareZero()
        {
            Write(new Dictionary<string, object> { { LCWizardConst.MEASUREMENT_VAR_SET_ZERO, true } });
        }

        public void SubstractingTare()
        {
            Write(new Dictionary<string, object> { { LCWizardConst.MEASUREMENT_VAR_SET_TARE, true } });
        }

        public void ClearSubstractingTare()
        {
            Write(new Dictionary<string, object> { { LCWizardConst.MEASUREMENT_VAR_CLEAR_TARE, true } });
        }

        /// <summary>Reads the module's parameters through the upload block into the commissioning object's data model.</summary>
        public void Upload(Action acceptAct)
        {
            var vars = UpDownVars(LCWizardConst.UPLOAD_FB_VAR, ChannelId);
            RunWithConfirmation(LCWizardConst.UPLOAD_FB_VAR, vars, LCWizardConst.UPLOAD_FB_VAR + "." + LCWizardConst.UPDOWN_VAR_DONE, IsTrue, varRef =>
            {
                ICommissionDataModel model = CommissioningObject?.GetDataModel();
                if (model != null)
                {
                    var uploads = model.ParameterList.Where(p => p != null && p.IsUpload).Select(p => p.UploadPath).Distinct().ToList();
                    var handlers = uploads.ToDictionary(path => path, path => (OnlineVarRefEventHandler)null);
                    IList<IOnlineVarRef> refs = OnlineVarWatcher.GetInstance().CreateWatches(handlers, AppGuid, CommissionObjectInstanceName);
                    model.Update(refs, (p, r) => p.IsUpload && r.Expression != null && r.Expression.ToString().EndsWith(p.UploadPath, StringComparison.OrdinalIgnoreCase));
                    OnlineVarWatcher.GetInstance().ReleaseWatches(refs);
                }
                acceptAct?.Invoke();
            }, null);
        }

        /// <summary>Writes the data model's download parameters (of one channel when given) through the download block.</summary>
        public void Download(Action acceptAct, int? channelId = null)
        {
            ICommissionDataModel model = CommissioningObject?.GetDataModel();
            if (model == null)
            {
                return;
            }
            IEnumerable<ICommissionParameter> parameters = channelId.HasValue
                ? CalibrationDataHelper.GetDownloadParameters(channelId.Value, model.ParameterList)
                : model.ParameterList.Where(p => p != null && p.IsDownload);
            var vars = UpDownVars(LCWizardConst.DOWNLOAD_FB_VAR, channelId ?? ChannelId);
            vars.InsertRange(0, parameters.Select(p => Var(p.DownloadPath, p.Value)));
            RunWithConfirmation(LCWizardConst.DOWNLOAD_FB_VAR, vars, LCWizardConst.DOWNLOAD_FB_VAR + "." + LCWizardConst.UPDOWN_VAR_DONE, IsTrue,
                varRef => acceptAct?.Invoke(), null);
        }

        /// <summary>Writes the commissioning object's calibration data to a file.</summary>
        public void Export(string fileName)
        {
            new LegacyFileExporter(fileName).Export(RequireDataModel());
        }

        /// <summary>Reads calibration data from a file into the commissioning object's data model (the file is checked against the device).</summary>
        public void Import(string fileName)
        {
            ICommissionDataModel model = RequireDataModel();
            if (new LegacyImporter(fileName).Import(model, out IList<ICommissionParameter> parameters))
            {
                model.Update(parameters);
            }
        }

        /// <summary>Asks the module's firmware version through its version block; the version is the four bytes of the answer.</summary>
        public void ReadFirmwareVersion(Action<Version> acceptAct)
        {
            string fb = LCWizardConst.FW_VER_FB + ".";
            var vars = new List<IOnlineVarParameter>
            {
                Var(fb + LCWizardConst.FWVER_VAR_REMOTE_ID, RemoteId),
                Var(fb + LCWizardConst.FWVER_VAR_LOCAL_ID, LocalId),
                Var(fb + LCWizardConst.FWVER_VAR_EXECUTE, true)
            };
            RunWithConfirmation(LCWizardConst.FW_VER_FB, vars, fb + LCWizardConst.FWVER_VAR_VERSION, r => r.Value != null && ToUInt(r.Value) != 0,
                r => acceptAct?.Invoke(ToVersion(ToUInt(r.Value))), null);
        }

        protected override void FireStatusChangedEvent(CommissionStatus status)
        {
            var handler = StatusChanged;
            if (handler == null)
            {
                return;
            }
            var args = new StatusChangedEventArgs { Status = status };
            if (_dispatcher == null || _dispatcher.CheckAccess())
            {
                handler(this, args);
            }
            else
            {
                _dispatcher.BeginInvoke(new Action(() => handler(this, args)));
            }
        }

        /// <summary>A version from the block's answer: one byte per part, the major part highest.</summary>
        internal static Version ToVersion(uint value)
        {
            return new Version((int)(value >> 24) & 0xFF, (int)(value >> 16) & 0xFF, (int)(value >> 8) & 0xFF, (int)value & 0xFF);
        }

        private Guid AppGuid
        {
            get { return _connectorContext.GetAppGuid(); }
        }

        private ICommissionDataModel RequireDataModel()
        {
            return CommissioningObject?.GetDataModel() ?? throw new InvalidOperationException(Resources.FATAL_ERROR_INIT_FAILED);
        }

        private List<IOnlineVarParameter> UpDownVars(string fb, int channelId)
        {
            fb += ".";
            return new List<IOnlineVarParameter>
            {
                Var(fb + LCWizardConst.UPDOWN_VAR_REMOTE_ID, RemoteId),
                Var(fb + LCWizardConst.UPDOWN_VAR_LOCAL_ID, LocalId),
                Var(fb + LCWizardConst.UPDOWN_VAR_CHANN_ID, channelId),
                Var(fb + LCWizardConst.UPDOWN_VAR_ENABLE, true)
            };
        }

        private IOnlineVarParameter Var(string name, object value)
        {
            return new OnlineVarParameter(AppGuid, CommissionObjectInstanceName, name, value);
        }

        private bool Write(IDictionary<string, object> values)
        {
            return OnlineVarWatcher.GetInstance().WriteValues(AppGuid, CommissionObjectInstanceName, values);
        }

        private uint ReadRawData()
        {
            var handlers = new Dictionary<string, OnlineVarRefEventHandler> { { LCWizardConst.CALIBRATION_VAR_RAWDATA, null } };
            IList<IOnlineVarRef> refs = OnlineVarWatcher.GetInstance().CreateWatches(handlers, AppGuid, CommissionObjectInstanceName);
            try
            {
                return refs.Count > 0 && refs[0].Value != null ? ToUInt(refs[0].Value) : 0u;
            }
            finally
            {
                OnlineVarWatcher.GetInstance().ReleaseWatches(refs);
            }
        }

        /// <summary>Writes the variables and waits (in the background) for the monitored one; a write that can't be made runs rejectAct.</summary>
        private void RunWithConfirmation(string operation, IList<IOnlineVarParameter> vars, string monitorVar, Func<IOnlineVarRef, bool> predict,
            Action<IOnlineVarRef> acceptAct, Action rejectAct)
        {
            System.Threading.Interlocked.Increment(ref _commandsInProgress);
            Action<IOnlineVarRef> done = varRef =>
            {
                System.Threading.Interlocked.Decrement(ref _commandsInProgress);
                acceptAct(varRef);
                FireStatusChangedEvent(null);
            };
            var result = OnlineVarWatcher.GetInstance().WriteValuesWithConfirmation(vars, Var(monitorVar, null), predict, done, LCWizardConst.UPLOAD_DOWNLOAD_TIMEOUT);
            if (result == null)
            {
                System.Threading.Interlocked.Decrement(ref _commandsInProgress);
                rejectAct?.Invoke();
                return;
            }
            AddPendingObject(operation, result.Item1, result.Item2, null, () =>
            {
                System.Threading.Interlocked.Exchange(ref _commandsInProgress, 0);
                rejectAct?.Invoke();
            });
        }

        private static bool IsTrue(IOnlineVarRef varRef)
        {
            return varRef?.Value is bool b && b;
        }

        private static bool IsFalse(IOnlineVarRef varRef)
        {
            return varRef?.Value is bool b && !b;
        }

        private static uint ToUInt(object value)
        {
            return Convert.ToUInt32(value, CultureInfo.InvariantCulture);
        }

        private static IDeviceObject DeviceOf(IConnectorContext connectorContext)
        {
            return connectorContext?.GetDevice(false) ?? throw new InValidDeviceObjectException();
        }
    }
}

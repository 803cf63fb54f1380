/*
 * Imports values into online device variables and exports their current values, driving both
 * through OnlineVarsHelper.WatchVariables with before/after callbacks that keep the number of open
 * watches bounded. The importer matches watched refs against a list of declarations by display
 * expression, asks the user whether to go on when they differ, and sets each prepared value on the
 * main thread. It then writes values in batches once a watch reports a Good state or times out.
 * The exporter collects literal values as watches turn Good, either at once or through a Changed
 * handler, and retries or gives up on slow watches. Both report progress, honour pause and cancel
 * through a shared ManualResetEvent and CancellationTokenSource, and cancel themselves when the
 * device logs out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;
using Application = System.Windows.Forms.Application;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.PersistenceLib;
using PELTELOR.ElreVia.Core.Programming;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.POUObject;
using PelreLin.FenlaRex.AXDeviceConfig.DIAProgressDialog;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension.ImportExport
{
    /// <summary>
    /// Writes a set of declared values to the online variables behind VarRefs, one watch at a time,
    /// keeping fewer than 50 watches open and writing them in batches on the main thread.
    /// </summary>
    internal class OnlineVarsImporter : IOnlineVarsController, IProgressReporter, IDisposable
    {
        /// <summary>
        /// Number of refs left after matching, used as the divisor for progress; it stays greater
        /// than zero whenever ReportProgress runs, because watches are only opened when it is.
        /// </summary>
        private int _refNum;
        /// <summary>
        /// Count of watches already written or dropped for timing out; 37 done of 150 refs reports
        /// 24 percent, since 3700 / 150 is truncated.
        /// </summary>
        private int _doneNum;
        private readonly VarOperationResult _importResult;
        private readonly SynchronizationContext _mainThreadSynContext;


        public VarOperationResult Result { get { return _importResult; } }

        private bool _disposed;

        /// <summary>
        /// Unsubscribes from device logout, ends any open watches and disposes the token source and
        /// pause event; without it the logout handler keeps this instance alive.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                APEnvironment.OnlineMgr.AfterDeviceLogout -= OnAfterDeviceLogout;
                ClearWatches();
                _cts.Dispose();
                _resetEvent.Dispose();
                _disposed = true;
            }
        }

        public IProgress<Progress> Progress { get; set; }
        public bool IsCanceled { get; set; }

        public void Continue()
        {
            // Signals the event so WriteVarsAndCleanWatches and WatchVariables stop blocking.
            _resetEvent.Set();
        }

        public void Pause()
        {
            // Resets the event so the next WaitOne in WriteVarsAndCleanWatches blocks until
            // Continue or Cancel.
            _resetEvent.Reset();
        }

        public void Cancel()
        {
            // Setting the event after cancelling releases any thread blocked on a pause so that it
            // can see the cancellation instead of waiting forever.
            _cts.Cancel();
            IsCanceled = true;
            _resetEvent.Set();
        }

        public Queue<IVarRef> VarRefs { get; set; } = new Queue<IVarRef>();

        /// <summary>
        /// Values to import, keyed case-insensitively by variable name, which is matched against
        /// each ref's display expression.
        /// </summary>
        private readonly Dictionary<string, VarDeclaration> _varValueList =
            new Dictionary<string, VarDeclaration>(StringComparer.OrdinalIgnoreCase);

        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        /// <summary>
        /// Created signaled, so the importer starts in the running rather than the paused state.
        /// </summary>
        private readonly ManualResetEvent _resetEvent = new ManualResetEvent(true);

        /// <summary>
        /// Watches opened but not yet written; the lists are touched from the worker thread, while
        /// prepared values and writes go through the main-thread context.
        /// </summary>
        private readonly List<IOnlineVarRef8> _watches = new List<IOnlineVarRef8>();
        /// <summary>
        /// Watches already written but not yet ended; they are ended in bulk by ClearRecyle.
        /// </summary>
        private readonly List<IOnlineVarRef8> _recyle = new List<IOnlineVarRef8>();

        /// <summary>
        /// Time each pending watch was first seen by WriteVarsAndCleanWatches, the start of its
        /// TIME_OUT_EXPORT_SPAN.
        /// </summary>
        private readonly Dictionary<string, DateTime> _watchesTimeout =
            new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

        public OnlineVarsImporter(IList<VarDeclaration> varList, Dispatcher dispatcher, SynchronizationContext mainThreadSynContext)
        {
            _importResult = new VarOperationResult(dispatcher);
            // A name repeated in varList keeps only its last declaration, compared
            // case-insensitively.
            foreach (var varDec in varList)
            {
                if (_varValueList.ContainsKey(varDec.Name))
                {
                    _varValueList.Remove(varDec.Name);
                }
                _varValueList.Add(varDec.Name, varDec);
            }

            // Subscribing here means a logout at any point cancels the import; Dispose removes the
            // handler.
            APEnvironment.OnlineMgr.AfterDeviceLogout += OnAfterDeviceLogout;
            _mainThreadSynContext = mainThreadSynContext;
        }

        private void OnSetPreparedValue(object value)
        {
            // Runs on the main thread through SynchronizationContext.Send, which passes the pair
            // boxed as object.
            if (value is KeyValuePair<IOnlineVarRef8, object>)
            {
                var pair = (KeyValuePair<IOnlineVarRef8, object>)value;
                pair.Key.PreparedValue = pair.Value;
            }
        }

        private void OnWriteValue(object value)
        {
            var watches = value as List<IOnlineVarRef8>;
            if (watches != null)
            {
                // Runs on the main thread; the list holds both watches that reached Good and those
                // dropped for timing out.
                OnlineVarsHelper.WriteVariablesToDevice(watches);
            }
        }

        private void OnAfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            this.Cancel();
        }


        /// <summary>
        /// Splits VarRefs into refs that have a declared value (kept in VarRefs) and those without
        /// (missing), then lists declared names with no ref (unknown); it returns true only when
        /// both lists are empty. Refs that are not IVarRef4 are dropped from VarRefs without being
        /// listed. A display expression seen twice makes Dictionary.Add throw, which Import
        /// catches.
        /// </summary>
        private bool CompareVariables(out IList<string> missing, out IList<string> unknown)
        {
            unknown = new List<string>();
            missing = new List<string>();
            var csvVarsPaths = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
            var validVarRefs = new Queue<IVarRef>();

            foreach (var varRef in this.VarRefs)
            {
                var temp = varRef as IVarRef4;
                if (temp != null)
                {
                    var displayExpression = temp.DisplayExpression;
                    csvVarsPaths.Add(displayExpression, false);
                    if (!_varValueList.ContainsKey(displayExpression))
                    {
                        missing.Add(displayExpression);
                    }
                    else
                    {
                        validVarRefs.Enqueue(varRef);
                    }
                }
            }
            this.VarRefs = validVarRefs;

            foreach (var kvPair in _varValueList)
            {
                if (!csvVarsPaths.ContainsKey(kvPair.Key))
                {
                    unknown.Add(kvPair.Key);
                }
            }

            return (!missing.Any() && !unknown.Any());
        }

        /// <summary>
        /// Builds one message from both lists and asks a Yes/No question defaulting to No; a
        /// cancelled import returns false without prompting.
        /// </summary>
        private bool PromptWhenNotMatch(IList<string> missing, IList<string> unknown)
        {
            if (this.IsCanceled) return false;

            StringBuilder sb = new StringBuilder();
            sb.Append(this.GetPromptMessage(Resource.VARIABLE_IMPORT_MISSING_VAR, missing));
            sb.Append(this.GetPromptMessage(Resource.VARIABLE_IMPORT_UNKNOWN_VAR, unknown));
            sb.Append(Resource.VARIABLE_IMPORT_CONTINUE);
            return APEnvironment.MessageService.Prompt(
                sb.ToString(), PromptChoice.YesNo,
                PromptResult.No, "VariableImport_Warning")  == PromptResult.Yes;
        }

        /// <summary>
        /// Formats a titled bullet list, or an empty string for an empty list. The post-increment
        /// check lets indexes 0 to 10 through, so a list of 15 names shows 11 bullets and then " •
        /// &lt;...&gt;".
        /// </summary>
        private string GetPromptMessage(string prefix, IList<string> varList)
        {
            if (!varList.Any())
            {
                return string.Empty;
            }
            var sb = new StringBuilder();
            sb.Append(prefix);
            sb.AppendLine();
            sb.AppendLine();
            var count = 0;
            foreach (var missingVar in varList)
            {
                if (count++ > 10)
                {
                    sb.AppendLine(" • <...>");
                    break;
                }
                sb.AppendLine(string.Format(" • {0}", missingVar));
            }
            sb.AppendLine();
            sb.AppendLine();
            return sb.ToString();
        }

        /// <summary>
        /// Runs the whole import on the calling worker thread and returns true on success. It
        /// returns true also when the user declines the mismatch prompt, after cancelling and
        /// reporting -1. A false result, or an exception, reports -1 to Progress; success reports
        /// 100.
        /// </summary>
        public bool Import()
        {
            bool result = false;

            IList<string> missing;
            IList<string> unkonwn;
            try
            {
                // Called with VarRefs before the refs are matched against the declared values.
                OnlineVarsHelper.GetVarListAndRef(VarRefs);
                if (!CompareVariables(out missing, out unkonwn) &&
                    !_importResult.MainDispatcher.Invoke(new Func<bool>(() => PromptWhenNotMatch(missing, unkonwn))))
                {
                    Cancel();
                    ReportError();
                    return true;
                }
                // Counted after CompareVariables has dropped unmatched refs, so progress reflects
                // only refs that will be written.
                _refNum = this.VarRefs.Count;
                if (_refNum > 0)
                {
                    result = OnlineVarsHelper.WatchVariables(0, VarRefs,
                    new OnlineVarsHelper.CallbackBeforeWatchVar(BeforeWatchVar),
                    new OnlineVarsHelper.CallbackAfterWatchVar(AfterWatchVar), null,
                    _cts.Token, _resetEvent);
                }
                else
                {
                    result = true;
                }
                // Drains the watches WatchVariables left open; each pass writes the ones that are
                // Good or timed out, so this loop ends only when every watch has done one or the
                // other.
                while (_watches.Count > 0)
                {
                    WriteVarsAndCleanWatches();
                }
            }
            catch (Exception ex)
            {
                this.Cancel();
                this.AddErrorMessage(string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.VARIABLE_ERROR_FAILED_IMPORT_EXCEPTION,
                    ex.Message));
                ReportError();
            }
            finally
            {
                // Ending both lists here means no watch outlives Import, whether it succeeded,
                // failed or was cancelled.
                ClearWatches();
                ClearRecyle();
            }

            if (!result)
            {
                ReportError();
                return result;
            }

            var progress = new Progress();
            progress.per = 100;
            this.Progress.Report(progress);
            return result;
        }
        /// <summary>
        /// A per value of -1 is the failure signal sent to Progress.
        /// </summary>
        private void ReportError()
        {
            Progress progress;
            progress = new Progress();
            progress.per = -1;
            this.Progress.Report(progress);
        }

        /// <summary>
        /// Called before each new watch; while 50 or more are pending it writes the finished ones
        /// and polls every 5 ms, returning false to WatchVariables once TIME_OUT_BEFORE_WATCH_SPAN
        /// has passed.
        /// </summary>
        private bool BeforeWatchVar()
        {
            var timeOut = false;
            var startTime = DateTime.Now;
            while (_watches.Count >= 50)
            {
                this.WriteVarsAndCleanWatches();
                System.Threading.Thread.Sleep(5);
                if (DateTime.Now - startTime > Constants.TIME_OUT_BEFORE_WATCH_SPAN)
                {
                    timeOut = true;
                }
                if (timeOut)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Called with each new watch: it stores the watch and sets its PreparedValue from the
        /// matching declaration, synchronously on the main thread. A declaration whose value cannot
        /// be prepared is reported as invalid, but the watch stays pending and true is still
        /// returned.
        /// </summary>
        private bool AfterWatchVar(IOnlineVarRef8 varWatch)
        {
            if (varWatch == null) throw new ArgumentNullException("varWatch");
            _watches.Add(varWatch);

            VarDeclaration varDec;
            if (_varValueList.TryGetValue(varWatch.DisplayExpression, out varDec))
            {
                var t = OnlineVarsHelper.GetPreparationValue(varDec);
                if (t == null)
                {
                    this.AddErrorMessage(varWatch.DisplayExpression,
                        Resource.VARIABLE_ERROR_INVALID_VALUE);
                    return true;
                }
                try
                {
                    _mainThreadSynContext?.Send(this.OnSetPreparedValue,
                        new KeyValuePair<IOnlineVarRef8, Object>(varWatch, t));
                }
                catch (Exception)
                {
                    this.AddErrorMessage(varWatch.DisplayExpression,
                        Resource.VARIABLE_ERROR_INVALID_VALUE);
                }
            }
            // Ends written watches once more than 1000 have piled up, so finished watches are not
            // held until Import ends.
            if (_recyle.Count > 1000)
            {
                ClearRecyle();
            }
            return true;
        }

        private void ClearWatches()
        {
            // Walking from the end lets RemoveAt drop each item without shifting the ones still to
            // visit.
            for (int i = _watches.Count - 1; i >= 0; i--)
            {
                OnlineVarsHelper.EndWatch(_watches[i], null);
                _watches.RemoveAt(i);
            }
        }

        /// <summary>
        /// Moves every Good watch, and every watch pending longer than TIME_OUT_EXPORT_SPAN, into
        /// one batch. It then suspends their monitoring, advances progress, writes the batch on the
        /// main thread and keeps the watches in _recyle to be ended later.
        /// </summary>
        private void WriteVarsAndCleanWatches()
        {
            if (_watches.Count == 0) { return; }
            var cleanList = new List<IOnlineVarRef8>();
            for (int i = _watches.Count - 1; i >= 0; i--)
            {
                // Blocks here while paused, checking once per watch.
                _resetEvent.WaitOne();
                // Stamps the first time this watch is seen, so its timeout counts from the first
                // check rather than from when it was opened.
                if (!_watchesTimeout.ContainsKey(_watches[i].DisplayExpression))
                {
                    _watchesTimeout.Add(_watches[i].DisplayExpression, DateTime.Now);
                }
                if (_watches[i].State.ToString() == "Good")
                {
                    _watchesTimeout.Remove(_watches[i].DisplayExpression);
                    cleanList.Add(_watches[i]);
                    _watches[i].SuspendMonitoring();
                    _watches.RemoveAt(i);
                }
                else if (!_watchesTimeout.ContainsKey(_watches[i].DisplayExpression))
                {
                    _watchesTimeout.Add(_watches[i].DisplayExpression, DateTime.Now);
                }
                else if (DateTime.Now - _watchesTimeout[_watches[i].DisplayExpression] >
                    Constants.TIME_OUT_EXPORT_SPAN)
                {
                    // A timed-out watch is reported as an error but still goes into cleanList, so
                    // it is passed to the write along with the Good ones.
                    AddErrorMessage(_watches[i].DisplayExpression,
                        Resource.VARIABLE_IMPORT_ERROR_TIME_OUT);
                    _watchesTimeout.Remove(_watches[i].DisplayExpression);
                    cleanList.Add(_watches[i]);
                    _watches[i].SuspendMonitoring();
                    _watches.RemoveAt(i);
                }
            }

            _doneNum += cleanList.Count;
            ReportProgress();

            // Send blocks until the main thread has written the batch, so a batch is not recycled
            // before it is written.
            _mainThreadSynContext?.Send(OnWriteValue, cleanList);

            _recyle.AddRange(cleanList);
            return;
        }

        private void ClearRecyle()
        {
            for (int i = _recyle.Count - 1; i >= 0; i--)
            {
                OnlineVarsHelper.EndWatch(_recyle[i], null);
                _recyle.RemoveAt(i);
            }
        }

        private void ReportProgress()
        {
            var progress = new Progress();
            progress.per = _doneNum * 100 / this._refNum;
            progress.status = this._doneNum.ToString(CultureInfo.CurrentCulture)
                + "/"
                + this._refNum.ToString(CultureInfo.CurrentCulture);
            this.Progress.Report(progress);
        }

        /// <summary>
        /// Resets counters, results and watches before another import; VarRefs is emptied too, so
        /// it must be filled after Init.
        /// </summary>
        public void Init()
        {
            VarRefs.Clear();
            _importResult.Clear();
            _refNum = 0;
            _doneNum = 0;
            _watchesTimeout.Clear();
            this.ClearWatches();
            this.ClearRecyle();
        }
        /// <summary>
        /// Formats the variable name and reason into the failed-import resource text and records it
        /// as an error.
        /// </summary>
        public void AddErrorMessage(string varName, string msg)
        {
            var message = string.Format(CultureInfo.CurrentCulture,
                Resource.VARIABLE_ERROR_FAILED_ONLINE_IMPORT, varName, msg);
            this.AddErrorMessage(message);
        }
        /// <summary>
        /// The message is added to the result with error severity and an empty Guid.
        /// </summary>
        public void AddErrorMessage(string msg)
        {
            _importResult.AddMessage(APEnvironment.MessageFactory.Create(Severity.Error, msg, Guid.Empty));
        }
    }

    /// <summary>
    /// Reads the current literal value of each variable in VarRefs into OnlineVars, widening or
    /// retrying the watch window when watches are slow to turn Good.
    /// </summary>
    internal class OnlineVarsExporter : IOnlineVarsController, IProgressReporter, IDisposable
    {
        /// <summary>
        /// Number of refs to read; OnlineVars reaching this count marks the export complete.
        /// </summary>
        private int _refNum;
        /// <summary>
        /// Counts values read plus watches given up, including those given up only to be retried,
        /// so it can exceed _refNum.
        /// </summary>
        private int _doneNum;
        /// <summary>
        /// Upper bound on open watches that BeforeWatchVar enforces; Init sets it to 50, and
        /// CleanWatches raises it up to 80 while slow watches are parked.
        /// </summary>
        private int _watchListSize;
        /// <summary>
        /// Set once OnlineVars holds _refNum values, or at once when there are no refs;
        /// WaitUntillVarWatchEnd polls it.
        /// </summary>
        private bool _allVariableLoaded;
        private readonly VarOperationResult _exportResult;

        public IProgress<Progress> Progress { get; set; }
        public bool IsCanceled { get; set; }

        public VarOperationResult Result { get { return _exportResult; } }

        /// <summary>
        /// Exported literal values keyed by display expression; TryAdd keeps the first value read
        /// for each path.
        /// </summary>
        public readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> OnlineVars =
            new System.Collections.Concurrent.ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Dictionary<string, List<VarDeclaration>> ComplexVars { get; set; } =
            new Dictionary<string, List<VarDeclaration>>(StringComparer.OrdinalIgnoreCase);

        public Queue<IVarRef> VarRefs { get; set; } = new Queue<IVarRef>();

        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, IOnlineVarRef8> _watches =
            new System.Collections.Concurrent.ConcurrentDictionary<string, IOnlineVarRef8>(StringComparer.OrdinalIgnoreCase);

        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, DateTime> _watchesTimeout =
            new System.Collections.Concurrent.ConcurrentDictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Paths that timed out while the window could still grow; each one added raises
        /// _watchListSize by one until it reports a value or is retried.
        /// </summary>
        private readonly HashSet<string> _timeOutSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Lets RetryMonitor find the original ref for a path so it can be queued again.
        /// </summary>
        private readonly Dictionary<string, IVarRef> _refDic = new Dictionary<string, IVarRef>(StringComparer.OrdinalIgnoreCase);
        private readonly System.Threading.CancellationTokenSource _cts = new System.Threading.CancellationTokenSource();
        private readonly System.Threading.ManualResetEvent _resetEvent = new System.Threading.ManualResetEvent(true);

        internal OnlineVarsExporter(System.Windows.Threading.Dispatcher dispatcher)
        {
            _exportResult = new VarOperationResult(dispatcher);
            APEnvironment.OnlineMgr.AfterDeviceLogout += OnAfterDeviceLogout;
        }

        private bool _disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Ends every open watch and detaches the Changed handler, unsubscribes from logout and
        /// disposes the token source and pause event.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                APEnvironment.OnlineMgr.AfterDeviceLogout -= OnAfterDeviceLogout;
                ClearWatches(OnlinevarrefChanged);
                _cts.Dispose();
                _resetEvent.Dispose();
                _disposed = true;
            }
        }

        /// <summary>
        /// Changed handler for watches that were not Good when opened. On Good it stores the
        /// literal, counts it, marks completion once all values are in and detaches itself so later
        /// changes are ignored; a suspended watch is resumed so that it can still report. Any
        /// exception cancels the export and reports -1.
        /// </summary>
        private void OnlinevarrefChanged(IOnlineVarRef varWatch)
        {
            try
            {
                if (varWatch.State.ToString() == "Good")
                {
                    var value = OnlineCommandHelper.GetOnlineVarLiteral(varWatch);
                    _ = this.OnlineVars.TryAdd(((IOnlineVarRef8)varWatch).DisplayExpression, value);

                    _ = Interlocked.Increment(ref _doneNum);
                    ReportProgress();

                    if (OnlineVars.Count == _refNum)
                    {
                        _allVariableLoaded = true;
                    }
                    varWatch.Changed -= OnlinevarrefChanged;
                }
                else if (varWatch.State.ToString() == "MonitoringSuspended")
                {
                    varWatch.ResumeMonitoring();
                }
            }
            catch (Exception)
            {
                this.Cancel();
                var progress = new Progress{per = -1};
                Progress.Report(progress);
                return;
            }
        }

        public void Cancel()
        {
            _cts.Cancel();
            IsCanceled = true;
            _resetEvent.Set();
        }

        public void Continue()
        {
            _resetEvent.Set();
        }

        public void Pause()
        {
            _resetEvent.Reset();
        }

        /// <summary>
        /// Indexes the refs by path, then opens watches for them through WatchVariables with
        /// OnlinevarrefChanged as the handler. Reporting 100 on success does not mean all values
        /// have arrived; the caller waits with WaitUntillVarWatchEnd. A false result or exception
        /// reports -1 and ends all watches.
        /// </summary>
        public bool WatchVars()
        {
            bool result = false;
            try
            {
                foreach (var varRef in this.VarRefs)
                {
                    var temp = varRef as IVarRef4;
                    var path = temp.DisplayExpression;
                    if (path != null)
                    {
                        // Dictionary.Add throws on a path seen twice, and the catch below turns
                        // that into an export error.
                        _refDic.Add(path, varRef);
                    }
                }

                _refNum = VarRefs.Count;
                if (_refNum > 0)
                {
                    result = OnlineVarsHelper.WatchVariables(0, VarRefs,
                    new OnlineVarsHelper.CallbackBeforeWatchVar(BeforeWatchVar),
                    new OnlineVarsHelper.CallbackAfterWatchVar(AfterWatchVar), OnlinevarrefChanged,
                    _cts.Token, _resetEvent);
                }
                else
                {
                    result = true;
                    _allVariableLoaded = true;
                }
            }
            catch (Exception ex)
            {
                this.AddErrorMessage(string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.VARIABLE_ERROR_FAILED_EXPORT_EXCEPTION,
                    ex.Message));
                this.Cancel();
                ClearWatches(OnlinevarrefChanged);
                var progress = new Progress();
                progress.per = -1;
                this.Progress.Report(progress);
            }

            if (!result)
            {
                var progress = new Progress();
                progress.per = -1;
                this.Progress.Report(progress);
                ClearWatches(OnlinevarrefChanged);
                return result;
            }
            var progress1 = new Progress { per = 100 };
            this.Progress.Report(progress1);
            return result;
        }

        private void OnAfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            this.Cancel();
        }

        /// <summary>
        /// While the open watches fill the window it sweeps them with CleanWatches, without
        /// sleeping, and returns false to WatchVariables after TIME_OUT_BEFORE_WATCH_SPAN. Init
        /// must run first: at the default window of zero the loop condition holds even for an empty
        /// map.
        /// </summary>
        private bool BeforeWatchVar()
        {
            var timeOut = false;
            var startTime = DateTime.Now;
            while (_watches.Count >= this._watchListSize)
            {
                this.CleanWatches();
                if (DateTime.Now - startTime > Constants.TIME_OUT_BEFORE_WATCH_SPAN)
                {
                    timeOut = true;
                }
                if (timeOut)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Registers a new watch with its start time, and if it is already Good reads the value at
        /// once, ends the watch and counts it. It returns true only in that case; otherwise the
        /// value is left to arrive through OnlinevarrefChanged.
        /// </summary>
        private bool AfterWatchVar(IOnlineVarRef8 varWatch)
        {
            if (varWatch == null) throw new ArgumentNullException("varWatch");
            this._watches.TryAdd(varWatch.DisplayExpression, varWatch);
            this._watchesTimeout.TryAdd(varWatch.DisplayExpression, DateTime.Now);

            if (varWatch.State.ToString() == "Good")
            {
                var value = OnlineCommandHelper.GetOnlineVarLiteral(varWatch);
                this.OnlineVars.TryAdd(varWatch.DisplayExpression, value);

                if (_watches != null && _watches.TryRemove(varWatch.DisplayExpression, out _))
                {
                    _watchesTimeout.TryRemove(varWatch.DisplayExpression, out _);
                    OnlineVarsHelper.EndWatch(varWatch, OnlinevarrefChanged);
                }

                if (OnlineVars.Count == _refNum)
                {
                    this._allVariableLoaded = true;
                }

                _ = Interlocked.Increment(ref _doneNum);
                this.ReportProgress();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Pumps WinForms messages with DoEvents, so events raised on the UI thread can still run,
        /// until all values are loaded or the given seconds pass. It then records a time-out error
        /// for each watch still without a value and ends all watches. It returns true when loading
        /// finished in time.
        /// </summary>
        public bool WaitUntillVarWatchEnd(int seconds)
        {
            var timeOut = false;
            var date = DateTime.Now;
            var timeSpan = new TimeSpan(0, 0, seconds);
            while (!_allVariableLoaded && !timeOut)
            {
                if (DateTime.Now - date > timeSpan)
                {
                    timeOut = true;
                }
                Application.DoEvents();
            }
            ReportFail();
            ClearWatches(OnlinevarrefChanged);
            return !timeOut;
        }

        /// <summary>
        /// Must run before ClearWatches empties _watches, since only paths still watched are
        /// reported.
        /// </summary>
        private void ReportFail()
        {
            foreach (var varWatch in _watches)
            {
                if (!OnlineVars.ContainsKey(varWatch.Key))
                {
                    this.AddErrorMessage(varWatch.Key, Resource.VARIABLE_ERROR_TIME_OUT);
                }
            }
        }

        /// <summary>
        /// Progress is based on values actually read, not on _doneNum; 12 values of 40 refs reports
        /// 30 and "12/40".
        /// </summary>
        private void ReportProgress()
        {
            var progress = new Progress();
            progress.per = OnlineVars.Count * 100 / this._refNum;
            progress.status = this.OnlineVars.Count.ToString(CultureInfo.CurrentCulture) + "/" + this._refNum.ToString(CultureInfo.CurrentCulture);
            this.Progress.Report(progress);
        }

        private void ClearWatches(OnlineVarRefEventHandler delVarStateChanged)
        {
            foreach (var watch in _watches)
            {
                OnlineVarsHelper.EndWatch(watch.Value, delVarStateChanged);
            }
            _watches.Clear();
        }

        /// <summary>
        /// Sweeps the open watches, which are all past their start time. A watch slower than
        /// TIME_OUT_EXPORT_SPAN is given up with an error if _doneNum already exceeds _refNum;
        /// otherwise it is parked while the window is under 80, which widens it by one, and retried
        /// once the window is full. Watches whose value has arrived are ended, and parked ones
        /// shrink the window back.
        /// </summary>
        private void CleanWatches()
        {
            var cleanSet = new List<string>();
            foreach (var kvPair in _watches)
            {
                DateTime startTime;
                if (_watchesTimeout.TryGetValue(kvPair.Key, out startTime))
                {
                    if (DateTime.Now - startTime > Constants.TIME_OUT_EXPORT_SPAN)
                    {
                        if (this._doneNum > this._refNum)
                        {
                            _timeOutSet.Remove(kvPair.Key);
                            GiveUpMonitor(kvPair.Value, kvPair.Key, OnlinevarrefChanged);
                        }
                        else if (this._watchListSize < 80)
                        {
                            this._watchListSize++;
                            this._timeOutSet.Add(kvPair.Key);
                        }
                        else
                        {
                            this.RetryMonitor(kvPair.Key);
                        }
                    }
                }

                string temp;
                if (OnlineVars.TryGetValue(kvPair.Key, out temp))
                {
                    cleanSet.Add(kvPair.Key);
                    OnlineVarsHelper.EndWatch(kvPair.Value, OnlinevarrefChanged);
                    _watchesTimeout.TryRemove(kvPair.Key, out _);
                    if (_timeOutSet.Remove(kvPair.Key))
                    {
                        this._watchListSize--;
                    }
                }

                // Once done plus parked covers every ref, nothing else can finish first, so all
                // parked paths are retried; with 100 refs, 95 done and 5 parked, all 5 are
                // retried.
                if (_doneNum + _timeOutSet.Count >= _refNum)
                {
                    foreach (var key in this._timeOutSet)
                    {
                        this.RetryMonitor(key);
                    }
                    this._timeOutSet.Clear();
                }
            }

            // Keys are collected during the loop and removed afterwards, outside the enumeration.
            foreach (var key in cleanSet)
            {
                _watches.TryRemove(key, out _);
            }
        }

        /// <summary>
        /// Drops the current watch for a path without reporting an error, which still increments
        /// _doneNum, and queues the original ref on VarRefs again; a path that already has a value
        /// is left alone.
        /// </summary>
        private void RetryMonitor(string path)
        {
            if (OnlineVars.ContainsKey(path))
            {
                return;
            }
            if (_watches.ContainsKey(path))
            {
                GiveUpMonitor(_watches[path], path, OnlinevarrefChanged, false);
            }

            if (_refDic.ContainsKey(path))
            {
                var varRef = _refDic[path];
                if (varRef != null)
                {
                    VarRefs.Enqueue(varRef);
                }
            }
        }

        /// <summary>
        /// Ends a watch and counts it as done. isReport decides whether a time-out error is
        /// recorded, so RetryMonitor can reuse it silently.
        /// </summary>
        private void GiveUpMonitor(IOnlineVarRef8 watch, string path, OnlineVarRefEventHandler delVarStateChanged, bool isReport = true)
        {
            if (watch == null || path == null) { return; }
            if (isReport)
            {
                this.AddErrorMessage(path, Resource.VARIABLE_ERROR_TIME_OUT);
            }
            _ = _watches.TryRemove(path, out _);
            OnlineVarsHelper.EndWatch(watch, delVarStateChanged);
            _ = Interlocked.Increment(ref _doneNum);
            this.ReportProgress();
            _ = _watchesTimeout.TryRemove(path, out _);
        }

        /// <summary>
        /// Clears all results and state and sets the window to 50; it must run before WatchVars and
        /// before VarRefs is filled, since it empties VarRefs too.
        /// </summary>
        public void Init()
        {
            this.OnlineVars.Clear();
            this.VarRefs.Clear();
            this.ComplexVars.Clear();
            this._exportResult.Clear();
            this._timeOutSet.Clear();
            this._allVariableLoaded = false;
            this._refNum = 0;
            this._doneNum = 0;
            this._refDic.Clear();
            this._watchesTimeout.Clear();
            _watchListSize = 50;
            ClearWatches(OnlinevarrefChanged);
        }

        /// <summary>
        /// Formats the variable name and reason into the failed-export resource text and records it
        /// as an error.
        /// </summary>
        public void AddErrorMessage(string varName, string msg)
        {
            var message = string.Format(CultureInfo.CurrentCulture,
                Resource.VARIABLE_ERROR_FAILED_ONLINE_EXPORT, varName, msg);
            this.AddErrorMessage(message);
        }

        private void AddErrorMessage(string msg)
        {
            _exportResult.AddMessage(APEnvironment.MessageFactory.Create(Severity.Error, msg, Guid.Empty));
        }
    }
}

/*
 * Keeps a table of diagnosis entries, each paired with an online variable it created, and copies
 * values read from those variables into the entries as raw messages with timestamps. Add,
 * AddRange, Remove and Clear maintain the table under a lock. Update pushes current values, sets
 * the auto-update mode and restarts monitoring, then starts a background loop that refreshes
 * module status, while Stop suspends monitoring. Variable change events and device controller
 * module status events drive later updates. With auto-update off, a variable's handler is detached
 * once it has delivered a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Diagnosis
{
    internal sealed class DiagnosisUpdater : IDiagnosisUpdater, IDisposable
    {
        /// <summary>
        /// Taken by Add, AddRange, Clear, Contains, Remove and the background status snapshot
        /// around their access to _diagnosisList.
        /// </summary>
        private readonly object syncObj = new object();
        private bool disposed;
        private IDeviceController3 _deviceController;
        /// <summary>
        /// A value is null when CreateOnlineVar returned null; Update, Stop and ReleaseMonitoring
        /// skip such entries.
        /// </summary>
        private readonly Dictionary<IDiagnosis, IOnlineVariable> _diagnosisList = new Dictionary<IDiagnosis, IOnlineVariable>();
        /// <summary>
        /// Set by Update and cleared by Stop; when false, change handlers detach after one
        /// delivered value and module status events are ignored.
        /// </summary>
        private bool _autoUpdate;

        /// <summary>
        /// When no controller is given, the module status subscription waits until the
        /// DeviceController property is first read.
        /// </summary>
        public DiagnosisUpdater(IDeviceController3 deviceController = null)
        {
            _deviceController = deviceController;

            if (_deviceController != null)
            {
                _deviceController.ModuleStatusChanged += OnModuleStatusChanged;
            }
        }

        public void Add(IDiagnosis diagnosis)
        {
            lock (syncObj)
            {
                AddInner(diagnosis);
            }
        }

        /// <summary>
        /// Callers hold syncObj; a diagnosis already present is ignored, so CreateOnlineVar runs at
        /// most once per key.
        /// </summary>
        private void AddInner(IDiagnosis diagnosis)
        {
            if (_diagnosisList.ContainsKey(diagnosis))
            {
                return;
            }

            // The Changed handler is attached here only if the diagnosis asks for it, though
            // Update attaches it to every non-null variable later.
            var ovr = diagnosis.CreateOnlineVar(diagnosis.Parameter, out var needChangedEvent);

            if (ovr != null && needChangedEvent)
            {
                ovr.Changed += OnOnlineVarRefChanged;
            }

            _diagnosisList.Add(diagnosis, ovr);
        }

        public void AddRange(IList<IDiagnosis> diagnosisList)
        {
            lock (syncObj)
            {
                foreach (var item in diagnosisList)
                {
                    AddInner(item);
                }
            }
        }

        public void Clear()
        {
            lock (syncObj)
            {
                foreach (var item in _diagnosisList)
                {
                    ReleaseMonitoring(item.Value);
                }

                _diagnosisList.Clear();
            }
        }

        public bool Contains(IDiagnosis diagnosis)
        {
            lock (syncObj)
            {
                return _diagnosisList.ContainsKey(diagnosis);
            }
        }

        public void Remove(IDiagnosis diagnosis)
        {
            lock (syncObj)
            {
                if (!_diagnosisList.ContainsKey(diagnosis))
                {
                    return;
                }

                // The variable is released and unsubscribed before its entry is dropped, so no
                // handler remains tied to a removed entry.
                ReleaseMonitoring(_diagnosisList[diagnosis]);
                _diagnosisList.Remove(diagnosis);
            }
        }

        public void Update(bool autoUpdate)
        {
            _autoUpdate = autoUpdate;

            foreach (var kv in _diagnosisList)
            {
                if (kv.Value == null)
                {
                    continue;
                }

                // A value readable now is pushed at once; an error state yields false, so no
                // message is set here.
                if (GetOnlineValue(kv.Key.Parameter, kv.Value.OnlineVarRef, out var raw))
                {
                    kv.Key?.SetRawMessage(raw, kv.Value.OnlineVarRef.Timestamp);
                }

                kv.Value.AutoUpdate = _autoUpdate;
                // Detaching before attaching leaves exactly one subscription whether or not Add or
                // an earlier Update had attached it.
                kv.Value.Changed -= OnOnlineVarRefChanged;
                kv.Value.Changed += OnOnlineVarRefChanged;
                // Suspend followed by resume restarts monitoring on every call, including after
                // Stop.
                kv.Value.SuspendMonitoring();
                kv.Value.ResumeMonitoring();
            }

            var source = new CancellationTokenSource();

            // Waits 1 s, refreshes all statuses, then retries up to 20 times at 200 ms while any
            // status message is empty, about 5 s at most plus work time.
            Task.Run(async () =>
            {
                await Task.Delay(1000, source.Token);
                UpdateModuleStatus();

                var count = 20;

                while (count > 0 && HasEmptyStatusMessage())
                {
                    UpdateModuleStatus();
                    Thread.Sleep(200);

                    count--;
                }
            });
        }

        /// <summary>
        /// Variables are suspended but not released and entries stay, so a later Update can resume
        /// them.
        /// </summary>
        public void Stop()
        {
            _autoUpdate = false;

            foreach (var diagnosis in _diagnosisList)
            {
                if (diagnosis.Value == null)
                {
                    continue;
                }

                diagnosis.Value.Changed -= OnOnlineVarRefChanged;
                diagnosis.Value.SuspendMonitoring();
            }
        }

        public int Count => _diagnosisList.Count;

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // Going through the property fetches and subscribes to the environment controller
                // first if none was set, then unsubscribes it.
                DeviceController.ModuleStatusChanged -= OnModuleStatusChanged;
                Clear();
            }

            disposed = true;
        }

        #endregion

        #region priavte methods

        private void ReleaseMonitoring(IOnlineVariable ovr)
        {
            if (ovr != null)
            {
                ovr.Changed -= OnOnlineVarRefChanged;
                ovr.Release();
            }
        }

        private void OnOnlineVarRefChanged(object sender, IOnlineVariable e)
        {
            // Skips variables whose reference lacks the IOnlineVarRef2 state and timestamp,
            // entries no longer in the table, and error states.
            if (!(e.OnlineVarRef is IOnlineVarRef2 monitor))
            {
                return;
            }

            if (!ContainsValue(e) || monitor.State == VarRefState.Error)
            {
                return;
            }

            var diagnosis = GetDiagnosis(e);

            if (diagnosis == null)
            {
                return;
            }

            if (e.CoEParameter != null)
            {
                // CoE parameters supply their value directly; the handler detaches only when the
                // sender is an OnlineCoEParameter and auto-update is off.
                diagnosis.SetRawMessage(e.CoEParameter.CurrentValue, monitor.Timestamp);

                if (sender is OnlineCoEParameter && !_autoUpdate)
                {
                    e.Changed -= OnOnlineVarRefChanged;
                }
            }
            else
            {
                if (GetOnlineValue(diagnosis.Parameter, monitor, out var raw))
                {
                    diagnosis.SetRawMessage(raw, monitor.Timestamp);

                    // Detaching happens only after a successful read, so a variable still waiting
                    // for a valid value keeps notifying.
                    if (!_autoUpdate)
                    {
                        e.Changed -= OnOnlineVarRefChanged;
                    }
                }
            }

            // Reached on every path that found a diagnosis, whether or not a value was set.
            diagnosis.UpdateModuleStatus(DeviceController);
        }

        /// <summary>
        /// Returns true only in the Ok state; enumerations map the raw value to its visible name,
        /// or empty when none matches.
        /// </summary>
        private bool GetOnlineValue(IDataElement dataElement, IOnlineVarRef ovr, out string onlineValue)
        {
            onlineValue = string.Empty;

            try
            {
                if (ovr == null)
                {
                    return false;
                }

                if (ovr.State == VarRefState.Ok)
                {
                    onlineValue = dataElement.IsEnumeration && dataElement is IEnumerationDataElement enumerationDataElement
                        ? enumerationDataElement.GetEnumerationValue(ovr.Value, out _) is IEnumerationValue enumerationValue ? enumerationValue.VisibleName : string.Empty
                        : ovr.Value.ToString();

                    return true;
                }
                else
                {
                    var message = ovr.GetStateMessage();

                    // Null or "???" state messages become empty; the message is written out but
                    // false is returned, so callers do not apply it.
                    if (message == null || message.Equals("???", StringComparison.OrdinalIgnoreCase))
                    {
                        message = string.Empty;
                    }

                    onlineValue = message;
                }
            }
            catch
            {
                // ignored
            }

            return false;
        }

        private void OnModuleStatusChanged(object sender, IModuleStatusEventArgs e)
        {
            // Status events only matter while auto-update is on; the matching entries are found by
            // object guid and connector id.
            if (!_autoUpdate)
            {
                return;
            }

            foreach (var diagnosis in GetDiagnosis(e.ObjectGuid, e.ConnectorId))
            {
                UpdateModuleStatus(diagnosis);
            }
        }

        private void UpdateModuleStatus(IDiagnosis diagnosis)
        {
            diagnosis?.UpdateModuleStatus(DeviceController);
        }

        private void UpdateModuleStatus()
        {
            List<IDiagnosis> keys;

            lock (syncObj)
            {
                // The keys are copied under the lock so the controller calls below run without
                // holding it.
                keys = _diagnosisList.Keys.ToList();
            }

            foreach (var item in keys)
            {
                UpdateModuleStatus(item);
            }
        }

        private bool HasEmptyStatusMessage()
        {
            lock (syncObj)
            {
                // An empty table gives false, ending the background retry loop at once.
                return _diagnosisList.Any(keyValue => string.IsNullOrEmpty(keyValue.Key.StatusMessage));
            }
        }

        private IEnumerable<IDiagnosis> GetDiagnosis(Guid objectGuid, int connectorId)
        {
            // Lazily evaluated, so the filter runs as the caller iterates, without taking syncObj.
            return _diagnosisList.Where(keyValue => keyValue.Key.MetaObjeStub.ObjectGuid == objectGuid
                                                    && keyValue.Key.ConnectorId == connectorId)
                                 .Select(keyValue => keyValue.Key);
        }

        private bool ContainsValue(IOnlineVariable ovr)
        {
            if (ovr == null)
            {
                return false;
            }

            return _diagnosisList.Any(keyValue => keyValue.Value == ovr);
        }

        private IDiagnosis GetDiagnosis(IOnlineVariable ovr)
        {
            // With no match, FirstOrDefault yields a default pair whose Key is null, which the
            // change handler checks.
            return _diagnosisList.Where(keyValue => keyValue.Value == ovr).FirstOrDefault().Key;
        }

        #endregion

        private IDeviceController3 DeviceController
        {
            get
            {
                // On the first access without an injected controller, the environment controller
                // is fetched and subscribed once; later reads reuse it.
                if (_deviceController == null)
                {
                    _deviceController = APEnvironment.DeviceController;
                    _deviceController.ModuleStatusChanged += OnModuleStatusChanged;
                }

                return _deviceController;
            }
        }
    }
}

// Written for this build (050's own code, not shipped): a slave's PDO diagnosis value read online over CoE.
using System;
using System.Threading;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Diagnosis
{
    /// <summary>
    /// Reads the object dictionary item of a slave (the PDO the device's diagnosis is in) through the CoE online read
    /// service of the slave's master: once each time monitoring resumes, and then every second while AutoUpdate is set.
    /// Each value read raises PDOValueChanged.
    /// </summary>
    public class OnlineCoEParameter : ICoEParameter
    {
        private const int PERIOD_MS = 1000;
        private readonly ReadPDODeviceInfo _info;
        private IODItemObject _item;
        private readonly ushort _address;
        private readonly object _sync = new object();
        private Timer _timer;
        private bool _released;

        public OnlineCoEParameter(ReadPDODeviceInfo info, IODItemObject item, ushort address, IParameter2 parameter)
        {
            _info = info;
            _item = item;
            _address = address;
            Parameter = parameter;
        }

        public IParameter2 Parameter { get; }

        public string CurrentValue { get; private set; } = string.Empty;

        public bool AutoUpdate { get; set; }

        public event EventHandler<ICoEParameter> PDOValueChanged;

        /// <summary>Reads the value once now; true when the slave answered.</summary>
        public bool Read()
        {
            if (_item == null || _info == null)
                return false;
            var service = APEnvironment.CoEOnlineReadServiceFactory?.Create();
            if (service == null)
                return false;
            try
            {
                service.InitService(_info.MasterGuid, _info.SlaveGuid, _address);
                if (!service.TryReadOnlineValue(ref _item, null, out string abortCode))
                    return false;
                CurrentValue = _item.CurrentValue ?? string.Empty;
            }
            finally
            {
                service.CloseService();
            }
            PDOValueChanged?.Invoke(this, this);
            return true;
        }

        public void ResumeMonitoring()
        {
            lock (_sync)
            {
                if (_released)
                    return;
                _timer?.Dispose();
                _timer = new Timer(_ => OnTick(), null, 0, Timeout.Infinite);
            }
        }

        public void SuspendMonitoring()
        {
            lock (_sync)
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        public void Release()
        {
            lock (_sync)
            {
                _released = true;
                _timer?.Dispose();
                _timer = null;
            }
        }

        private void OnTick()
        {
            try
            {
                Read();
            }
            catch (Exception)
            {
                // A slave that does not answer leaves the last value.
            }
            lock (_sync)
            {
                if (_timer != null && AutoUpdate && !_released)
                    _timer.Change(PERIOD_MS, Timeout.Infinite);
            }
        }
    }
}

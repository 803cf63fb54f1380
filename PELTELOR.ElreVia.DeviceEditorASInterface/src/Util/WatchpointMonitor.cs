// Written for this build: the AS-Interface plug-in's own watchpoint monitor (not shipped): tells a page when the device is monitored online and when it stops.
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceEditorASInterface.Util
{
    /// <summary>
    /// Watches the online state of a device: StartMonitoring when the device is logged in (its values are monitored),
    /// StopMonitoring when it is logged out. Start reports the state at once.
    /// </summary>
    internal class WatchpointMonitor
    {
        public delegate void MonitoringEventHandler(object sender, EventArgs e);

        readonly int _nProjectHandle;
        readonly Guid _deviceGuid;
        bool _bRunning;

        public WatchpointMonitor(int nProjectHandle, Guid deviceGuid)
        {
            _nProjectHandle = nProjectHandle;
            _deviceGuid = deviceGuid;
        }

        public event MonitoringEventHandler StartMonitoring;

        public event MonitoringEventHandler StopMonitoring;

        /// <summary>Whether the device is monitored now.</summary>
        public bool IsMonitoring { get; private set; }

        public void Start()
        {
            if (_bRunning)
                return;
            _bRunning = true;
            APEnvironment.OnlineMgr.AfterDeviceLogin += OnAfterDeviceLogin;
            APEnvironment.OnlineMgr.AfterDeviceLogout += OnAfterDeviceLogout;
            IOnlineDevice device = APEnvironment.OnlineMgr.GetOnlineDevice(_deviceGuid);
            if (device != null && device.IsConnected)
                SetMonitoring(true);
        }

        public void Stop()
        {
            if (!_bRunning)
                return;
            _bRunning = false;
            APEnvironment.OnlineMgr.AfterDeviceLogin -= OnAfterDeviceLogin;
            APEnvironment.OnlineMgr.AfterDeviceLogout -= OnAfterDeviceLogout;
            SetMonitoring(false);
        }

        void OnAfterDeviceLogin(object sender, OnlineEventArgs e)
        {
            if (e.GuidObject == _deviceGuid)
                SetMonitoring(true);
        }

        void OnAfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            if (e.GuidObject == _deviceGuid)
                SetMonitoring(false);
        }

        void SetMonitoring(bool bMonitoring)
        {
            if (IsMonitoring == bMonitoring)
                return;
            IsMonitoring = bMonitoring;
            if (bMonitoring)
                StartMonitoring?.Invoke(this, EventArgs.Empty);
            else
                StopMonitoring?.Invoke(this, EventArgs.Empty);
        }
    }
}

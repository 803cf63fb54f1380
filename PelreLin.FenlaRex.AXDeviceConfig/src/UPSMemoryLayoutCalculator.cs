// Written for this build: 034's watcher of the UPS (retain) mode of the Linux controllers (not shipped; only the members
// its callers use): once initialized it keeps the mode the system settings page last switched to (the family's
// UPS_MODE_CHANGED event), which the memory layout of the applications follows. The event's publisher belongs to the
// retain settings page (063 adds it while the page is open), so at start there may be none to subscribe to yet.
using System;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class UPSMemoryLayoutCalculator
    {
        private static readonly Lazy<UPSMemoryLayoutCalculator> s_instance = new Lazy<UPSMemoryLayoutCalculator>(() => new UPSMemoryLayoutCalculator());

        private bool _initialized;

        public static UPSMemoryLayoutCalculator Instance => s_instance.Value;

        /// <summary>The UPS mode last chosen; null before any change was seen.</summary>
        public bool? UpsMode { get; private set; }

        public void Initialize()
        {
            if (_initialized)
            {
                return;
            }
            var eventMgr = APEnvironment.EventMgr;
            if (eventMgr == null || Array.IndexOf(eventMgr.GetEventPublisherNames(), EventNameConstants.UPS_MODE_CHANGED_EVENT_NAME) < 0)
            {
                return;
            }
            _initialized = true;
            eventMgr.AddEventHandler<UpsMdoeChangedEventArgs>(EventNameConstants.UPS_MODE_CHANGED_EVENT_NAME, OnUpsModeChanged);
        }

        private void OnUpsModeChanged(object sender, UpsMdoeChangedEventArgs e)
        {
            UpsMode = e?.UpsMode;
        }
    }
}

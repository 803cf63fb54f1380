// Written for this build: 034's monitor of the network interface names of the controllers (not shipped; only the members
// its callers use): once initialized it holds the Ethernet and EtherCAT interface names the configuration
// (NWInterfaceNameConfig) gives each controller type.
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;

namespace PelreLin.FenlaRex.AXDeviceConfig.SystemSettings
{
    internal class InterfaceNameMonitor
    {
        private static readonly Lazy<InterfaceNameMonitor> s_instance = new Lazy<InterfaceNameMonitor>(() => new InterfaceNameMonitor());

        public static InterfaceNameMonitor Instance => s_instance.Value;

        /// <summary>The configured interface names; empty until initialized (or without a configuration).</summary>
        internal IList<NWInterfaceNames> InterfaceNames { get; private set; } = new List<NWInterfaceNames>();

        public void Initialize()
        {
            InterfaceNames = NWInterfaceNameConfig.ConfigData?.InterfaceNamesList?.ToList() ?? new List<NWInterfaceNames>();
        }
    }
}

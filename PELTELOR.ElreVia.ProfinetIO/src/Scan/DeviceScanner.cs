// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (the network scan).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
    /// <summary>Scans the network of a controller through its online device; the controller must be logged in.</summary>
    internal class DeviceScanner
    {
        internal List<PNScanInfo> Scan(IDeviceObject rootDevice)
        {
            Guid plc = APEnvironment.DeviceMgr.GetPlcDevice(rootDevice.MetaObject.ProjectHandle, rootDevice.MetaObject.ObjectGuid).ObjectGuid;
            IOnlineDevice online = APEnvironment.OnlineMgr.GetOnlineDevice(plc);
            if (online == null || !online.IsConnected)
                throw new OnlineManagerException("The controller is not logged in.");
            var scan = online as IPNIOStationScan;
            if (scan == null)
                throw new OnlineManagerException("The controller offers no PROFINET scan.");
            return new List<PNScanInfo>(scan.IdentifyStations());
        }
    }
}

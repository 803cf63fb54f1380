// Written for this build: the PROFINET IO plug-in's topology scan of a controller's network: the stations and the neighbours
// their ports see, read through the logged-in controller.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.Scan;

namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
    internal class TopoDialogController
    {
        readonly int _projectHandle;
        readonly Guid _controllerGuid;
        readonly ITopologyView _view;

        internal TopoDialogController(int projectHandle, Guid controllerGuid, ITopologyView view)
        {
            _projectHandle = projectHandle;
            _controllerGuid = controllerGuid;
            _view = view;
            view.Controller = this;
        }

        internal void LockControl(bool locked)
        {
            _view.LockControl(locked);
        }

        /// <summary>
        /// Asks the controller's online device for the stations and the real data of their ports and hands them to the view
        /// with the controller's station name; the controller must be logged in and offer the PROFINET scans.
        /// </summary>
        internal void Scan()
        {
            PNIOConfig config = _projectHandle < 0 ? null : APEnvironment.ConfigController.FindPNConfigByDevice(_projectHandle, _controllerGuid);
            if (config == null)
                throw new OnlineManagerException("No PROFINET controller to scan with.");
            Guid plc = APEnvironment.DeviceMgr.GetPlcDevice(_projectHandle, config.guid).ObjectGuid;
            IOnlineDevice online = APEnvironment.OnlineMgr.GetOnlineDevice(plc);
            if (online == null || !online.IsConnected)
                throw new OnlineManagerException("The controller is not logged in.");
            var stations = online as IPNIOStationScan;
            var topology = online as IPNIOTopologyScan;
            if (stations == null || topology == null)
                throw new OnlineManagerException("The controller offers no PROFINET topology scan.");

            var items = new List<TopoScanItem>();
            foreach (PNScanInfo info in stations.IdentifyStations())
            {
                var item = new TopoScanItem { slave = new PNScanSlave { scanInfo = info } };
                IDeviceIdentification id = info.Devdesc == null ? null : info.Devdesc.DeviceIdentification;
                if (id != null)
                    item.slave.devdesc = new ScanDevdesc { devdescID = id.Id, deviceVersion = id.Version };
                try
                {
                    foreach (PDPortDataReal port in topology.ReadPortData(info))
                        item.pdData.Add(new PDRealData { portData = port });
                }
                catch (OnlineManagerException e)
                {
                    item.valid = false;
                    item.errorMessage = e.Message;
                }
                items.Add(item);
            }
            _view.DisplayData(config.StationName, items);
        }
    }
}

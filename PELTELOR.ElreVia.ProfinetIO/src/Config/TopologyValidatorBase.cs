// Written for this build: the PROFINET IO plug-in's base of the checks of a configuration's port links (ports found by station name and number).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    internal abstract class TopologyValidatorBase : Validator<PNIOConfig>
    {
        /// <summary>The stations the check walks (set by the check).</summary>
        protected List<PNDevice> PNDevices = new List<PNDevice>();

        /// <summary>The controller (and its redundant station) and the devices that are not excluded.</summary>
        internal static List<PNDevice> Stations(PNIOConfig pnConfig, bool includeController)
        {
            var stations = new List<PNDevice>();
            if (includeController)
            {
                stations.Add(pnConfig);
                if (pnConfig.IsPlcRedundancyActive)
                    stations.Add(new PNControllerR(pnConfig));
            }
            stations.AddRange(pnConfig.slaveDevices.FindAll(s => !s.exclude));
            return stations;
        }

        /// <summary>
        /// The port <paramref name="portNr"/> of the station <paramref name="stationName"/> (case-insensitive), not of the
        /// object <paramref name="ownGuid"/>; the controller's ports only when <paramref name="includeController"/>. Null: none.
        /// </summary>
        internal static PortData FindPort(PNIOConfig pnConfig, Guid ownGuid, string stationName, ushort portNr, bool includeController)
        {
            foreach (PNDevice station in Stations(pnConfig, includeController))
            {
                if (station.guid == ownGuid && !(station is PNControllerR))
                    continue;
                if (string.Equals(station.StationName, stationName, StringComparison.InvariantCultureIgnoreCase))
                    return FindPort(station, -1, portNr);
            }
            return null;
        }

        /// <summary>The port of the station's interface <paramref name="pdevIndex"/> (-1: any interface), or null.</summary>
        internal static PortData FindPort(PNDevice station, int pdevIndex, ushort portNr)
        {
            for (int i = 0; i < station.pdevs.Count; i++)
            {
                if (pdevIndex >= 0 && i != pdevIndex)
                    continue;
                PortData port = station.pdevs[i].ports.Find(p => p.PortNr == portNr);
                if (port != null)
                    return port;
            }
            return null;
        }

        /// <summary>A port of another station that names port <paramref name="portNr"/> of <paramref name="stationName"/> as its peer, with its station; null: none.</summary>
        internal static PortData FindReferencingPort(PNIOConfig pnConfig, string stationName, ushort portNr, out PNDevice device)
        {
            foreach (PNDevice station in Stations(pnConfig, true))
            {
                if (string.Equals(station.StationName, stationName, StringComparison.InvariantCultureIgnoreCase))
                    continue;
                foreach (PDevConfig pdev in station.pdevs)
                {
                    PortData port = pdev.ports.Find(p => p.PeerPortNr == portNr && string.Equals(p.PeerStationName, stationName, StringComparison.InvariantCultureIgnoreCase));
                    if (port != null)
                    {
                        device = station;
                        return port;
                    }
                }
            }
            device = null;
            return null;
        }
    }
}

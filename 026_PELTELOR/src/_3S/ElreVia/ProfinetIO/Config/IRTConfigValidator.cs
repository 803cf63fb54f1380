/*
 * Checks the IRT topology of a PROFINET configuration, but only when at least one non-excluded
 * slave is marked IRT. Validate puts the controller and those slaves into PNDevices. It then
 * builds trees of StationNode and PortNode with CreateStationNode, rooted at the controller or,
 * when the controller has no pdevs, at the first device cabled to the master's port 1. Each device
 * left unreached becomes its own root and gets a 'not linked' result. CheckStationPDPortData then
 * walks each tree and checks reduction ratio, cable delay and whether both ends of each link name
 * each other. PNDevices must be set before CreateStationNode runs, since peers are resolved in it.
 */
using System.Collections.Generic;
using System;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
	internal class IRTConfigValidator : TopologyValidatorBase
	{
		internal override void Validate(PNIOConfig pnConfig, List<ValidationResult> validationResults)
		{
			bool isIRTConfig = false;
			List<PNDevice> slaveDevices = new List<PNDevice>();
			foreach (SlaveConfig sc in pnConfig.slaveDevices)
			{
				if (sc.IsIRT && !sc.exclude)
				{
					isIRTConfig = true;
					slaveDevices.Add(sc);
				}
			}
			if (isIRTConfig)
			{
				// PNDevices is the set CreateStationNode resolves peers in, so peers that are
				// non-IRT or excluded never join a tree.
				this.PNDevices = new List<PNDevice>();
				this.PNDevices.Add(pnConfig);
				this.PNDevices.AddRange(slaveDevices);

				// Every device placed in a node goes into addedSlaves, and CreateStationNode skips
				// devices already there, which stops the recursion from cycling around cabled
				// rings.
				List<PNDevice> addedSlaves = new List<PNDevice>();
				// create nodes
				List<StationNode> stationNodes = new List<StationNode>();
				if (pnConfig.pdevs.Count > 0)
				{
					StationNode stationNode = this.CreateStationNode(pnConfig, addedSlaves);
					stationNodes.Add(stationNode);
				}
				else
				{
					PNDevice mainIRTStation = null;
					foreach (PNDevice pndev in this.PNDevices)
					{
						List<PDevConfig> pdevs = pndev.pdevs;
						if (pdevs.Count > 0)
						{
							// Only the first pdev of each device is searched, for a port whose
							// peer is the master station's port 1; station names compare
							// case-insensitively.
							PortData pd = pdevs[0].ports.Find((x) => { return string.Equals(x.PeerStationName, pnConfig.masterConfig.StationName, StringComparison.InvariantCultureIgnoreCase) && x.PeerPortNr == 1;});
							if (pd != null)
							{
								mainIRTStation = pndev;
								break;
							}
						}
					}
					if (mainIRTStation != null)
					{
						StationNode stationNode = this.CreateStationNode(mainIRTStation, addedSlaves);
						stationNodes.Add(stationNode);
					}
					else
					{
						string message = "IRT-Topology: No IRT-device linked to master !";
						ValidationResult result = new ValidationResult(pnConfig.guid, message, ValidationPos.None);
						validationResults.Add(result);
					}
				}
				// An unreached device may still pull further unreached peers into its own tree,
				// but only the root device gets the result naming it.
				foreach(PNDevice pndev in this.PNDevices)
				{
					if (!addedSlaves.Contains(pndev))
					{
						StationNode stationNode = this.CreateStationNode(pndev, addedSlaves);
						stationNodes.Add(stationNode);
						string message = "IRT-Topology: device not linked to IRT domain";
						ValidationResult result = new ValidationResult(stationNode.slaveConfig.guid, message, ValidationPos.None);
						validationResults.Add(result);
					}
				}
				// check Port settings
				foreach (StationNode sn in stationNodes)
				{
					CheckStationPDPortData(pnConfig, validationResults, sn, new List<StationNode>());
				}
			}
		}

		/// <summary>
		/// Reports port problems of one station, then follows each port's PeerPortNode into
		/// stations not yet in checkedNodes, covering a tree from its root. isTopologyCheck stays
		/// true for non-SlaveConfig devices such as the controller and follows IsIRT for slaves.
		/// </summary>
		private static void CheckStationPDPortData(PNIOConfig pnConfig, List<ValidationResult> validationResults, StationNode stationNode, List<StationNode> checkedNodes)
		{
			bool isTopologyCheck = true;
			if (stationNode.slaveConfig is SlaveConfig)
			{
				SlaveConfig sc = stationNode.slaveConfig as SlaveConfig;
				isTopologyCheck = sc.IsIRT;
				if (isTopologyCheck)
				{
					if (sc.slaveParams.ReductionRatio > 16)
					{
						ValidationResult result = new ValidationResult(stationNode.slaveConfig.guid, "IRT-Config: Reduction Ratio > 16 not allowed", ValidationPos.ReductionRatio);
						validationResults.Add(result);
					}
				}
			}
			foreach (PortNode pn in stationNode.ports)
			{
				PeerPortConfig peer = pn.portData.peerPort;
				if (peer != null)
				{
					UInt16 portNr = pn.portData.PortNr;
					if (!string.IsNullOrEmpty(peer.StationName))
					{
						// The peer is looked up among the controller and all slaves, excluded ones
						// included, so targetIRT can hold for a device outside the tree.
						List<PNDevice> allDevs = new List<PNDevice>();
						allDevs.Add(pnConfig);
						allDevs.AddRange(pnConfig.slaveDevices);
						PNDevice peerDev = allDevs.Find(x => string.Equals(x.StationName, peer.StationName, StringComparison.InvariantCultureIgnoreCase));
						bool targetIRT = (peerDev != null && peerDev.IsIRT) ? true : false;
						bool cableDelayReported = false;
						// A zero delay is an error only when both ends take part in IRT; the flag
						// keeps the later mismatch check from reporting the same port again.
						if (peer.CableDelay == 0 && isTopologyCheck && targetIRT)
						{
							string message = string.Format("IRT-Config: no Cable Delay defined for port-{0:000}", portNr);
							ValidationResult result = new ValidationResult(stationNode.slaveConfig.guid, message, pn.portData.portSubmoduleNr, ValidationPos.CableDelay);
								validationResults.Add(result);
							cableDelayReported = true;
						}
						PortData peerport = TopologyValidatorBase.FindPort(pnConfig, stationNode.slaveConfig.guid, peer.StationName, peer.portNr, true);
						// A peer named after the master station is exempt from the 'does not
						// exist' result even when no port is found.
						if (peerport == null && !string.Equals(peer.StationName, pnConfig.masterConfig.StationName, StringComparison.InvariantCultureIgnoreCase))
						{
							string message = string.Format("IRT-Config: Peer-Config of port-{0:000} inconsistent: peer '{1}.port-{2:000}' does not exist", portNr, peer.StationName, peer.portNr);
							ValidationResult result = new ValidationResult(stationNode.slaveConfig.guid, message, pn.portData.portSubmoduleNr, ValidationPos.PeerStation);
							validationResults.Add(result);
						}
						else if (peerport != null)
						{
							// The link is consistent only if the peer port points back at this
							// port number and station: port 2 cabled to dev-b port 1 needs dev-b
							// port 1 to name this station, port 2.
							if (peerport.PeerPortNr != portNr || !string.Equals(peerport.PeerStationName, stationNode.slaveConfig.StationName, StringComparison.InvariantCultureIgnoreCase))
							{
								string peerStation = string.Empty;
								if (string.IsNullOrEmpty(peerport.PeerStationName))
								{
									peerStation = string.Format("IRT-Config: Peer-Config of port-{0:000} inconsistent: '{1}.port-{2:000}' references no peer", portNr, peer.StationName, peer.portNr);
								}
								else
								{
									peerStation = string.Format("IRT-Config: Peer-Config of port-{0:000} inconsistent: '{1}.port-{2:000}' references different peer", portNr, peer.StationName, peer.portNr);
								}
								ValidationResult result = new ValidationResult(stationNode.slaveConfig.guid, peerStation, pn.portData.portSubmoduleNr, ValidationPos.PeerStation);
								validationResults.Add(result);
							}
							else if (!cableDelayReported && peerport.peerPort != null && peerport.peerPort.CableDelay != peer.CableDelay)
							{
								string message = string.Format("IRT-Config: different Cable Delay defined for port-{0:000}", portNr);
								ValidationResult result = new ValidationResult(stationNode.slaveConfig.guid, message, pn.portData.portSubmoduleNr, ValidationPos.CableDelay);
								validationResults.Add(result);
							}
						}
					}
					else
					{// search references
						// With no peer station set, a port elsewhere that names this station and
						// port as its peer makes the link one-sided; it is reported when both
						// sides take part in IRT.
						PNDevice rDevice = null;
						PELTELOR.ElreVia.ProfinetIO.Data.PortData refP = TopologyValidatorBase.FindReferencingPort(pnConfig, stationNode.slaveConfig.StationName, portNr, out rDevice);
						if (refP != null && rDevice != null)
						{
							if (isTopologyCheck && rDevice.IsIRT)
							{
								string peerMsg = string.Format("IRT-Config: Peer-Config of port-{0:000} inconsistent: peer of '{1}.port-{2:000}'", portNr, rDevice.StationName, refP.PortNr);
								ValidationResult result = new ValidationResult(stationNode.slaveConfig.guid, peerMsg, pn.portData.portSubmoduleNr, ValidationPos.PeerStation);
								validationResults.Add(result);
							}
						}
					}
				}
				// recursive call
				checkedNodes.Add(stationNode);
				if (pn.PeerPortNode != null && !checkedNodes.Contains(pn.PeerPortNode.StationNode))
				{
					CheckStationPDPortData(pnConfig, validationResults, pn.PeerPortNode.StationNode, checkedNodes);
				}
			}
		}

		/// <summary>
		/// Builds a node for the device and, depth first, nodes for each peer in PNDevices not yet
		/// in addedSlaves, setting this port's PeerPortNode to the peer's matching port. Links run
		/// one way only, from the port that found the peer, since the peer then sees this device in
		/// addedSlaves. A peer whose port is not found still gets a node and counts as added, yet
		/// no PeerPortNode leads to it.
		/// </summary>
		protected StationNode CreateStationNode(PNDevice slaveConfig, List<PNDevice> addedSlaves)
		{
			StationNode stationnode = new StationNode(slaveConfig);
			addedSlaves.Add(slaveConfig);
			foreach (PDevConfig pdv in slaveConfig.pdevs)
			{
				foreach (PortData pd in pdv.ports)
				{
					PortNode portnode = new PortNode(slaveConfig, pdv, pd);
					portnode.StationNode = stationnode;
					stationnode.ports.Add(portnode);
					PeerPortConfig peerPort = pd.peerPort;
					if (peerPort != null)
					{
						PNDevice peerDev = PNDevices.Find((x) => { return string.Equals(x.StationName, peerPort.StationName, StringComparison.InvariantCultureIgnoreCase); });
						if (peerDev != null && !addedSlaves.Contains(peerDev))
						{
							StationNode peerStationNode = CreateStationNode(peerDev, addedSlaves);
							PELTELOR.ElreVia.ProfinetIO.Data.PortData peerport = TopologyValidatorBase.FindPort(peerDev, 0, peerPort.portNr);
							if (peerport != null)
							{
								portnode.PeerPortNode = peerStationNode.ports.Find((x) => { return x.portData == peerport; });
								addedSlaves.Add(peerDev);
							}
						}
					}
				}
			}
			return stationnode;
		}
	}
}

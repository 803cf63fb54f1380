/*
 * Shows one scanned port of a station as a read-only row in the topology tree table. The
 * constructor takes the port number from the subslot. When the model asks for it, the constructor
 * compares the scanned peers with the peer configured for that port, and it records whether any
 * peer was seen. GetValue then renders the port name with a link-state icon, the first peer's
 * station and port names, and the masked line delay.
 */
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
	class PortNode : AbstractTreeNode
	{
		/// <summary>
		/// Clears the highest bit of the line delay before display, so a raw value of 0x80000064 is
		/// shown as 100.
		/// </summary>
		const uint MASK = 0x7fffffff;
		static Icon s_icon = Strings.SubmoduleIcon;

		static Icon s_green = TopoRes.cycle_green;
		static Icon s_warn = TopoRes.cycle_yellow;
		static Icon s_grey = TopoRes.cycle_grey;

		private PDPortDataReal portData;

		internal bool IsEmptyPeer { get; private set; }

		public PortNode(PDPortDataReal portData, TopologyModel treeTableModel,
			StationNode parent)
			: base(treeTableModel, parent)
		{
			this.portData = portData;

			// If any step throws, Different and IsEmptyPeer keep their default of false.
			try
			{
				// The port number is the low byte of the subslot, so subslot 0x8002 gives port 2.
				ushort portNr = (ushort)(this.portData.subslot & 0xff);

				PNIOConfig pnConfig = treeTableModel.PNConfig;
				string stationName = parent.TopoScanItem.slave.scanInfo.StationName;

				if (treeTableModel.ShowPeerConfigDifference)
				{
					this.Different = CheckDifferent(stationName, portNr, pnConfig);
				}

				this.IsEmptyPeer = this.portData.NumberOfPeers == 0;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Searches the controller first and then its slave devices for a station name that matches
		/// ignoring case, checking only the first PDev's ports. The first matching port number
		/// decides the result, and if no station and port match, the result is false.
		/// </summary>
		private bool CheckDifferent(string stationName, ushort portNr, PNIOConfig pnConfig)
		{
			if (pnConfig != null)
			{
				List<PNDevice> devices = new List<PNDevice>() { pnConfig };
				devices.AddRange(pnConfig.slaveDevices);
				foreach (PNDevice dev in devices)
				{
					if(string.Equals(dev.StationName, stationName, System.StringComparison.InvariantCultureIgnoreCase))
					{
						List<Data.PDevConfig> pdevs = dev.pdevs;
						foreach (Data.PortData confPort in pdevs[0].ports)
						{
							if(confPort.PortNr == portNr)
							{
								// With a complete configured peer, the port differs when the scan
								// lacks that exact peer; without one, it differs when any peer was
								// scanned at all.
								if(confPort.peerPort != null
									&& confPort.peerPort.portNr > 0 && !string.IsNullOrEmpty(confPort.peerPort.StationName))
								{
									Peer expectedPeer = portData.FindPeer(confPort.peerPort.StationName,
												confPort.peerPort.portNr);
									return expectedPeer == null;
								}
								else
								{
									return portData.NumberOfPeers > 0;
								}
							}
						}
					}
				}

			}
			return false;
		}

		internal bool Different { get; set; }

		public override object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					{
						string port = portData.OwnPortName;
						// Only the low byte of LinkState picks the icon, and values other than 1,
						// 2, 5, 6 or 7 show the port name without an icon.
						switch ((ushort)(portData.LinkState & 0xff))
						{
							case 1:
								{
									return new IconLabelTreeTableViewCellData(s_green.ToBitmap(), port);
								}
							case 2:
								{
									return new IconLabelTreeTableViewCellData(s_grey.ToBitmap(), port);
								}
							case 5:
							case 6:
							case 7:
								{
									return new IconLabelTreeTableViewCellData(s_warn.ToBitmap(), port);
								}
							default:
								{
									return new IconLabelTreeTableViewCellData(null, port);
								}
						}
					}
				case 1:
					{
						// Only the first peer is shown, even when the scan reported more than one.
						if (portData.NumberOfPeers > 0)
						{
							return FormatUtil.DecodeStationname(portData.peers[0].PeerStationName);
						}
						else
						{
							return string.Empty;
						}
					}
				case 2:
					{
						if (portData.NumberOfPeers > 0)
						{
							return portData.peers[0].PeerPortName;
						}
						else
						{
							return string.Empty;
						}
					}
				case 5:
					{
						if (portData.NumberOfPeers > 0 && portData.peers[0].LineDelay > 0)
						{
							return (portData.peers[0].LineDelay & MASK);
						}
						else
						{
							return string.Empty;
						}
					}
				default:
					{
						return string.Empty;
					}
			}
		}

		public override void SetValue(int nColumnIndex, object value)
		{
		}
	}
}

/*
 * Builds a PROFINET topology graph of nodes and connections for the platform's topology editor,
 * either from the stored project configuration or from an online network scan. For a configuration
 * model, the controller and each slave device become station nodes with one data connector per
 * port, configured peer ports are linked, and each slave module becomes a child node joined to its
 * station by an internal connection. For an online model, the constructor starts a scan through a
 * dialog controller whose view adapter hands the result back to DisplayData, then builds the same
 * kind of graph from the scanned port peer data. Nodes go into a list and connections into a
 * dictionary keyed by URI, so a link met from both of its ends is stored once. Small helper types
 * supply connections, connectors, editor info and a layer that flips displayed states on each
 * update.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GsdmlDB;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.Topology;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ELREVIA.TopologyEditor;
using System.Drawing;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ProfinetIO.TopologyEditor
{
	#region TopologyModel
	/// <summary>
	/// ITopologyModel is a model of a tpology. The platform takes the model and display it graphically in the TopologyEditor window.
	/// </summary>
	class TopologyModel : ITopologyModel
	{
		/// <summary>
		/// Device type number passed to CreateDeviceIdentification when a scanned station carries a
		/// device description.
		/// </summary>
		const int DeviceTypeProfinet = 81;

		/// <summary>
		/// A negative value makes GetPNConfig take the first configuration in PNConfigs instead of
		/// looking one up by device.
		/// </summary>
		int projectHandle;
		Guid controllerGuid;
		/// <summary>
		/// Set in the constructor before any model is built; FindStation reads it, so it must not
		/// be null when station nodes are created from the configuration.
		/// </summary>
		PNIOConfig pnConfig;
		/// <summary>
		/// Polled by the constructor's wait loop; DisplayData sets it on a delivered result, and
		/// PerformScan sets it when the scan throws.
		/// </summary>
		private bool _scanDone = false;

		#region constructor
		/// <summary>
		/// Constructor, generates a TopologyModel
		/// </summary>
		/// <param name="projectHandle">projectHandle</param>
		/// <param name="controllerGuid">controllerGuid</param>
		/// <param name="origin">Origin of the requested model</param>
		public TopologyModel( int projectHandle, Guid controllerGuid, TopologyOrigin origin )
		{
			this.projectHandle = projectHandle;
			this.controllerGuid = controllerGuid;

			// The adapter is created first because the dialog controller receives it as its view,
			// and scan results reach this model through the adapter's DisplayData.
			scanAdapter = new TopoScanAdapter( this );
			ScanController = new TopoDialogController( projectHandle, controllerGuid, scanAdapter );

			// create rootnode
			RootNode = new TopologyNode();
			// The root node only carries the controller's object GUID; it is never added to
			// _nodes.
			RootNode.ObjectGuid = controllerGuid;

			if( origin == TopologyOrigin.Config ) // model will be generated out of the configuration
			{
				// When no configuration is found, _nodes and _connections keep their empty field
				// initial values, so the editor gets an empty model.
				pnConfig = GetPNConfig();
				if( pnConfig != null )
					CreateConfigModel( pnConfig );
			}
			else if( origin == TopologyOrigin.Online ) // model will be generated according to the scanresult
			{
				try
				{
					_scanDone = false;
					PerformScan();
					// Nothing ever signals this handle, so WaitOne simply acts as a 10 ms pause
					// between message pumps.
					System.Threading.EventWaitHandle vhEvent = new System.Threading.EventWaitHandle( false, System.Threading.EventResetMode.AutoReset );
					// The scan result arrives through DisplayData, which sets _scanDone; pumping
					// messages lets that callback and the UI run on this thread while waiting. If
					// the scan fails before calling DisplayData, PerformScan marks it done so
					// this loop still ends.
					while( _scanDone == false )
					{
						System.Windows.Forms.Application.DoEvents();
						vhEvent.WaitOne( 10, false );
					}
					// The configuration is read only after the scan, because the online model
					// takes the controller's own ports from it.
					pnConfig = GetPNConfig();
					if( pnConfig != null )
						CreateOnlineModel( pnConfig, _controllerStationName, _items );
				}
				catch( Exception e )
				{
					// Nodes and connections added before the exception stay in the model, so the
					// result can be partial.
					APEnvironment.MessageService.Error( string.Format( ScanRes.UnexpectedError, e.Message ), "Topo.Exception"/*DO NOT TRANSLATE*/ );
				}
			}
		}
		#endregion

		#region private methods
		/// <summary>
		/// Locks the scan controller for the duration of Scan, reports each exception kind with its
		/// own message key, and always unlocks in finally.
		/// </summary>
		private void PerformScan()
		{
			ScanController.LockControl( true );
			bool scanFailed = true;
			try
			{
				ScanController.Scan();
				// Reached only when Scan returns normally; the wait loop then depends on
				// DisplayData to end it.
				scanFailed = false;
			}
			catch( ApplicationNotLoggedInException ex )
			{
				APEnvironment.MessageService.Error( ex.Message, "Topo.ApplicationNotLoggedInException"/*DO NOT TRANSLATE*/ );
			}
			catch( UnknownCommandException ex )
			{
				APEnvironment.MessageService.Error( ex.Message, "Topo.UnknownCommandException"/*DO NOT TRANSLATE*/ );
			}
			catch( OnlineManagerException ex )
			{
				APEnvironment.MessageService.Error( string.Format( ScanRes.ErrorDeviceConnection, ex.Message ), "Topo.OnlineManagerException"/*DO NOT TRANSLATE*/ );
			}
			catch( Exception e )
			{
				APEnvironment.MessageService.Error( string.Format( ScanRes.UnexpectedError, e.Message ), "Topo.Exception"/*DO NOT TRANSLATE*/ );
			}
			finally
			{
				ScanController.LockControl( false );
				if( scanFailed )
					_scanDone = true;
			}
		}
		/// <summary>
		/// Rebuilds both collections, adds the controller station from pnConfig, then one station
		/// plus its module nodes per slave; the controller itself gets no module nodes.
		/// </summary>
		private void CreateConfigModel( PNIOConfig pnConfig )
		{
			_nodes = new List<ITopologyNode>();
			_connections = new Dictionary<string, ITopologyConnection>();

			List<PNDevice> addedItems = new List<PNDevice>();

			// PNIOConfig is passed where a PNDevice is expected; the SlaveConfig cast in
			// CreateStationNode decides whether IP properties are added.
			TopologyNode node = CreateStationNode( pnConfig, addedItems );

			foreach( SlaveConfig slaveConfig in pnConfig.slaveDevices )
			{
				TopologyNode stationNode = CreateStationNode( slaveConfig, addedItems );
				CreateModuleNodes( stationNode, slaveConfig );
			}
		}
		/// <summary>
		/// Each module node is tied to its station by a pair of internal connectors. For station
		/// "IO1" and slot 2 the node URI is "IO1.2", the module connector "|IO1.2", the station
		/// connector "IO1.2|" and the edge URI "IO1.2||IO1.2".
		/// </summary>
		private void CreateModuleNodes( TopologyNode stationNode, SlaveConfig slaveConfig )
		{
			foreach( ModuleConfig moduleConfig in slaveConfig.moduleDevices )
			{
				string uri = slaveConfig.StationName + "." + moduleConfig.module.slotNumber;
				TopologyNode moduleNode = new TopologyNode();
				moduleNode.ProjectHandle = moduleConfig.projectHandle;
				moduleNode.ObjectGuid = moduleConfig.guid;

				moduleNode.Uri = uri;
				moduleNode.DeviceId = moduleConfig.deviceID;
				moduleNode.Name = moduleConfig.module.slotNumber.ToString();
				moduleNode.TopologyOrigin = TopologyOrigin.Config;
				_nodes.Add( moduleNode );

				TopologyConnector moduleConnector = new TopologyConnector();
				moduleConnector.Uri = "|" + moduleNode.Uri;
				moduleConnector.ConnectorType = ConnctorType.Internal;
				moduleConnector.Direction = Direction.Inout;
				// Only the module end is marked Client; the station connector keeps the Server
				// role set by the TopologyConnector constructor.
				moduleConnector.InterfaceRole = InterfaceRole.Client;
				moduleNode.TopologyConnectors.Add( moduleConnector );

				TopologyConnector stationConnector = new TopologyConnector();
				stationConnector.Uri = moduleNode.Uri + "|";
				stationConnector.ConnectorType = ConnctorType.Internal;
				stationConnector.Direction = Direction.Inout;
				stationNode.TopologyConnectors.Add( stationConnector );

				ITopologyConnection edgeModule = new TopologyConnection();
				edgeModule.Uri = stationConnector.Uri + moduleConnector.Uri;
				edgeModule.SourceConnectorUri = stationConnector.Uri;
				edgeModule.DestConnectorUri = moduleConnector.Uri;
				edgeModule.TopologyOrigin = TopologyOrigin.Config;
				edgeModule.TopologyMatch = TopologyMatch.Match;

				// Indexer assignment means a repeated slot URI replaces the earlier edge instead
				// of throwing.
				_connections[edgeModule.Uri] = edgeModule;
			}
		}
		/// <summary>
		/// Builds nothing when the controller has no pdevs, leaving both collections empty.
		/// Otherwise links each controller port to the scanned port that reports it as a peer, then
		/// adds the controller node and one station node with module nodes per scanned item.
		/// </summary>
		private void CreateOnlineModel( PNIOConfig pnConfig, string controllerStationName, List<TopoScanItem> items )
		{
			_nodes = new List<ITopologyNode>();
			_connections = new Dictionary<string, ITopologyConnection>();

			if( pnConfig.pdevs.Count > 0 )
			{
				List<TopoScanItem> addedItems = new List<TopoScanItem>();
				var connectors = new List<ITopologyConnector>();

				foreach( var pdev in pnConfig.pdevs )
				{
					foreach( var port in pdev.ports )
					{
						// The number is padded to three digits, so PortNr 1 on station "PLC" gives
						// "PLC.port-001"; every port connector and connection endpoint uses this
						// form so the URIs line up.
						string portURI = pnConfig.StationName + string.Format( ".port-{0:000}", port.PortNr );

						TopologyConnector pdevConnector = new TopologyConnector();
						pdevConnector.Uri = portURI;
						pdevConnector.ConnectorType = ConnctorType.Data;
						pdevConnector.Direction = Direction.In;
						connectors.Add( pdevConnector );

						// search for peer
						string peerStationName = string.Empty;
						ushort peerPortNr = 0;
						// Only the first scanned item whose port data names this controller port
						// is used; within it, the first matching port supplies the peer port
						// number.
						TopoScanItem item = FindControllersPeerStation( controllerStationName, port.PortNr, items );
						if( item != null )
						{
							foreach( PDRealData pdData in item.pdData )
							{
								if( pdData.portData != null )
								{
									PDPortDataReal portData = pdData.portData;
									Peer peer = portData.FindPeer( controllerStationName, port.PortNr );
									if( peer != null )
									{
										peerStationName = item.slave.scanInfo.StationName;
										// The port number is the low byte of the subslot, so
										// subslot 0x8002 gives port 2 and the URI "dev1.port-002".
										peerPortNr = (ushort)( portData.subslot & 0xFF );
										string peerPortURI = peerStationName + string.Format( ".port-{0:000}", peerPortNr );

										// found pd controller:port and pdev:port connection for this port.
										AddConnection( portURI, peerPortURI, TopologyOrigin.Online );
										break;
									}
								}
							}
						}
					}
				}

				// add controller PN station node
				TopologyNode node = new TopologyNode( connectors );
				node.ProjectHandle = pnConfig.projectHandle;
				node.ObjectGuid = pnConfig.guid;
				node.Uri = pnConfig.StationName.ToString();
				node.DeviceId = pnConfig.deviceID;
				node.Name = pnConfig.StationName;
				node.TopologyOrigin = TopologyOrigin.Online;
				_nodes.Add( node );

				// addedItems is shared across all items so each station can skip peers whose side
				// was already processed.
				foreach( var item in items )
				{
					TopologyNode stationNode = CreateOnlineStationNode( item, items, addedItems );
					CreateOnlineModuleNodes( stationNode, item );
				}
			}
		}
		/// <summary>
		/// Adds at most one connection per port pair. Both key orders are checked, so a later call
		/// with the ends swapped finds the earlier entry and is skipped; only uri1 is stored, and
		/// the connection's own Uri uses a dot separator, not this key.
		/// </summary>
		private void AddConnection( string portURI, string peerPortURI, TopologyOrigin origin )
		{
			string uri1 = portURI + " | " + peerPortURI;
			string uri2 = peerPortURI + " | " + portURI;
			if( false == _connections.ContainsKey( uri1 ) && false == _connections.ContainsKey( uri2 ) )
			{
				ITopologyConnection connection = new TopologyConnection();
				connection.Uri = portURI + "." + peerPortURI;
				connection.SourceConnectorUri = portURI;
				connection.DestConnectorUri = peerPortURI;
				connection.TopologyOrigin = origin;
				connection.TopologyMatch = TopologyMatch.Match;

				_connections[uri1] = connection;
			}
		}
		/// <summary>
		/// Registers the item in addedItems first, builds port connectors and peer links only for
		/// valid scan items, then attaches station name and IP properties. Invalid items still
		/// become a node, but one without port connectors.
		/// </summary>
		private TopologyNode CreateOnlineStationNode( TopoScanItem item, List<TopoScanItem> items, List<TopoScanItem> addedItems )
		{
			PNScanInfo scanInfo = item.slave.scanInfo;
			List<PDRealData> portList = item.pdData;

			addedItems.Add( item );

			string namePath = scanInfo.StationName;
			List<ITopologyConnector> connectors = new List<ITopologyConnector>();

			if( item.valid )
			{
				foreach( PDRealData pdData in portList )
				{
					if( pdData.portData != null )
					{
						PDPortDataReal portData = pdData.portData;

						// ugly workaround because gsd does not contains the port names which we need for the topologyview
						ushort portNr = (ushort)( portData.subslot & 0xFF );
						string portURI = namePath + string.Format( ".port-{0:000}", portNr );

						TopologyConnector portConnector = new TopologyConnector();
						portConnector.Uri = portURI;
						portConnector.ConnectorType = ConnctorType.Data;
						portConnector.Direction = Direction.In;
						connectors.Add( portConnector );

						string peerStationName = string.Empty;
						ushort peerPortNr = 0;
						for( int index = 0; index < portData.NumberOfPeers; ++index )
						{
							Peer portDataPeer = portData.peers[index];

							// search the scanItem of the peer
							var peerItem = items.Find( x => string.Equals( x.slave.scanInfo.StationName, portDataPeer.PeerStationName, StringComparison.InvariantCultureIgnoreCase ) );
							if( peerItem == null )
								continue;
							// When the peer was added earlier, its own pass already found this
							// station as a not-yet-added peer and created the link there.
							if( addedItems.Contains( peerItem ) )
								continue; //Problem: if peer not added yet it will come later as entry
							if( peerItem.pdData.Count == 0 )
								continue;

							foreach( PDRealData peerPDData in peerItem.pdData )
							{
								if( peerPDData.portData != null )
								{
									PDPortDataReal peerPortData = peerPDData.portData;
									// A link is made only when the peer's port data names this
									// station and port in return.
									Peer peerPeer = peerPortData.FindPeer( namePath, portNr );
									if( peerPeer != null )
									{
										peerStationName = peerItem.slave.scanInfo.StationName;
										peerPortNr = (ushort)( peerPortData.subslot & 0xFF );
										string peerPortURI = peerStationName + string.Format( ".port-{0:000}", peerPortNr );

										// found pd controller:port and pdev:port connection for this port.
										AddConnection( portURI, peerPortURI, TopologyOrigin.Online );
										break;
									}
								}
							}
						}
					}
				}
			}

			// create property nodes, e.g. device specific data,
			List<ITopologyPropertyNode> propertiesRoot = new List<ITopologyPropertyNode>();

			TopologyPropertyNode stationNode = new TopologyPropertyNode( "Station Name"/*DO NOT TRANSLATE*/, scanInfo.StationName ); // name
			propertiesRoot.Add( stationNode );

			TopologyPropertyNode ipRootNode = new TopologyPropertyNode( "IP Parameter"/*DO NOT TRANSLATE*/, string.Empty );
			propertiesRoot.Add( ipRootNode );
			{
				ITopologyPropertyItem ipRootIPAdress = new TopologyPropertyItem( "IP Address"/*DO NOT TRANSLATE*/, TopologyPropertyType.IpAddress, FormatUtil.CreateIP( scanInfo.IPAddress ) );
				ITopologyPropertyItem ipRootSubnetMask = new TopologyPropertyItem( "Subnet Mask"/*DO NOT TRANSLATE*/, TopologyPropertyType.IpAddress, FormatUtil.CreateIP( scanInfo.SubnetMask ) );
				ipRootNode.Item.Children.Add( ipRootIPAdress );
				ipRootNode.Item.Children.Add( ipRootSubnetMask );
				// The gateway entry is added only when the scan reported one; address and mask are
				// always added.
				if( scanInfo.DefaultGateway != null )
				{
					ITopologyPropertyItem ipRootIPGateway = new TopologyPropertyItem( "Gateway"/*DO NOT TRANSLATE*/, TopologyPropertyType.IpAddress, FormatUtil.CreateIP( scanInfo.DefaultGateway ) );
					ipRootNode.Item.Children.Add( ipRootIPGateway );
				}
			}

			TopologyNode root = new TopologyNode( connectors, propertiesRoot );
			// Scanned stations have no project object, so the GUID is empty and ProjectHandle
			// keeps its default.
			root.ObjectGuid = Guid.Empty;
			root.Uri = namePath;
			// DeviceId is set only when a device description matched; CreateOnlineModuleNodes
			// needs it to assign module identities.
			if( item.slave.devdesc != null )
			{
				IDeviceIdentification deviceId = APEnvironment.DeviceRepository.CreateDeviceIdentification( DeviceTypeProfinet, item.slave.devdesc.devdescID, item.slave.devdesc.deviceVersion );
				root.DeviceId = deviceId;
			}
			root.Name = namePath;
			root.TopologyOrigin = TopologyOrigin.Online;
			_nodes.Add( root );

			return root;
		}
		/// <summary>
		/// Mirrors CreateModuleNodes for scanned modules, using the scanned slot number in the same
		/// URI scheme and marking nodes and edges as Online.
		/// </summary>
		private void CreateOnlineModuleNodes( TopologyNode stationNode, TopoScanItem item )
		{
			PNScanSlave deviceSlave = item.slave;

			foreach( var scannedModule in deviceSlave.modules )
			{
				string uri = deviceSlave.scanInfo.StationName + "." + scannedModule.slotIdent.slot;
				TopologyNode moduleNode = new TopologyNode();
				moduleNode.Uri = uri;

				//find best matching module to use devicetype of module as topologynode 
				if( scannedModule.matchingModules.Count > 0 && stationNode.DeviceId != null )
				{
					// Uses the first matching module only; needs stationNode.DeviceId set, which
					// happens only when the scanned slave has a device description, otherwise no
					// module id is assigned.
					var moduleId = APEnvironment.DeviceRepository.CreateModuleIdentification( stationNode.DeviceId.Type, stationNode.DeviceId.Id, stationNode.DeviceId.Version, scannedModule.matchingModules[0].moduleID );
					moduleNode.DeviceId = moduleId;
				}
				moduleNode.Name = scannedModule.slotIdent.slot.ToString();
				moduleNode.TopologyOrigin = TopologyOrigin.Online;
				_nodes.Add( moduleNode );

				TopologyConnector moduleConnector = new TopologyConnector();
				moduleConnector.Uri = "|" + moduleNode.Uri;
				moduleConnector.ConnectorType = ConnctorType.Internal;
				moduleConnector.Direction = Direction.Inout;
				moduleConnector.InterfaceRole = InterfaceRole.Client;
				moduleNode.TopologyConnectors.Add( moduleConnector );

				TopologyConnector stationConnector = new TopologyConnector();
				stationConnector.Uri = moduleNode.Uri + "|";
				stationConnector.ConnectorType = ConnctorType.Internal;
				stationConnector.Direction = Direction.Inout;
				stationNode.TopologyConnectors.Add( stationConnector );

				ITopologyConnection edgeModule = new TopologyConnection();
				edgeModule.Uri = stationConnector.Uri + moduleConnector.Uri;
				edgeModule.SourceConnectorUri = stationConnector.Uri;
				edgeModule.DestConnectorUri = moduleConnector.Uri;
				edgeModule.TopologyOrigin = TopologyOrigin.Online;
				edgeModule.TopologyMatch = TopologyMatch.Match;

				_connections[edgeModule.Uri] = edgeModule;
			}
		}

		/// <summary>
		/// Searches for the first peer to the given subnet station on his port withe portNr
		/// </summary>
		/// <param name="controllerStationName"></param>
		/// <param name="peerPortNr"></param>
		/// <param name="items"></param>
		/// <returns></returns>
		private TopoScanItem FindControllersPeerStation( string controllerStationName, ushort peerPortNr
			, List<TopoScanItem> items )
		{
			// Items are checked in list order and the first with any port naming the controller
			// port as peer is returned; null when none does.
			foreach( var item in items )
			{
				List<PDRealData> portList = item.pdData;
				foreach( PDRealData portData in portList )
				{
					if( portData.portData != null )
					{
						PDPortDataReal slaveData = portData.portData;
						Peer peer = slaveData.FindPeer( controllerStationName, peerPortNr );
						if( peer != null )
						{
							return item;
						}
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Registers the device in addedItems, creates a data connector per configured port, and
		/// links a port when its named peer station has a port with the configured peer number.
		/// Property nodes follow, with IP data only for slave configurations.
		/// </summary>
		private TopologyNode CreateStationNode( PNDevice slaveConfig, List<PNDevice> addedItems )
		{
			addedItems.Add( slaveConfig );

			List<ITopologyConnector> connectors = new List<ITopologyConnector>();
			foreach( var pdev in slaveConfig.pdevs )
			{
				foreach( var port in pdev.ports )
				{
					string portURI = slaveConfig.StationName + string.Format( ".port-{0:000}", port.PortNr );

					TopologyConnector portConnector = new TopologyConnector();
					portConnector.Uri = portURI;
					portConnector.ConnectorType = ConnctorType.Data;
					portConnector.Direction = Direction.In;
					connectors.Add( portConnector );

					// FindStation searches only slaveDevices, so a port whose peer is the
					// controller gets no link from this side; the controller's own pass creates
					// it.
					SlaveConfig peerStation = FindStation( port.PeerStationName );
					if( peerStation != null )
					{
						foreach( var peerPDev in peerStation.pdevs )
						{
							PortData peerPort = peerPDev.ports.Find( x => x.PortNr == port.PeerPortNr );
							if( peerPort != null )
							{
								// The peer URI is built from the name and number stored on this
								// port, not from the peer station's own fields.
								string peerPortURI = port.PeerStationName + string.Format( ".port-{0:000}", port.PeerPortNr );

								// found pd controller:port and pdev:port connection for this port.
								AddConnection( portURI, peerPortURI, TopologyOrigin.Config );
								break;
							}
						}
						addedItems.Add( peerStation );
					}
				}
			}

			// create property nodes, e.g. device specific data,
			List<ITopologyPropertyNode> propertiesRoot = new List<ITopologyPropertyNode>();

			TopologyPropertyNode stationNode = new TopologyPropertyNode( "Station Name"/*DO NOT TRANSLATE*/, slaveConfig.StationName ); // name
			propertiesRoot.Add( stationNode );

			// The controller configuration does not reach this branch unless it is a SlaveConfig,
			// so it normally shows only the station name.
			SlaveConfig slaveStation = slaveConfig as SlaveConfig;
			if( slaveStation != null )
			{
				TopologyPropertyNode ipRootNode = new TopologyPropertyNode( "IP Parameter"/*DO NOT TRANSLATE*/, string.Empty );
				propertiesRoot.Add( ipRootNode );

				ITopologyPropertyItem ipRootIPAdress = new TopologyPropertyItem( "IP Address"/*DO NOT TRANSLATE*/, TopologyPropertyType.IpAddress, FormatUtil.CreateIP( slaveStation.slaveCom.IPAddress ) );
				ITopologyPropertyItem ipRootSubnetMask = new TopologyPropertyItem( "Subnet Mask"/*DO NOT TRANSLATE*/, TopologyPropertyType.IpAddress, FormatUtil.CreateIP( slaveStation.slaveCom.SubnetMask ) );
				ipRootNode.Item.Children.Add( ipRootIPAdress );
				ipRootNode.Item.Children.Add( ipRootSubnetMask );
				if( slaveStation.slaveCom.DefaultGateway != null )
				{
					ITopologyPropertyItem ipRootIPGateway = new TopologyPropertyItem( "Gateway"/*DO NOT TRANSLATE*/, TopologyPropertyType.IpAddress, FormatUtil.CreateIP( slaveStation.slaveCom.DefaultGateway ) );
					ipRootNode.Item.Children.Add( ipRootIPGateway );
				}
			}

			TopologyNode root = new TopologyNode( connectors, propertiesRoot );
			root.ProjectHandle = slaveConfig.projectHandle;
			root.ObjectGuid = slaveConfig.guid;
			root.Uri = slaveConfig.StationName;
			root.DeviceId = slaveConfig.deviceID;
			root.Name = slaveConfig.StationName;
			root.TopologyOrigin = TopologyOrigin.Config;
			_nodes.Add( root );

			return root;
		}
		#endregion

		#region helper methods
		/// <summary>
		/// Case-insensitive match on the slave's communication station name; returns null when no
		/// slave matches.
		/// </summary>
		internal SlaveConfig FindStation( string stationName )
		{
			SlaveConfig slaveConfig = pnConfig.slaveDevices.Find( x => string.Equals( x.slaveCom.StationName, stationName, StringComparison.InvariantCultureIgnoreCase ) );
			return slaveConfig;
		}
		#endregion
		#region TopoScanAdapter
		/// <summary>
		/// View handed to the dialog controller so scan results reach the model; only DisplayData
		/// does anything, because no dialog is shown for this model.
		/// </summary>
		internal class TopoScanAdapter : ITopologyView
		{
			private TopologyModel Model
			{
				get;
				set;
			}
			internal TopoScanAdapter( TopologyModel topoModel )
			{
				Model = topoModel;
			}
			/// <summary>
			/// <see cref="ITopologyView.Controller"/>
			/// </summary>
			public TopoDialogController Controller
			{
				get; set;
			}
			/// <summary>
			/// <see cref="ITopologyView.DisplayData"/>
			/// </summary>
			public void DisplayData( string controllerStationName, List<TopoScanItem> items )
			{
				Model.DisplayData( controllerStationName, items );
			}
			/// <summary>
			/// <see cref="ITopologyView.LockControl(bool)"/>
			/// </summary>
			public void LockControl( bool locked )
			{
				// not needed
			}
			/// <summary>
			/// <see cref="ITopologyView.PerformScan()"/>
			/// </summary>
			public void PerformScan()
			{
				// not need
			}
			/// <summary>
			/// <see cref="ITopologyView.StartSignal(PNScanInfo)"/>
			/// </summary>
			/// <param name="scanInfo"></param>
			public void StartSignal( PNScanInfo scanInfo )
			{
				// not needed
			}
			/// <summary>
			/// <see cref="ITopologyView.StopSignal()"/>
			/// </summary>
			public void StopSignal()
			{
				// not needed
			}
			/// <summary>
			/// <see cref="ITopologyView.UpdateButtons()"/>
			/// </summary>
			public void UpdateButtons()
			{
				// not needed
			}
		} // TopoScanAdapter
		#endregion
		#region properties
		private List<ITopologyNode> _nodes = new List<ITopologyNode>();
		private Dictionary<string, ITopologyConnection> _connections = new Dictionary<string, ITopologyConnection>();

		string _controllerStationName = string.Empty;
		List<TopoScanItem> _items = new List<TopoScanItem>();

		/// <summary>
		/// Looks the configuration up by project handle and controller GUID when the handle is
		/// non-negative; otherwise returns the first entry the PNConfigs dictionary yields, or null
		/// when it has none.
		/// </summary>
		internal PNIOConfig GetPNConfig()
		{
			if( projectHandle >= 0 )
				return APEnvironment.ConfigController.FindPNConfigByDevice( projectHandle, controllerGuid );
			else
			{
				if( APEnvironment.ConfigController.PNConfigs.Count > 0 )
					foreach( var item in APEnvironment.ConfigController.PNConfigs )
						return item.Value;
			}
			return null;
		}

		internal TopoDialogController ScanController
		{
			get;
			private set;
		}
		#endregion properties
		#region ITopologyModel
		/// <summary>
		/// The results are stored before the flag is set, so the constructor's wait loop only sees
		/// _scanDone true once the data is in place.
		/// </summary>
		public void DisplayData( string controllerStationName, List<TopoScanItem> items )
		{
			_controllerStationName = controllerStationName;
			_items = items;
			_scanDone = true;
		}

		public ITopologyNode RootNode
		{
			get;
			set;
		}

		public IList<ITopologyNode> Nodes
		{
			// Returns the live list, so callers see and can change the model's nodes directly.
			get { return _nodes; }
		}

		public IList<ITopologyConnection> Connections
		{
			// A new list is built on each call, so adding or removing entries leaves the model
			// unchanged, but the connection objects are shared and state changes on them stick.
			get { return new List<ITopologyConnection>( _connections.Values ); }
		}
		#endregion ITopologyModel
		private TopoScanAdapter scanAdapter;
	} // TopologyModel
	#endregion
	#region TopologyConnection
	/// <summary>
	/// Plain data holder for one edge; Properties starts as an empty dictionary and SubConnections
	/// stays null unless assigned.
	/// </summary>
	class TopologyConnection : ITopologyConnection
	{
		public TopologyConnection()
		{
			Properties = new Dictionary<string, string>();
		}

		public string SourceConnectorUri
		{
			get;
			set;
		}

		public string DestConnectorUri
		{
			get;
			set;
		}

		public TopologyConnectionState State
		{
			get;
			set;
		}

		public string Uri
		{
			get;
			set;
		}

		public IDictionary<string, string> Properties
		{
			get;
		}

		public string Type
		{
			get;
			set;
		}

		public TopologyOrigin TopologyOrigin
		{
			get;
			set;
		}

		public TopologyMatch TopologyMatch
		{
			get;
			set;
		}

		public IList<ITopologyConnection> SubConnections
		{
			get;
			set;
		}
	} // TopologyConnection
	#endregion
	#region EditorInfo
	/// <summary>
	/// Pairs an editor's root node with the origin of its model, as stored by ProfinetLayer.
	/// </summary>
	class EditorInfo : ITopologyEditorInfo
	{
		public ITopologyNode RootNode
		{
			get;
			set;
		}

		public TopologyOrigin TopologyOrigin
		{
			get;
			set;
		}
	}
	#endregion
	#region ProfinetLayer
	/// <summary>
	/// Topology layer that toggles the displayed state of all connections and nodes of the model on every update.
	/// </summary>
	class ProfinetLayer : ITopologyLayer
	{
		Dictionary<ITopologyEditor, ITopologyEditorInfo> _editorRootDictionary = new Dictionary<ITopologyEditor, ITopologyEditorInfo>();

		/// <summary>
		/// Starts false, so the first UpdateModel marks everything Disconnected and Failed, the
		/// second Connected and Online, and so on alternately.
		/// </summary>
		bool online = false;

		public ProfinetLayer()
		{
			Name = "DefaultLayer-Profinet";
			Description = "";
			Icon = null;
		}

		public string Name
		{
			get;
		}

		public string Description
		{
			get;
		}

		public Icon Icon
		{
			get;
		}

		public IDictionary<ITopologyEditor, ITopologyEditorInfo> EditorRootDictionary
		{
			get { return _editorRootDictionary; }
		}

		/// <summary>
		/// Sets the state of all connections and nodes of the model,
		/// alternating between online and offline on every call.
		/// </summary>
		/// <param name="model"></param>
		public void UpdateModel( ITopologyModel model )
		{
			//update some properties
			TopologyConnectionState state = TopologyConnectionState.Disconnected;
			TopologyNodeState state2 = TopologyNodeState.Failed;
			if( online )
			{
				state = TopologyConnectionState.Connected;
				state2 = TopologyNodeState.Online;
			}

			// Setting State works on the model's own connections because Connections copies only
			// the list, not the objects.
			foreach( var modelConnetion in model.Connections )
				modelConnetion.State = state;

			foreach( var modelNode in model.Nodes )
				modelNode.State = state2;

			// Flipped after the states are applied, so each call shows the state chosen before the
			// toggle.
			online = !online;
		}
		/// <summary>
		/// Catches core calls updated the model
		/// We can prepare or select different models if needed
		/// </summary>
		/// <param name="editor"></param>
		/// <param name="editorInfo"></param>
		public void ResumeUpdates( ITopologyEditor editor, ITopologyEditorInfo editorInfo )
		{
			// Dictionary.Add throws ArgumentException if the same editor is registered twice
			// without a SuspendUpdates in between.
			_editorRootDictionary.Add( editor, editorInfo );
		}
		/// <summary>
		/// Catches core calls updated the model
		/// We can stop or resume preparation of different models if needed
		/// </summary>
		/// <param name="editor"></param>
		public void SuspendUpdates( ITopologyEditor editor )
		{
			// Removing an editor that is not registered does nothing.
			_editorRootDictionary.Remove( editor );
		}
	}
	#endregion
	#region TopologyConnector
	/// <summary>
	/// Port or internal connector end; the constructor defaults the role to Server, and module
	/// connectors override it to Client.
	/// </summary>
	class TopologyConnector : ITopologyConnector
	{
		internal TopologyConnector()
		{
			InterfaceRole = InterfaceRole.Server;
		}
		public Direction Direction
		{
			get;
			set;
		}

		public ConnctorType ConnectorType
		{
			get;
			set;
		}

		public RectangleF RelRect
		{
			get;
			set;
		}

		public string Uri
		{
			get;
			set;
		}

		public IDictionary<string, string> Properties
		{
			get;
		}

		public string InterfaceName
		{
			get;
			set;
		}

		public InterfaceRole InterfaceRole
		{
			get;
			set;
		}
	}
	#endregion
}

/*
 * Turns live fieldbus and port objects into flat, serializable archive records and back again.
 * Each ConvertFrom fills the archive itself and returns it, storing enums as ints that ConvertTo
 * maps back through Utility, which can reject a value. FieldbusPortArchive also flattens a port's
 * adapter into a list of bridge Guids, adding the matching bridge archives to a list the caller
 * shares across ports. Its ConvertTo needs that same list and the fieldbus archives to rebuild the
 * connection and its adapter. FieldbusPortCopyArchive differs only in which master and slave
 * bridge archive types it creates.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Core.Interface.Archive;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.Core.ProjectArchive
{
	/// <summary>
	/// The Field Bus Object Archiver
	/// </summary>
	[StorageVersion("1.0.0.1")]
	[TypeGuid("{37B22A6B-3E18-499B-A0D0-A189A5984940}")]
	class FieldbusArchive : GenericObject2, IFieldbusArchive
	{
		public FieldbusArchive()
		{
			
		}

		//==============================Objects=============================
		[StorageVersion("1.0.0.1")]
		[DefaultSerialization("InstanceGuid"), DefaultDuplication(DuplicationMethod.Deep)]
		public Guid InstanceGuid { get; set; }

		[StorageVersion("1.0.0.1")]
		[DefaultSerialization("DisplayName"), DefaultDuplication(DuplicationMethod.Deep)]
		public string DisplayName { get; set; }

		[StorageVersion("1.0.0.1")]
		[DefaultSerialization("Type"), DefaultDuplication(DuplicationMethod.Deep)]
		public int Type { get; set; }

		[StorageVersion("1.0.0.1")]
		[DefaultSerialization("UniqueName"), DefaultDuplication(DuplicationMethod.Deep)]
		public string UniqueName { get; set; }

		//==============================Functions===========================
		public override int GetHashCode()
		{
			// Hash and Equals both use InstanceGuid alone, so two archives of the same fieldbus
			// match in List.Contains or Find even when their names or Type differ.
			return InstanceGuid.GetHashCode();
		}

		public override bool Equals(Object obj)
		{
			if (obj == null || !(obj is FieldbusArchive))
			{
				return false;
			}

			return InstanceGuid.Equals((obj as FieldbusArchive).InstanceGuid);
		}

		/// <summary>
		/// Convert to IFieldbusArchive
		/// </summary>
		/// <param name="fieldbus">original IFieldbus instance</param>
		/// <returns>item of IFieldbusArchive</returns>
		public IFieldbusArchive ConvertFrom(IFieldbus fieldbus)
		{
			// A null fieldbus returns null and leaves every field as it was.
			if (fieldbus == null)
			{
				return null;
			}

			// Fills this instance rather than a new one and returns it, so reusing one archive for
			// two fieldbuses keeps only the second.
			DisplayName = fieldbus.DisplayName;
			InstanceGuid = fieldbus.InstanceId;
			Type = Convert.ToInt32(fieldbus.Type);
			UniqueName = fieldbus.UniqueName;
			return this;
		}

		/// <summary>
		/// Convert to IFieldbus
		/// </summary>
		/// <returns>item of IFieldbus</returns>
		public IFieldbus ConvertTo()
		{
			try
			{
				FBusType fbType = FBusType.UnKnown;

				// Utility rejects an int that is not a supported fieldbus type, and the archive
				// then yields null instead of a Fieldbus.
				if (false == Utility.GetSupportedFieldbusType(Type, out fbType))
				{
					return null;
				}
				return new Core.Devices.Fieldbus()
				{
					DisplayName = DisplayName,
                    InstanceId = InstanceGuid,
					Type = fbType,
					UniqueName = UniqueName,
				};
			}
			catch
			{
				// Any exception during the conversion also ends in null.
				return null;
			}
		}
	}

	/// <summary>
	/// The Port Object Archiver
	/// </summary>
	[StorageVersion("1.0.0.1")]
	[TypeGuid("{B2CEA87F-47C7-4FA1-8DC2-952344D53DAC}")]
	class PortArchive : GenericObject2, IPortArchive
	{
		public PortArchive()
		{

		}

		//==============================Objects=============================
		[StorageVersion("1.0.0.1")]
		[DefaultSerialization("InstanceGuid")]
		public Guid InstanceGuid { get; set; }

		[StorageVersion("1.0.0.1")]
		[DefaultSerialization("Bridges"), DefaultDuplication(DuplicationMethod.Deep)]
		public List<Guid> BridgeGuidList { get; set; }

		//==============================Functions=============================
		public override int GetHashCode()
		{
			return InstanceGuid.GetHashCode();
		}

		public override bool Equals(Object obj)
		{
			if (obj == null || !(obj is PortArchive))
			{
				return false;
			}

			return InstanceGuid.Equals((obj as PortArchive).InstanceGuid);
		}

		/// <summary>
		/// Convert to IPortArchive
		/// </summary>
		/// <param name="port">original IPort instance</param>
		/// <returns>item of IPortArchive</returns>
		public IPortArchive ConvertFrom(IPort port)
		{
			if (port == null)
			{
				return null;
			}

			// Only the Guid is recorded here; BridgeGuidList is filled by
			// FieldbusPortArchive.ConvertFrom.
			InstanceGuid = port.InstanceId;

			return this as IPortArchive;
		}

		/// <summary>
		/// Creates a fresh T through its parameterless constructor and sets only InstanceId;
		/// FieldbusPortArchive.ConvertTo adds the other port fields.
		/// </summary>
		public T ConvertTo<T>()
			where T : IPort, new()
		{
			T port = new T();
			port.InstanceId = InstanceGuid;
			return port;
		}
	}

	/// <summary>
	/// The FieldbusPort Object Archiver
	/// </summary>
	[StorageVersion("1.0.0.1")]
	[TypeGuid("{37F4A7FE-829B-4C94-A0E7-90A2ADDACD38}")]
	class FieldbusPortArchive : PortArchive, IFieldbusPortArchive
	{
		//==============================Objects=============================
		[StorageVersion("1.0.0.1")]
		[DefaultSerialization("PortId")]
		public int PortId { get; set; }
	
		[StorageVersion("1.0.0.1")]
		[DefaultSerialization("Type")]
		public int Type { get; set; }
		
		[StorageVersion("1.0.0.1")]
		[DefaultSerialization("FieldbusType")]
		public int FieldbusType { get; set; }

		[StorageVersion("1.0.0.1")]
		[DefaultSerialization("IPAddress")]
		public string IPAddress { get; set; }

		[StorageVersion("1.0.0.1")]
		[DefaultSerialization("StationInfo")]
		public string StationInfo { get; set; }

		[StorageVersion("1.0.0.1")]
		[DefaultSerialization("StationSubInfo")]
		public string StationSubInfo { get; set; }

		[StorageVersion("1.0.0.1")]
		[DefaultSerialization("FieldbusGuid"), DefaultDuplication(DuplicationMethod.Deep)]
		public Guid FieldbusGuid { get; set; }

		[StorageVersion("1.0.0.1")]
		[DefaultSerialization("IsMaster")]
		public bool IsMaster { get; set; }

		//==============================Functions=============================
		/// <summary>
		/// Convert to IFieldbusPortArchive
		/// </summary>
		/// <param name="port">original IPort instance</param>
		/// <returns>item of IFieldbusPortArchive</returns>
		public IFieldbusPortArchive ConvertFrom(IPort port, List<IBridgeArchive> bridgeArchives)
		{
			// With one argument this resolves to PortArchive.ConvertFrom, which stores the Guid
			// and returns null only for a null port.
			if (ConvertFrom(port) == null)
			{
				return null;
			}

			Type = Convert.ToInt32(port.Type);
			FieldbusType = Convert.ToInt32(port.Fieldbus);
			PortId = port.PortId;
			IPAddress = port.IPAddress;
			StationInfo = port.StationInfo;
			StationSubInfo = port.StationSubInfo;
			IsMaster = port.IsMaster;

			try
			{
				// Without a connection the archive keeps only the scalar port fields; FieldbusGuid
				// and BridgeGuidList are left as they were.
				if (port.Connection == null)
				{
					return this;
				}

				FieldbusGuid = port.Connection.FieldbusId;

				// A fresh list on each call, so the bridge Guids are recorded in the order
				// adapter, masters, slaves, and ConvertTo replays them in that order.
				BridgeGuidList = new List<Guid>();

				// With no shared bridge list the port still records its FieldbusGuid, but no
				// bridges.
				if (bridgeArchives == null)
				{
					return this;
				}

				// An empty adapter Guid is treated as no adapter and adds no archive entry.
				if (port.Connection.Adapter.AdapterGuid != Guid.Empty)
				{
					//Adapter 
					IAdapterBridgeArchive adapterArchive = new AdapterBridgeArchive().ConvertFrom(port.Connection.Adapter);

					if (adapterArchive != null)
					{
						BridgeGuidList.Add(adapterArchive.InstanceGuid);

						// bridgeArchives is shared by every port being archived; Contains uses the
						// archive's Equals, so a bridge already added for another port is
						// referenced by Guid here but not added a second time.
						if (false == bridgeArchives.Contains(adapterArchive))
						{
							bridgeArchives.Add(adapterArchive);
						}
					}
				}

				if(port.Connection.Adapter.MasterAdapters != null)
				{
					//Master
					foreach (IMasterAdapter master in port.Connection.Adapter.MasterAdapters)
					{
						// The virtual factory lets FieldbusPortCopyArchive store its own master
						// archive type while this loop stays the same.
						IMasterBridgeArchive masterArchive = CreateMasterBridgeArchive().ConvertFrom(master);

						if (masterArchive != null)
						{
							BridgeGuidList.Add(masterArchive.InstanceGuid);

							if (false == bridgeArchives.Contains(masterArchive))
							{
								bridgeArchives.Add(masterArchive);
							}						
						}
					}
				}
				
				if (port.Connection.Adapter.SlaveAdapters != null)
				{
					//Slave
					foreach (ISlaveAdapter slave in port.Connection.Adapter.SlaveAdapters)
					{
						ISlaveBridgeArchive slaveArchive = CreateSlaveBridgeArchive().ConvertFrom(slave);

						if (slaveArchive != null)
						{
							BridgeGuidList.Add(slaveArchive.InstanceGuid);

							if (false == bridgeArchives.Contains(slaveArchive))
							{
								bridgeArchives.Add(slaveArchive);
							}
						}					
					}
				}

				return this;
			}
			catch
			{
				// Any exception returns the archive with whatever fields and bridge Guids were set
				// before it, not null.
				return this;
			}
		}

		/// <summary>
		/// Convert to IPort
		/// </summary>
		/// <returns>item of IPort</returns>
		public T ConvertTo<T>(IDevice device, List<IFieldbusArchive> fieldbusArchiveList, List<IBridgeArchive> bridgeArchives)
			where T : IPort, new()
		{
			PortType pType = PortType.Unknown;

			if (false == Utility.IsSupportPortType(Type, out pType))
			{
				// A stored int that Utility does not accept as a port type, or below as a fieldbus
				// type, yields default(T), which is null for a class T.
				return default(T);
			}

			FBusType fbType = FBusType.UnKnown;

			if (false == Utility.GetSupportedFieldbusType(FieldbusType, out fbType))
			{
				return default(T);
			}

			T port = base.ConvertTo<T>();

			if (object.Equals(port, default(T)))
			{
				return default(T);
			}

			port.PortId = PortId;
			port.Type = pType;
			port.Fieldbus = fbType;
			port.IPAddress = IPAddress;
			port.StationInfo = StationInfo;
			port.StationSubInfo = StationSubInfo;
			port.IsMaster = IsMaster;

			try
			{
				// If fieldbusArchiveList is null, the exception is caught below and the port comes
				// back without a connection.
				IFieldbusArchive fbArchive = fieldbusArchiveList.Find(item => item.InstanceGuid == FieldbusGuid);

				if (fbArchive != null && APEnvironment.FieldbusHelper.IsSupportedFieldbusType((FBusType)fbArchive.Type))
				{
					// When the port's stored fieldbus type shares no bits with the archived
					// fieldbus type, the archive's type is used; otherwise the port's own type is
					// kept. For example, 1 against 2 gives 1 & 2 = 0 and picks 2, while 1 against
					// 3 gives 1 and keeps 1.
					FBusType realFBType = (((int)fbType & fbArchive.Type) == 0) ? (FBusType)fbArchive.Type : fbType;
					Devices.Connection connection = new Devices.Connection(device.InstanceId, PortId, realFBType, FieldbusGuid);
					connection.FieldbusUniqueName = fbArchive.UniqueName;

					if (BridgeGuidList != null)
					{
						foreach (Guid bridgeObjectId in BridgeGuidList)
						{
							// A Guid with no matching archive gives null, which fails every type
							// test below and is skipped.
							IBridgeArchive bArchive = bridgeArchives.Find(item => item.InstanceGuid == bridgeObjectId);

							if (bArchive is IAdapterBridgeArchive)
							{
								// The adapter Guid is taken from the bridge archive's own
								// InstanceGuid.
								connection.Adapter.AdapterGuid = bArchive.InstanceGuid;
							}
							else if (bArchive is IMasterBridgeArchive)
							{
								Guid masterGuid = (bArchive as IMasterBridgeArchive).ConvertTo();
								// An empty master Guid is skipped, so no master entry holding
								// Guid.Empty is added.
								if (masterGuid != Guid.Empty)
								{
									connection.Adapter.AddMasterAdapter(masterGuid);
								}                                
							}
							else if (bArchive is ISlaveBridgeArchive)
							{
								ISlaveAdapter slaveAdapter = (bArchive as ISlaveBridgeArchive).ConvertTo();

								if (slaveAdapter != null)
								{
									// AddSlaveAdapter ignores an entry whose three Guids match one
									// already on the adapter.
									connection.Adapter.AddSlaveAdapter(slaveAdapter);
								}
							}
						}

					}

					// The connection is attached only after all bridges are applied, so an
					// exception before this line leaves the port without one.
					port.Connection = connection;
				}

				return port;
			}
			catch
			{
				// Even after a failure in the connection step, the port comes back with its scalar
				// fields already set.
				return port;
			}
		}

		#region Virtual Functions
		/// <summary>
		/// FieldbusPortCopyArchive overrides this and the slave factory; the adapter archive is
		/// created directly in ConvertFrom and has no such hook.
		/// </summary>
		protected virtual IMasterBridgeArchive CreateMasterBridgeArchive()
		{
			return new MasterBridgeArchive();
		}

		protected virtual ISlaveBridgeArchive CreateSlaveBridgeArchive()
		{
			return new SlaveBridgeArchive();
		}
		#endregion
	}

	/// <summary>
	/// The FieldbusPort Object Archiver with Copy action
	/// </summary>
	[StorageVersion("1.0.0.3")]
	[TypeGuid("{FFF08A38-9501-4F41-8D08-01A2BD635076}")]
	class FieldbusPortCopyArchive : FieldbusPortArchive
	{
		#region Virtual Functions
		/// <summary>
		/// Only these two factories differ from FieldbusPortArchive; the conversion logic and
		/// stored fields are inherited unchanged.
		/// </summary>
		protected override IMasterBridgeArchive CreateMasterBridgeArchive()
		{
			return new MasterBridgeCopyArchive();
		}

		protected override ISlaveBridgeArchive CreateSlaveBridgeArchive()
		{
			return new SlaveBridgeCopyArchive();
		}
		#endregion
	}
}

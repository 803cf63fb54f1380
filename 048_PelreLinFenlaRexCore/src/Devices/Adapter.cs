/*
 * Stores the adapter links of a connection: one adapter Guid plus lists of master and slave
 * entries, all serializable objects. The Add methods append only when no entry with the same Guids
 * exists, and otherwise return the existing entry. The Update methods edit only the first entry,
 * and fall back to Add when the list is empty. ConnectionFactory passes its four arguments
 * straight to the Connection constructor.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Devices
{
	[StorageVersion("1.0.0.1")]
	[TypeGuid("{00856B33-2D85-4AE2-8289-C8C6756C1A18}")]
	public class Adapter : GenericObject2, IAdapter
	{
		#region Object

		[StorageVersion("1.0.0.1")]
		[DefaultSerialization("AdapterGuid")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		public Guid AdapterGuid { get; set; }

		[StorageVersion("1.0.0.1"), DefaultSerialization("MasterAdapters"), DefaultDuplication(DuplicationMethod.Deep)]
		public List<IMasterAdapter> MasterAdapters { get; private set; }

		[StorageVersion("1.0.0.1"), DefaultSerialization("SlaveAdapters"), DefaultDuplication(DuplicationMethod.Deep)]
		public List<ISlaveAdapter> SlaveAdapters { get; private set; }

		#endregion

		#region Constructor
		/// <summary>
		/// Starts with Guid.Empty and two empty lists, so both Get methods return null and the
		/// first Update call creates an entry instead of editing one.
		/// </summary>
		public Adapter()
		{
			AdapterGuid = System.Guid.Empty;
			MasterAdapters = new List<IMasterAdapter>();
			SlaveAdapters = new List<ISlaveAdapter>();
		}
		#endregion

		#region Implement of IAdapter
		public void Clear()
		{
			AdapterGuid = System.Guid.Empty;
			MasterAdapters.Clear();
			SlaveAdapters.Clear();
		}

		/// <summary>
		/// MemberwiseClone copies AdapterGuid but would leave the copy sharing both list instances
		/// with this object; new lists filled with each entry's Clone keep edits on the copy from
		/// reaching the original.
		/// </summary>
		public new IAdapter Clone()
		{
			Adapter obj = base.MemberwiseClone() as Adapter;

			obj.MasterAdapters = new List<IMasterAdapter>();
			foreach(IMasterAdapter master in this.MasterAdapters)
			{
				obj.MasterAdapters.Add(master.Clone());
			}

			obj.SlaveAdapters = new List<ISlaveAdapter>();
			foreach (ISlaveAdapter slave in this.SlaveAdapters)
			{
				obj.SlaveAdapters.Add(slave.Clone());
			}

			return obj;
		}

		/// <summary>
		/// Returns the first master entry or null when there is none; any later entries are
		/// reachable only through MasterAdapters.
		/// </summary>
		public IMasterAdapter GetMasterAdapter()
		{
			if (MasterAdapters.Count > 0)
			{
				return MasterAdapters[0];
			}

			return null;
		}

		/// <summary>
		/// Example: on an empty list UpdateMasterAdapter(g) adds one entry with Guid g; on a list
		/// of two entries it rewrites only the first entry's Guid, even if the second already holds
		/// g.
		/// </summary>
		public void UpdateMasterAdapter(Guid masterGuid)
		{
			if (MasterAdapters.Count > 0)
			{
				MasterAdapters[0].MasterAdapterGuid = masterGuid;
			}
			else
			{
				AddMasterAdapter(masterGuid);
			}
		}

		/// <summary>
		/// Duplicates are matched on MasterAdapterGuid alone, so two calls with the same Guid leave
		/// one entry and return the same object both times.
		/// </summary>
		public IMasterAdapter AddMasterAdapter(Guid masterGuid)
		{
			IMasterAdapter item = MasterAdapters.Find((master) =>
				master.MasterAdapterGuid == masterGuid);

			if (item != null)
			{
				return item;
			}

			IMasterAdapter master2 = new MasterAdapter()
			{
				MasterAdapterGuid = masterGuid,
			};

			MasterAdapters.Add(master2);

			return master2;
		}

		public ISlaveAdapter GetSlaveAdapter()
		{
			if (SlaveAdapters.Count > 0)
			{
				return SlaveAdapters[0];
			}

			return null;
		}

		/// <summary>
		/// Overwrites all three Guids of the first slave entry together; with no entries it goes
		/// through AddSlaveAdapter, which creates the first one.
		/// </summary>
		public void UpdateSlaveAdapter(Guid masterGuid, Guid slaveGuid, Guid standaloneGuid)
		{
			if (SlaveAdapters.Count > 0)
			{
				ISlaveAdapter item = SlaveAdapters[0];
				item.MasterAdapterGuid = masterGuid;
				item.SlaveNodeGuid = slaveGuid;
				item.StandaloneSlaveNodeGuid = standaloneGuid;
			}
			else
			{
				AddSlaveAdapter(masterGuid, slaveGuid, standaloneGuid);
			}
		}

		public ISlaveAdapter AddSlaveAdapter(Guid masterGuid, Guid slaveGuid, Guid standaloneGuid)
		{
			// An entry counts as a duplicate only when all three Guids match; entries that differ
			// in any one of them are kept side by side.
			ISlaveAdapter item = SlaveAdapters.Find((slave) =>
				slave.MasterAdapterGuid == masterGuid &&
				slave.SlaveNodeGuid == slaveGuid &&
				slave.StandaloneSlaveNodeGuid == standaloneGuid);

			if (item != null)
			{
				return item;
			}

			ISlaveAdapter slave2 = new SlaveAdapter()
			{
				MasterAdapterGuid = masterGuid,
				SlaveNodeGuid = slaveGuid,
				StandaloneSlaveNodeGuid = standaloneGuid,
			};

			SlaveAdapters.Add(slave2);

			return slave2;
		}

		/// <summary>
		/// Stores the given instance itself rather than a clone, so later changes made through the
		/// caller's reference show up in SlaveAdapters; null is ignored, and a match on all three
		/// Guids leaves the list unchanged.
		/// </summary>
		public void AddSlaveAdapter(ISlaveAdapter slaveAdapter)
		{
			if (slaveAdapter == null)
			{
				return;
			}

			ISlaveAdapter item = SlaveAdapters.Find((slave) =>
				slave.MasterAdapterGuid == slaveAdapter.MasterAdapterGuid &&
				slave.SlaveNodeGuid == slaveAdapter.SlaveNodeGuid &&
				slave.StandaloneSlaveNodeGuid == slaveAdapter.StandaloneSlaveNodeGuid);

			if (item != null)
			{
				return;
			}

			SlaveAdapters.Add(slaveAdapter);
		}
		#endregion
	}

	[StorageVersion("1.0.0.1")]
	[TypeGuid("{4ED6F2E9-EB36-4F2E-AF87-D74F3A6299C0}")]
	public class MasterAdapter : GenericObject2, IMasterAdapter
	{
		#region Object
		[StorageVersion("1.0.0.1")]
		[DefaultSerialization("MasterAdapterGuid")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		public Guid MasterAdapterGuid { get; set; }
		#endregion

		#region Implement of MasterAdapter
		/// <summary>
		/// MemberwiseClone copies the one Guid declared here by value.
		/// </summary>
		public new IMasterAdapter Clone()
		{
			return base.MemberwiseClone() as IMasterAdapter;
		}
		#endregion
	}

	[StorageVersion("1.0.0.1")]
	[TypeGuid("{C86B0265-19B3-481C-A918-37B6C2D7953F}")]
	public class SlaveAdapter : GenericObject2, ISlaveAdapter
	{
		#region Object
		[StorageVersion("1.0.0.1")]
		[DefaultSerialization("MasterAdapterGuid")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		public Guid MasterAdapterGuid { get; set; }

		[StorageVersion("1.0.0.1")]
		[DefaultSerialization("SlaveNodeGuid")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		public Guid SlaveNodeGuid { get; set; }

		[StorageVersion("1.0.0.1")]
		[DefaultSerialization("StandaloneSlaveNodeGuid")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		public Guid StandaloneSlaveNodeGuid { get; set; }
		#endregion

		#region Implement of ISlaveAdapter
		/// <summary>
		/// MemberwiseClone copies the three Guids declared here by value.
		/// </summary>
		public new ISlaveAdapter Clone()
		{
			return base.MemberwiseClone() as ISlaveAdapter;
		}
		#endregion
	}

	/// <summary>
	/// The Factory instance to create a IConnection instance
	/// </summary>
	[TypeGuid("{D2963D83-0D23-42BB-AEC0-DAD5B72F6591}")]
	public class ConnectionFactory : IConnectionFactory
	{
		public IConnection Create(Guid deviceGuid, int portId, FBusType fieldbusType, Guid fieldbusGuid)
		{
			return new Connection(deviceGuid, portId, fieldbusType, fieldbusGuid);
		}
	}
}

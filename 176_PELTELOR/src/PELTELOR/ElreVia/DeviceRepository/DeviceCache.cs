using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Internal class used for reimporting devices
	/// </summary>
	class ReimportData
	{
        /// <summary>
        /// Fields are filled by the reimport code and read back there; this class holds no logic of
        /// its own.
        /// </summary>
        public IDeviceDescriptionConverterFactory factory;
        public IDeviceDescriptionConverter3 converter;
		public LList<IDeviceDescription> descriptions = new LList<IDeviceDescription>();
        public LList<IDeviceDescription> descriptionsExternalConverter = new LList<IDeviceDescription>();
	}
	
	/// <summary>
	/// <see cref="System.Collections.Generic.IEqualityComparer<T>"/> to compare <see cref="IDeviceIdentification">device identifications</see>.
	/// </summary>
	public class DeviceIdentificationEqualityComparer : IEqualityComparer<IDeviceIdentification>
	{
		#region IEqualityComparer<IDeviceIdentification> Members
		
		/// <summary>
		/// Identifications match when Type, Id and Version agree and, if either side is a module
		/// identification, both are and their ModuleIds agree.
		/// </summary>
		public bool Equals(IDeviceIdentification x, IDeviceIdentification y)
		{
			if(object.ReferenceEquals(x, y))
				return true;
			
			if (x.Type == y.Type &&
			    x.Id == y.Id &&
			    x.Version == y.Version)
			{
				IModuleIdentification xmod = x as IModuleIdentification;
				IModuleIdentification ymod = y as IModuleIdentification;
				if (xmod != null)
				{
					if (ymod == null)
						return false;
					return xmod.ModuleId == ymod.ModuleId;
				}
				// A plain device identification never equals a module identification, so a device
				// and a module with the same Type, Id and Version stay separate keys.
				return ymod == null;
			}
			return false;
		}

		public int  GetHashCode(IDeviceIdentification deviceId)
		{
			// Uses the same fields as Equals, so equal identifications always hash alike; XOR of
			// these hashes is order-independent, which is fine because each field has a fixed
			// role.
			int nHashCode = deviceId.Type.GetHashCode() ^ deviceId.Id.GetHashCode() ^ deviceId.Version.GetHashCode();
			if (deviceId is IModuleIdentification)
				nHashCode ^= ((IModuleIdentification)deviceId).ModuleId.GetHashCode();
			return nHashCode;
		}
		
		#endregion
	}
	
	
	/// <summary>
	/// A cache used by the devices repositories to store device descriptions.
	/// </summary>
	/// <seealso cref="IDeviceRepository"/>
	public class DeviceCache
	{	
		/// <summary>
		/// Adds a device to the cache.
		/// </summary>
		/// <param name="device">The device description of the device.</param>
		/// <param name="source">The <see cref="IRepositorySource"/> von which the device was by the repository.</param>
		public void AddDevice(IDeviceDescription device, IRepositorySource source)
		{
			// Each source gets its own dictionary with the identification comparer, so the same
			// device may be cached once per source.
			LDictionary<IDeviceIdentification, IDeviceDescription> ht = null;
			if (!_htDevicesBySource.TryGetValue(source, out ht))
			{
				ht = new LDictionary<IDeviceIdentification, IDeviceDescription>(new DeviceIdentificationEqualityComparer());
				_htDevicesBySource[source] = ht;
			}
			// A second add of an equal identification for the same source replaces the earlier
			// description.
			ht[device.DeviceIdentification] = device;
			// Drops the merged list so the next read rebuilds it with this change.
			_alldevices = null;
		}
		
		/// <summary>
		/// Removes a device from the device cache.
		/// </summary>
		/// <param name="source">The <see cref="IRepositorySource"/>  that was used to get the device from the device repository.</param>
		public void RemoveDevice(IDeviceIdentification id, IRepositorySource source)
		{
			LDictionary<IDeviceIdentification, IDeviceDescription> ht = null;
			if (_htDevicesBySource.TryGetValue(source, out ht))
			{
				if (ht.ContainsKey(id))
					ht.Remove(id);
			}
			// Cleared even when nothing was removed; the next read just rebuilds the list.
			_alldevices = null;
		}
		
		DeviceCollection _alldevices;
		
		/// <summary>
		/// Builds the merged list lazily. The first source visited adds all its devices; later
		/// sources only add devices whose identification the first source lacks.
		/// </summary>
		internal void PrepareList()
		{
			if (_alldevices==null)
			{
				_alldevices = new DeviceCollection();
				LList<IDeviceIdentification> existingDevices = new LList<IDeviceIdentification>();
				// The flag marks that the first source has been taken, not that this is the first
				// pass.
				bool bFirst = false;
				foreach (LDictionary<IDeviceIdentification, IDeviceDescription> ht in _htDevicesBySource.Values)
				{
					if (!bFirst)
					{
						bFirst = true;
						IDeviceDescription[] arr = new IDeviceDescription[ht.Values.Count];
						ht.Values.CopyTo(arr, 0);
						_alldevices.AddRange(arr);
						existingDevices.AddRange(ht.Keys);
					}
					else
					{
						foreach(IDeviceDescription desc in ht.Values)
						{
							// Only the first source's keys are in existingDevices, so a device
							// present in two later sources (but not in the first) is added twice.
							// Contains uses the identification's own equality, not the cache
							// comparer.
							if (!existingDevices.Contains(desc.DeviceIdentification))
								_alldevices.Add(desc);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets a list about all devices.
		/// </summary>
		public DeviceCollection GetDevices()
		{
			PrepareList();
			// Returns a copy so callers cannot change the cached merged list.
			DeviceCollection coll = new DeviceCollection();
			coll.AddRange(_alldevices);
			return coll;
		}
		
		public int GetNumberDevices()
		{
			PrepareList();
			return _alldevices.Count;
		}
		
		/// <summary>
		/// Gets a list about all devices for a <see cref="IRepositorySource"/>.
		/// </summary>
		/// <param name="source">The <see cref="IRepositorySource" /> that was used to get the device from the device repository.</param>
		public DeviceCollection GetDevices(IRepositorySource source)
		{
			DeviceCollection al = new DeviceCollection();
			LDictionary<IDeviceIdentification, IDeviceDescription> ht = null;
			if (_htDevicesBySource.TryGetValue(source, out ht))
			{
				IDeviceDescription[] alValues = new IDeviceDescription[ht.Values.Count];
				ht.Values.CopyTo(alValues, 0);
				al.AddRange(alValues);
			}
			return al;
		}
		
		/// <summary>
		/// Gets the <see cref="IDeviceDescription">description</see> for a device and the <see cref="IRepositorySource"/>
		/// that was used to get the device from the device repository.
		/// </summary>
		/// <param name="device">The <see cref="IDeviceIdentification">unique identifier</see> of the device.</param>
		/// <param name="source">Returns the <see cref="IRepositorySource"/> for the device or <c>null</c> if the device was not found.</param>
		public IDeviceDescription GetDevice(IDeviceIdentification device, out IRepositorySource source)
		{
			// Sources are searched in dictionary order and the first hit wins; with the same
			// device in several sources the returned source depends on that order.
			IDeviceDescription desc = null;
			foreach(KeyValuePair<IRepositorySource, LDictionary<IDeviceIdentification, IDeviceDescription>> entry in _htDevicesBySource)
			{
				LDictionary<IDeviceIdentification, IDeviceDescription> ht = entry.Value;
				if (ht.TryGetValue(device, out desc))
				{
					source = entry.Key;
					return desc;
				}
			}
			// Both outputs are null when no source holds the device.
			source = null;
			return null;
		}

		/// <summary>
		/// Gets the <see cref="IDeviceDescription">description</see> for a device.
		/// </summary>
		/// <param name="device">The <see cref="IDeviceIdentification">unique identifier</see> of the device.</param>
		public IDeviceDescription GetDevice(IDeviceIdentification device)
		{
			IDeviceDescription desc = null;
			foreach(KeyValuePair<IRepositorySource, LDictionary<IDeviceIdentification, IDeviceDescription>> entry in _htDevicesBySource)
			{
				LDictionary<IDeviceIdentification, IDeviceDescription> ht = entry.Value;
				if (ht.TryGetValue(device, out desc))
				{
					return desc;
				}
			}
			return null;
		}

		/// <summary>
		/// LDictionary contains devices separated by source
		/// </summary>
		private LDictionary<IRepositorySource, LDictionary<IDeviceIdentification, IDeviceDescription>> _htDevicesBySource = new LDictionary<IRepositorySource, LDictionary<IDeviceIdentification, IDeviceDescription>>();
		
	}
	
	/// <summary>
	/// Cache used to store informations about vendors
	/// </summary>
	public class VendorCache
	{
		/// <summary>
		/// Adds an vendor to the cache
		/// </summary>
		/// <param name="vendor">Vendor description of the vendor</param>
		/// <param name="source">The <see cref="IRepositorySource"/> von which the vendor was by the repository.</param>
		public void AddVendor(IVendorDescription vendor, IRepositorySource source)
		{
			// Vendors are keyed by VendorId per source; adding the same id again for a source
			// replaces the entry.
			LDictionary<int, IVendorDescription> ht;
			this._htVendorsBySource.TryGetValue(source, out ht);
			if (ht==null)
			{
				ht = new LDictionary<int, IVendorDescription>();
				_htVendorsBySource[source] = ht;
			}
			ht[vendor.VendorId] = vendor;
		}
		
		/// <summary>
		/// Removes an vendor from the vendor cache.
		/// </summary>
		/// <param name="vendor">The vendor to remove.</param>
		/// <param name="source">The <see cref="IRepositorySource" /> that was used to get the vendor from the device repository.</param>
		public void RemoveVendor(IVendorDescription vendor, IRepositorySource source)
		{
			LDictionary<int, IVendorDescription> ht;
			this._htVendorsBySource.TryGetValue(source, out ht);
			if (ht!=null)
			{
				// Removes by VendorId only, so any cached vendor with that id in this source goes,
				// even if it is a different object.
				ht.Remove(vendor.VendorId);
			}	
		}


		/// <summary>
		/// Gets a list of all vendors for a <see cref="IRepositorySource" />.
		/// </summary>
		/// <param name="source">The <see cref="IRepositorySource" /> that was used to get the vendors from the device repository.</param>
		public LList<IVendorDescription> GetVendors(IRepositorySource source)
		{
			LList<IVendorDescription> al = new LList<IVendorDescription>();
			LDictionary<int, IVendorDescription> ht;
			this._htVendorsBySource.TryGetValue(source, out ht);
			if (ht!=null)
			{
				foreach(IVendorDescription descr in ht.Values)
				{
					// A description stored under two ids in one source is listed once.
					if (!al.Contains(descr))
						al.Add(descr);
				}
			}

			return al;			
		}

		/// <summary>
		/// Gets the <see cref="IVendorDescription">description</see> for an vendor from the cache
		/// and the <see cref="IRepositorySource" />  that was used to get the vendor from the device repository.
		/// </summary>
		/// <param name="iVendorID">The unique identifier of the vendor.</param>
		/// <param name="source">Returns the <see cref="IRepositorySource" />  for the vendor or <c>null</c> if the vendor was not found.</param>
		public IVendorDescription GetVendor(int iVendorID, out IRepositorySource source)
		{
			IVendorDescription descr;
			foreach(KeyValuePair<IRepositorySource, LDictionary<int, IVendorDescription>> entry in _htVendorsBySource)
			{
				LDictionary<int, IVendorDescription> ht = entry.Value;
				ht.TryGetValue(iVendorID, out descr);
				// Treats a missing key and a stored null alike, going on to the next source.
				if (descr!=null)
				{
					source = entry.Key;
					return descr;
				}
			}
			source = null;
			return null;
		}
		
		/// <summary>
		/// LDictionary contains vendors separated by source
		/// </summary>
		private LDictionary<IRepositorySource, LDictionary<int, IVendorDescription>> _htVendorsBySource = new LDictionary<IRepositorySource, LDictionary<int, IVendorDescription>>();
	}
}

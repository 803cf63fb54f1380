/*
 * Keeps per-filter view state for the device repository tree, namely the expanded categories and
 * the last selected description path, and holds at most twenty entries. GetCurrentEntry builds a
 * Key from the filter and context, and returns the entry stored under it or creates one through
 * AddEntry. When the cache is full, AddEntry first evicts the entry with the lowest AccessCounter.
 * GetNextAccessCount hands out increasing values for that counter.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceRepository
{
	internal class RepositoryControlStateCache
	{
		public class CacheEntry
		{
			/// <summary>
			/// Starts as an empty array rather than null, so a new entry can be enumerated without
			/// a null check.
			/// </summary>
			IDeviceCategory[] _expandedCategories = new IDeviceCategory[0];			
			PathToDeviceDescription _lastSelectedNode;
			uint _uiAccessCounter;

		
			public IDeviceCategory[] ExpandedCategories
			{
				get { return _expandedCategories; }
				set { _expandedCategories = value; }
			}

			public PathToDeviceDescription LastSelectedNode
			{
				get { return _lastSelectedNode; }
				set { _lastSelectedNode = value; }
			}

			public uint AccessCounter
			{
				get { return _uiAccessCounter; }
				set { _uiAccessCounter = value; }
			}
		}


		const int MAX_CACHE_SIZE = 20;

		LDictionary<Key, CacheEntry> _htCache = new LDictionary<Key, CacheEntry>();
		uint _uiAccessCounter = 0;

		public CacheEntry GetCurrentEntry(IDeviceCatalogueFilter filter, IDeviceIdentification context)
		{
			// Any filter that is not a ChildConnectorFilter becomes null here, so all such filters
			// share one key.
			Key key = new Key(filter as ChildConnectorFilter, context);
			CacheEntry entry = null;
			_htCache.TryGetValue(key, out entry);

			if (entry == null)
				entry = AddEntry(key);

			return entry;
		}


		public uint GetNextAccessCount()
		{
			// Post-increment returns the value before adding one, so the first call yields 0.
			return _uiAccessCounter++;
		}

		private CacheEntry AddEntry(Key key)
		{
			System.Diagnostics.Debug.Assert(_htCache.Count <= MAX_CACHE_SIZE);

			// Removing before inserting keeps the count at twenty or below. On equal counters, the
			// first entry enumerated is the one removed.
			if (_htCache.Count == MAX_CACHE_SIZE)
			{
				//find and remove least recently accessed entry
				Key keyDel = null;
				uint uiCount = uint.MaxValue;

				foreach (KeyValuePair<Key, CacheEntry> pair in _htCache)
				{
					CacheEntry entry = pair.Value;
					if (entry.AccessCounter < uiCount)
					{
						uiCount = entry.AccessCounter;
						keyDel = pair.Key;
					}
				}

				System.Diagnostics.Debug.Assert(keyDel != null);
				_htCache.Remove(keyDel);
			}

			CacheEntry newEntry = new CacheEntry ();
			_htCache[key] = newEntry;

			return newEntry;
		}

		private class Key
		{
			ChildConnectorFilter _filterChildConnector;
		
			IDeviceIdentification _context;

			public Key(
				ChildConnectorFilter filterChildConnector,
				IDeviceIdentification context)
			{
				_filterChildConnector = filterChildConnector;
				_context = context;
			}

			/// <summary>
			/// Only the filter feeds the hash and equality. The context is stored but never
			/// compared, so keys with equal filters and different contexts find the same entry.
			/// </summary>
			public override int GetHashCode()
			{
				int neededHash = 0;

				if (_filterChildConnector != null)
					neededHash ^= _filterChildConnector.GetHashCode();

				return neededHash;
			}

			public override bool Equals(object obj)
			{
				Key key2 = (Key) obj;

				if (_filterChildConnector == null)
				{
					if (key2._filterChildConnector != null)
						return false;
				}
				else if (_filterChildConnector.Equals(key2._filterChildConnector) == false)
					return false;

				return true;
			}
		}
	}
}

/*
 * Keeps one DeviceMatchCollection per device binding type and answers connector lookups by that
 * type. Each type can be registered only once, because a second AddDeviceMatches call for the same
 * type makes Dictionary.Add throw ArgumentException. Unknown types are handled differently
 * depending on the lookup: the indexer returns a single shared empty collection, on which IsMatch
 * and IsValidConnector return false, while FindConnector returns null.
 */
using System;
using System.Collections.Generic;
using CodeBase.Extensions;
using NetExtensions;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;


namespace CodeBase.DeviceBinding
{
	internal class DeviceMatchesRepository
	{
		#region Fields

		private readonly Dictionary<Type, DeviceMatchCollection> deviceMatchesByType;
		/// <summary>
		/// Reused for every indexer miss; it has no members, and the collection offers no way to
		/// add any.
		/// </summary>
		private readonly IDeviceMatch2 emptyDeviceMatch;
		#endregion Fields

		#region Constructors

		public DeviceMatchesRepository()
		{
			this.deviceMatchesByType = new Dictionary<Type, DeviceMatchCollection>();
			this.emptyDeviceMatch = new DeviceMatchCollection();
		}
		#endregion Constructors

		#region Indexers

		public IDeviceMatch2 this[Type deviceBindingType]
		{
			get
			{
				DeviceMatchCollection deviceMatches;
				if (this.deviceMatchesByType.TryGetValue(deviceBindingType, out deviceMatches))
				{
					return deviceMatches;
				}
				return this.emptyDeviceMatch;
			}
		}
		#endregion Indexers

		#region Methods


		public void AddDeviceMatches(Type deviceBindingType, params IDeviceMatch[] deviceMatches)
		{
			// The cast selects the IEnumerable overload instead of recursing into this one.
			this.AddDeviceMatches(deviceBindingType, (IEnumerable<IDeviceMatch>)deviceMatches);
		}


		public void AddDeviceMatches(Type deviceBindingType, IEnumerable<IDeviceMatch> deviceMatches)
		{
			Contracts.RequireArgNotNull(deviceBindingType, "deviceBindingType");
			Contracts.RequireArgNotNull(deviceMatches, "deviceMatches");

			var deviceMemberSetCollection = new DeviceMatchCollection(deviceMatches);
			this.deviceMatchesByType.Add(deviceBindingType, deviceMemberSetCollection);
		}


		public IConnector FindConnector(Type deviceBindingType, IMetaObject metaObject)
		{
			Contracts.RequireArgNotNull(deviceBindingType, nameof(deviceBindingType));
			Contracts.RequireArgNotNull(deviceBindingType, nameof(metaObject));

			DeviceMatchCollection deviceMatches;
			if (!this.deviceMatchesByType.TryGetValue(deviceBindingType, out deviceMatches))
			{
				return null;
			}

			return deviceMatches.FindConnector(metaObject);
		}


		public IEnumerable<(Type deviceBindingType, DeviceMatchCollection deviceMatches)> GetCollections()
		{
			foreach (var item in this.deviceMatchesByType)
			{
				// Pairs are yielded lazily from the live dictionary, so adding matches while a
				// caller is still enumerating throws InvalidOperationException.
				yield return (item.Key, item.Value);
			}
		}

		#endregion Methods
	}
}

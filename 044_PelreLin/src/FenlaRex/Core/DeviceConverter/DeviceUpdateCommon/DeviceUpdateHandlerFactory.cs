/*
 * Finds device update handlers for T by asking the plug-in cache for every implementation of the
 * handler interface. Each one is created once and kept in a static map that all factories of the
 * same closed generic type share. GetHandlers then asks each handler of HandlerType how well it
 * matches a request and returns the matching handlers, best match first.
 */
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PELTELOR.ElreVia.Core.Components;
namespace PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateCommon
{
	public class DeviceUpdateHandlerFactory<T, HandlerType> : IDeviceUpdateHandlerFactory<T> where HandlerType : IDeviceUpdateHandler<T>
	{
		/// <summary>
		/// Static fields belong to each closed generic type, so this map is filled once and reused
		/// by every later instance with the same type arguments; it is keyed by plug-in type guid.
		/// </summary>
		private static Dictionary<Guid, IDeviceUpdateHandler<T>> _handlerMap = new Dictionary<Guid, IDeviceUpdateHandler<T>>();

		private static bool _initialized;

		public DeviceUpdateHandlerFactory()
		{
			Initialize();
		}

		public IEnumerable<IDeviceUpdateHandler<T>> GetHandlers(T param)
		{
			// The comparer reverses CompareTo so the highest match code comes first, and
			// SortedList keys must be unique, which is why duplicates are checked before Add.
			SortedList<DeviceUpdateRequestMatchCode, IDeviceUpdateHandler<T>> sortedList = new SortedList<DeviceUpdateRequestMatchCode, IDeviceUpdateHandler<T>>(Comparer<DeviceUpdateRequestMatchCode>.Create((DeviceUpdateRequestMatchCode x, DeviceUpdateRequestMatchCode y) => y.CompareTo(x)));
			foreach (KeyValuePair<Guid, IDeviceUpdateHandler<T>> handler in _handlerMap)
			{
				if (!(handler.Value is HandlerType))
				{
					continue;
				}
				DeviceUpdateRequestMatchCode match = handler.Value.GetMatch(param);
				// Unknown means the handler does not apply. When two handlers report the same
				// code, only the one enumerated first is kept.
				if (!match.Equals(DeviceUpdateRequestMatchCode.Unknown) && !sortedList.ContainsKey(match))
				{
					sortedList.Add(match, handler.Value);
				}
			}
			return sortedList.Values;
		}

		private void Initialize()
		{
			if (_initialized)
			{
				return;
			}
			// The flag is set before loading, so a load that fails partway is not retried by later
			// instances.
			_initialized = true;
			Guid[] types = GetTypes(typeof(IDeviceUpdateHandler<T>).FullName);
			foreach (Guid handlerGuid in types)
			{
				try
				{
					IDeviceUpdateHandler<T> deviceUpdateHandler = CreateInstance(handlerGuid);
					if (deviceUpdateHandler != null)
					{
						_handlerMap.Add(handlerGuid, deviceUpdateHandler);
					}
				}
				catch (Exception ex)
				{
					// A handler whose creation throws is logged and left out, and the remaining
					// guids still load.
					APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), ex.Message);
				}
			}
		}

		/// <summary>
		/// These virtual hooks let a subclass replace the plug-in lookup and instance creation.
		/// </summary>
		protected virtual Guid[] GetTypes(string stItfType)
		{
			return ComponentManager.Singleton.PlugInCache.GetTypes(stItfType);
		}

		protected virtual Guid[] GetTypes(string stItfType, VersionConstraint versionConstraint)
		{
			return ComponentManager.Singleton.PlugInCache.GetTypes(stItfType, versionConstraint);
		}

		protected virtual IDeviceUpdateHandler<T> CreateInstance(Guid handlerGuid)
		{
			return ComponentManager.Singleton.CreateInstance<IDeviceUpdateHandler<T>>(handlerGuid);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;


namespace CodeBase.DeviceBinding
{
	/// <summary>
	/// This helper classes reads a device description value via a provider action once.
	/// The value is cached and automatically updated if the device description is changed directly in the device repository.
	/// </summary>

	[Obsolete("Old API. Use CodeObject.DeviceDescriptionValueCache")]
	public class DeviceDescriptionValues<T>
	{
		/// <summary>
		/// The cache is created on first GetValue, not at construction. Because the Cache
		/// constructor subscribes to repository events, an instance that is never read adds no
		/// handlers. Lazy uses its default thread-safe mode, so the cache is built only once.
		/// </summary>
		private readonly Lazy<Cache> _lazyCache = new Lazy<Cache>(() => { return new Cache(); });
		private readonly Func<IDeviceDescription, T> _valueProvider;


		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceDescriptionValues{T}"/> class with a value provider.
		/// </summary>
		/// <param name="valueProvider">Delegate to read a device description value.</param>
		public DeviceDescriptionValues(Func<IDeviceDescription, T> valueProvider)
		{
			_valueProvider = valueProvider ?? throw new ArgumentNullException(nameof(valueProvider));
		}


		/// <summary>
		/// Gets the cached device description value.
		/// </summary>
		/// <param name="deviceIdentification"></param>
		/// <returns></returns>
		public T GetValue(IDeviceIdentification deviceIdentification)
		{
			return _lazyCache.Value.GetValue(deviceIdentification, _valueProvider);
		}


		private class Cache
		{
			private readonly IDictionary<IDeviceIdentification, T> _cache;
			private readonly IDeviceRepository3 _deviceRepository;


			public Cache()
			{
				_cache = new Dictionary<IDeviceIdentification, T>();
				_deviceRepository = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository3>();

				// Installing, uninstalling or updating a description evicts only that one
				// identification. The next GetValue then re-reads it from the repository. The
				// handlers are never removed, so the repository keeps each cache alive.
				_deviceRepository.DescriptionInstalled += (s, e) => RemoveDeviceFromCache(e.DeviceIdentification);
				_deviceRepository.DescriptionUninstalled += (s, e) => RemoveDeviceFromCache(e.DeviceIdentification);
				_deviceRepository.DescriptionUpdated += (s, e) => RemoveDeviceFromCache(e.DeviceIdentification);
			}


			public T GetValue(IDeviceIdentification deviceIdentification, Func<IDeviceDescription, T> valueProvider)
			{
				if (!_cache.TryGetValue(deviceIdentification, out T value))
				{
					// When no installed description has this identification, devDsc is null and is
					// still passed to the provider. Whatever the provider returns for null is
					// cached as well.
					var devDsc = _deviceRepository.GetAllDevices().Cast<IDeviceDescription>().Where(devDesc => devDesc.DeviceIdentification.Equals(deviceIdentification)).FirstOrDefault();
					value = valueProvider(devDsc);

					// The indexer is used so that a value cached under an equal key is overwritten
					// rather than throwing.
					_cache[deviceIdentification] = value;
				}

				return value;
			}


			private void RemoveDeviceFromCache(IDeviceIdentification deviceIdentification)
			{
				_cache.Remove(deviceIdentification);
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;


namespace CodeBase.DeviceBinding
{
	public static class DeviceAdapterHelper
	{
		#region Methods

		/// <summary>Creates an instance of <typeref name="TOut" /> for each matching combination of device identification and device bind types in a device object specified by <paramref name="stub" />.</summary>
		/// <typeparam name="TOut">The requested type of instance, which must derive from <typeref name="IDeviceBinding" />.</typeparam>
		/// <param name="stub">The metaobject stub of the device, for which instances are created.</param>
		/// <param name="deviceBindTypes">The device bind types, for which instances are created. If you specify no type, <typeref name="TOut" /> is used for by default. Defining multiple types in one call can significantly improve loading time. But if you define incompatible types, an exception is thrown.</param>
		/// <returns>The enumerable set of instances. This set is empty if no type matches.</returns>

		public static IEnumerable<TOut> LoadBindings<TOut>(IMetaObjectStub stub, params Type[] deviceBindTypes) where TOut : IDeviceBinding
		{
			// An empty deviceBindTypes array is passed through unchanged. Per the summary above,
			// TOut is then the default bind type.
			var adapter = new DeviceAdapter(deviceBindTypes);
			// DeviceAdapter is built anew on every call, so nothing found for these bind types
			// carries over to the next call. OfType both casts the results and silently drops any
			// instance that is not a TOut.
			return adapter.LoadDevices(stub, false).OfType<TOut>();
		}


		/// <summary>Gets the first instance of <typeref name="TOut" /> for each combination of a matching device identification and device bind type in a device object specified by <paramref name="stub" /> in the order the device bind types are defined.</summary>
		/// <typeparam name="TOut">The requested type of instance, which must derive from <typeref name="IDeviceBinding" />.</typeparam>
		/// <param name="stub">The metaobject stub of the device, for which instances are created.</param>
		/// <param name="deviceBindTypes">The device bind types, for which instances are created. If you specify no type, <typeref name="TOut" /> is used for by default.  Defining multiple types in one call can significantly improve loading time. But if you define incompatible types, an exception is thrown.</param>
		/// <returns>The first instance. This instance is  <tt>null</tt> if no type matches.</returns>
		/// <remarks>You don't know which one is the first match.</remarks>

		public static TOut LoadFirstBinding<TOut>(IMetaObjectStub stub, params Type[] deviceBindTypes) where TOut : IDeviceBinding
		{
			// FirstOrDefault stops the lazy sequence after the first result, so the later bindings
			// are never created. With no match the result is default(TOut), which is null for
			// reference types.
			return LoadBindings<TOut>(stub, deviceBindTypes).FirstOrDefault();
		}


		/// <summary>Creates an instance of <typeref name="TOut" /> for each matching device identification in a device object specified by <paramref name="stub" />.</summary>
		/// <typeparam name="TOut">Provides meta information about e.g. device identification, support for multiple devices in a device object and decisiion whether all, some or none parameters are restored.</typeparam>
		/// <param name="stub">The metaobject stub of the device, for which instances are created.</param>
		/// <returns>The enumerable set of instances. This set is empty if no type matches.</returns>

		public static IEnumerable<TOut> LoadBindings<TOut>(IMetaObjectStub stub) where TOut : IDeviceBinding
		{
			// Passes TOut as the only bind type, so this is the single-type case of the overload
			// above.
			return LoadBindings<TOut>(stub, typeof(TOut));
		}


		/// <summary>Gets the first instance of <typeref name="TOut" /> for each matching device identification in a device object specified by <paramref name="stub" />.</summary>
		/// <typeparam name="TOut">Provides meta information about e.g. device identification, support for multiple devices in a device object and decisiion whether all, some or none parameters are restored.</typeparam>
		/// <param name="stub">The metaobject stub of the device, for which instances are created.</param>
		/// <returns>The first instance. This instance is  <tt>null</tt> if no type matches.</returns>
		/// <remarks>You don't know which one is the first match.</remarks>

		public static TOut LoadFirstBinding<TOut>(IMetaObjectStub stub) where TOut : IDeviceBinding
		{
			// Same as LoadBindings, but only the first instance is built. The result is null when
			// nothing matches.
			return LoadFirstBinding<TOut>(stub, typeof(TOut));
		}

		#endregion Methods
	}
}

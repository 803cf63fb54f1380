using System;
using NetExtensions;


namespace CodeBase.DeviceBinding
{
	/// <summary>Determines that an <typeref name="IDeviceMatch" /> reference is bound to a property of a device bind type.</summary>
	/// <remarks>
	/// <para>You can specify in a class as a basic interface for more binds.</para>
	/// <para>Because properties of a device bind type directly implement <typeref name="IDeviceMatch" />, in the case that you define multiple <typeref name="IDeviceMatch" /> implementations per type, inherited only the ones for the last property are used.</para>
	/// </remarks>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class DeviceMatchAttribute : Attribute
	{
		#region Constructors


		/// <summary>Initializes an instance of the <typeref name="DeviceMatchAttribute" /> class.</summary>
		/// <param name="deviceMatchType">The device matching type to be bound. The type must implement <typeref name="IDeviceMatch" />.</param>
		/// <exception cref="ArgumentException">The argument <paramref name="deviceMatchType" /> is not a class or implements neither <typeref name="IDeviceMatch" /> nor <typeref name="IDeviceMatchProvider" />.</exception>
		public DeviceMatchAttribute(Type deviceMatchType)
		{
			// This check runs when the attribute is read through reflection. An invalid type
			// therefore surfaces as an exception at load time, not at compile time.
			if (!deviceMatchType.IsClass)
			{
				throw new ArgumentException("The argument must be a class.", nameof(deviceMatchType));
			}

			// Providers are also accepted here, not only direct IDeviceMatch implementations.
			if (!(typeof(IDeviceMatch).IsAssignableFrom(deviceMatchType) || typeof(DeviceBinding.IDeviceMatchProvider).IsAssignableFrom(deviceMatchType)))
			{
				throw new ArgumentException($"\"{deviceMatchType.FullName}\" is not supported.", nameof(deviceMatchType));
			}

			this.DeviceMatchType = deviceMatchType;
		}
		#endregion Constructors

		#region Properties


		/// <summary>Gets the specified device matching type.</summary>
		public Type DeviceMatchType { get; }

		#endregion Properties
	}
}

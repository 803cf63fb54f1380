using System;
using PELTELOR.ElreVia.Core.Components;
using NetExtensions;


namespace CodeBase.DeviceBinding
{
	/// <summary>Determines that a property of a device bind type will be ignored if  <typeref name="IIgnorePropertyProvider" />-Implementation called from a specified class.</summary>
	/// <remarks>
	/// <para>In the case that you define multiple <typeref name="IgnorePropertyAttribute" /> per class, only attribute information for last property is used.</para>
	/// </remarks>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public sealed class IgnorePropertyAttribute : Attribute
	{
		#region Constructors


		/// <summary>Initializes an instance of the <typeref name="IgnorePropertyAttribute" /> class.</summary>
		/// <param name="ignoreProviderType">The device bind type containing this property.</param>
		public IgnorePropertyAttribute(Type ignoreProviderType, bool defaultIgnoreValue)
		{
			Contracts.RequireArgNotNull(ignoreProviderType, nameof(ignoreProviderType));
			// Rejects any provider type that cannot be treated as an IIgnorePropertyProvider. This
			// check runs when the attribute is read through reflection.
			Contracts.Require(typeof(IIgnorePropertyProvider).IsAssignableFrom(ignoreProviderType), nameof(ignoreProviderType), $"{ignoreProviderType} must implements {nameof(IIgnorePropertyProvider)}.");
			this.IgnoreProviderType = ignoreProviderType;
			this.DefaultIgnoreValue = defaultIgnoreValue;
		}
		#endregion Constructors

		#region Properties


		/// <summary>Gets the specified device bind type.</summary>
		public Type IgnoreProviderType { get; }


		/// <summary>
		/// The ignore value used by default, as passed to the constructor.
		/// </summary>
		public bool DefaultIgnoreValue { get; }

		#endregion Properties

	}
}

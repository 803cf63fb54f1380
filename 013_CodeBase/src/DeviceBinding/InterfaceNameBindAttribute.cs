using System;
using PELTELOR.ElreVia.DeviceObject;


namespace CodeBase.DeviceBinding
{
	/// <summary>Determines that the interface name of a connector is bound to a property of a device bind type. If a connector is loaded or updated, the interface name is assigned to the property.</summary>
	/// <remarks>
	/// <para>You can use the interface name for better error messages because the name is more convenient for the user than the parameter ID.</para>
	/// <para>The name is mandatory because you possibly use a single parameter identification for different logical devices.</para>
	/// <para>You may define only one interface name binding per device bind type. But you may define multiple connector bindings and property settings bindings.</para>
	/// </remarks>
	/// <seealso cref="ConnectorBindAttribute" />
	/// <seealso cref="PropertySettingsBindAttribute" />

	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public sealed class InterfaceNameBindAttribute : Attribute
	{
		#region Constructors


		/// <summary>Initializes an instance of the <typeref name="InterfaceNameBindAttribute" /> class. </summary>

		public InterfaceNameBindAttribute()
		{
		}
		#endregion Constructors
	}
}

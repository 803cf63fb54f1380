namespace CodeBase.DeviceBinding
{
	using System.Reflection;

	using CodeBase.DeviceBinding.Verifiers;

	/// <summary>
	/// Represents a pattern that is equal to <see cref="IDeviceVerifier"/>, however it is
	/// to be used specifically to verify a <see cref="DeviceBinding"/> property.
	/// </summary>
	public interface IPropertyVerifier : IDeviceVerifier
	{
		/// <summary>
		/// Sets the property information being verified.
		/// </summary>
		/// <param name="propertyInfo">Property information.</param>
		void SetPropertyInfo(PropertyInfo propertyInfo);
	}
}

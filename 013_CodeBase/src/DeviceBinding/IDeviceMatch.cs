namespace CodeBase.DeviceBinding
{
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.DeviceObject;

	/// <summary>
	/// Represents a class to check if identifications (<see cref="IDeviceIdentification"/>) match with the specifier properties.
	/// </summary>
	public interface IDeviceMatch
	{
		/// <summary>
		/// Compares the identification type and id with the types and ids specified by the instance.
		/// </summary>
		/// <param name="deviceIdentification">The device identification.</param>
		/// <returns>true if match; otherwise false.</returns>
		bool IsMatch(IDeviceIdentification deviceIdentification);

		/// <summary>
		/// Find the first connector that match with a <see cref="IDeviceIdentification"/> in the connector collection.
		/// </summary>
		/// <param name="connectorCollection">The connector list.</param>
		/// <returns>The connector found; otherwise null.</returns>
		IConnector FindConnector(IConnectorCollection connectorCollection);
	}
}

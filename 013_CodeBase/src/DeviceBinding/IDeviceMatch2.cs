namespace CodeBase.DeviceBinding
{
	using PELTELOR.ElreVia.DeviceObject;

	/// <summary>
	/// Extends matching by letting a single connector be accepted or rejected.
	/// </summary>
	public interface IDeviceMatch2 : IDeviceMatch
	{
		/// <summary>
		/// Checks whether a connector is valid for this match.
		/// </summary>
		/// <param name="connector">The connector.</param>
		/// <returns>true if valid; otherwise false.</returns>
		bool IsValidConnector(IConnector connector);
	}
}

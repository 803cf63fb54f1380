namespace CodeBase.DeviceBinding
{
	using System.Collections.Generic;

	using PELTELOR.ElreVia.Core.Device;

	/// <summary>
	/// Represents a pattern to load/process a specific device containing devices bindings.
	/// </summary>
	public interface IDeviceAdapter
	{
		/// <summary>
		/// Load all devices containing a specific <see cref="IDeviceBinding"/>.
		/// </summary>
		/// <param name="projectHandle">Project handle.</param>
		/// <param name="isTryUseEditor">Indicated that is wanted use editor.</param>
		/// <param name="isReloadProperties">Load properties from editor if device editor were open.</param>
		/// <returns>An enumerator of IDeviceBinding.</returns>
		IEnumerable<IDeviceBinding> LoadDevices(int projectHandle, bool isTryUseEditor = false, bool isReloadProperties = true);

		/// <summary>
		/// Notify that a property has an error.
		/// </summary>
		/// <param name="deviceBinding">Device that was in error.</param>
		/// <param name="propertyName">Property name that contains the error.</param>
		/// <param name="errorMessageFormat">Message format.</param>
		/// <param name="errorMessageArgs">Message parameters in format.</param>
		void NotifyError(IDeviceBinding deviceBinding, string propertyName, string errorMessageFormat, params string[] errorMessageArgs);

		/// <summary>
		/// Verify a device binding.
		/// </summary>
		/// <param name="deviceBinding">Sender binding.</param>
		/// <param name="isInsertMessage">true if messages is to notify; otherwise false.</param>
		/// <returns>true if is ok; otherwise false.</returns>
		bool Verifier(IDeviceBinding deviceBinding, bool isInsertMessage = true);
	}
}

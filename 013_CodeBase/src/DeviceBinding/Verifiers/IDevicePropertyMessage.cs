namespace CodeBase.DeviceBinding.Verifiers
{
	/// <summary>
	/// Represents a pattern to return the validation of a device binding property.
	/// </summary>
	public interface IDevicePropertyMessage : IVerifyMessage
	{
		/// <summary>
		/// Name of the device binding property that the message refers to.
		/// </summary>
		string PropertyName { get; }
	}
}

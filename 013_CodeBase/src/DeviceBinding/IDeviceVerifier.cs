namespace CodeBase.DeviceBinding
{
	using CodeBase.DeviceBinding.Verifiers;

	/// <summary>
	/// Represents a pattern that is equal to <see cref="IVerifyMessage"/>, however it is to be used specifically
	/// to verify a device binding.
	/// </summary>
	/// <remarks>
	/// This difference of <see cref="IVerifyMessage"/> is that <see cref="IDeviceVerifier"/> must called second method
	/// when calling the first, so, DeviceBinding sender must be reported an error.
	/// </remarks>
	public interface IDeviceVerifier : IVerifyMessage
	{
		/// <summary>
		/// Gets the verification result callback from supplier binding.
		/// </summary>
		bool Verifier(IDeviceBinding deviceBinding);
	}
}

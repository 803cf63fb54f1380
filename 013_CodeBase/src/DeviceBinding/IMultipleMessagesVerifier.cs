namespace CodeBase.DeviceBinding
{
	using CodeBase.DeviceBinding.Verifiers;

	/// <summary>
	/// Represents a pattern that is equal to <see cref="IDeviceVerifier"/>, however, it is
	/// ables to return multiple messages per call.
	/// </summary>
	/// <remarks>
	/// This difference of <see cref="IDeviceVerifier"/> is that <see cref="IMultipleMessagesVerifier"/> uses
	/// a enumerator to iterate each verification message.
	/// </remarks>
	public interface IMultipleMessagesVerifier : IDeviceVerifier
	{
		/// <summary>
		/// Return the next validation message.
		/// </summary>
		bool MoveNext();
	}
}

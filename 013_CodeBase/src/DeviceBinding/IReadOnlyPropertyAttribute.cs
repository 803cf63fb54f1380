namespace CodeBase.DeviceBinding
{
	/// <summary>
	/// Represents a pattern to access information about device binding properties in relation of read-only state.
	/// </summary>
	public interface IReadOnlyPropertyAttribute
	{
		/// <summary>
		/// Gets the index used to prioritize <see cref="IReadOnlyPropertyAttribute"/> during evaluation.
		/// </summary>
		/// <remarks>When a property has more than one <see cref="IReadOnlyPropertyAttribute"/>, the result of each one depends of evaluation order.</remarks>
		int Index { get; }

		/// <summary>
		/// Evaluate the device binding property if it is read-only.
		/// </summary>
		/// <param name="deviceBinding">The device binding.</param>
		/// <returns>true if read-only; otherwise false.</returns>
		bool IsReadOnly(IDeviceBinding deviceBinding);
	}
}

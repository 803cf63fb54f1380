namespace CodeBase.DeviceBinding.Verifiers
{
	/// <summary>
	/// Verifier that is set up with property information before it runs.
	/// </summary>
	public interface IPropertyVerifiable : IDeviceVerifier
	{
		/// <summary>
		/// Sets <see cref="PropertyVerifiableInfo"/>.
		/// </summary>
		/// <param name="info">Property verifier information.</param>
		void SetPropertyVerifierInfo(PropertyVerifiableInfo info);
	}
}

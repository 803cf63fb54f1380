namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
	/// <summary>
	/// Defines the axis config error code.
	/// </summary>
	public enum AxisConfigErrorCode
	{
		/// <summary>
		/// 0 means no error.
		/// </summary>
		NoError = 0,
		RationTeh = 1,
	}
}

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
	/// <summary>
	/// Fixed numbers keep each tolerance kind's stored value stable if members are added or
	/// reordered.
	/// </summary>
	internal enum ToleranceTypes
	{
		/// <summary>
		/// Variables must be exactly equal
		/// </summary>
		ExactMatch = 0,

		/// <summary>
		/// Variables must match with +/- tolerance
		/// </summary>
		Absolute = 1,

		/// <summary>
		/// Variables must match with +/- tolerance in percent
		/// </summary>
		Relative = 2,

		/// <summary>
		/// Variables must match within defined timespan
		/// </summary>
		JitterTime = 3,
	};
}

namespace MemoryConsumption.Enums
{
	/// <summary>
	/// Represents the states of the percentage bar.
	/// Please note that the order is important.
	/// </summary>
	public enum ConsumptionState
	{
		/// <summary>
		/// Listed from lowest to highest severity, so states can be compared by their numeric
		/// order.
		/// </summary>
		Safe,
		Warning,
		Danger,
	}
}

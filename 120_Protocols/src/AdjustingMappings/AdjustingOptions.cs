namespace Protocols.AdjustingMappings
{
	using System;

	/// <summary>
	/// Flags, so both slots can be requested together.
	/// </summary>
	[Flags]
	public enum AdjustingOptions
	{
		None = 0,
		UseCallAfterGlobalInitSlot = 1,
		UseGlobalInitSlot = 2,
	}
}

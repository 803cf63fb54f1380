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

		// Added for this build: the names 213 (the implementation) uses for the same flags.
		CallAfterGlobalInit = UseCallAfterGlobalInitSlot,
		GlobalInit = UseGlobalInitSlot,
	}
}

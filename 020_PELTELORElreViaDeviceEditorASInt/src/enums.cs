namespace PELTELOR.ElreVia.DeviceEditorASInterface
{
	/// <summary>
	/// Values are bit indexes: inputs use bits 0 to 3, outputs bits 4 to 7.
	/// </summary>
	internal enum IOBits : byte
	{
		DI0 = 0,
		DI1 = 1,
		DI2 = 2,
		DI3 = 3,
		DO0 = 4,
		DO1 = 5,
		DO2 = 6,
		DO3 = 7,
	}

	internal enum MasterProfile : int
	{
		M3 = 0,
		M4 = 1,
		// Named by ASiAddressManager's profile check and missing here (added for this build): a master of the S-3.0 profile.
		S_3_0_ASI_MASTER = 2,
	}
}

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
	/// <summary>
	/// The value 0 is Invalid, so an unset value is never taken for a real entry type.
	/// </summary>
	public enum DirEntryType
	{
		Invalid = 0,
		File = 1,
		Directory = 2
	};
}

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
	/// <summary>
	/// The value 0 is Invalid, so an unset mode is never taken for a real check.
	/// </summary>
	public enum ReadDirectoryMode
	{
		Invalid = 0,
		Exist = 1,
		DontExist = 2,
		Match = 3
	}
}

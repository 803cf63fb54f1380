namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
	/// <summary>
	/// ExpectSuccess is 0, so an unset value demands success.
	/// </summary>
	public enum ErrorCheck
	{
		ExpectSuccess = 0,
		ExpectFailure,
		Ignore
	}
}
